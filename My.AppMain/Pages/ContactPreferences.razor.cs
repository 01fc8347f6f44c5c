/*
 * Loads and saves a policyholder's SMS alert opt-in and paperless email reminder setting. After
 * the first render it reads the policy list to decide whether the email section applies and then
 * fetches the owner's contact details. It loads the email option only when that section applies
 * and an email exists, and the SMS option only when a cell phone exists, running the two
 * concurrently. Each loader seeds ContactPreferenceViewModel and a last-saved snapshot.
 * UpdateChoice later compares the view model with those snapshots, sends only what changed (SMS
 * first, then email), and reports success only when both report true.
 */
using My.AppMain.Components;
using Microsoft.AspNetCore.Components;
using BlazorApplicationInsights.Interfaces;
using My.AppMain.Services;
using Microsoft.AspNetCore.Components.Authorization;
using My.AppMain.Interfaces;
using My.AppMain.Models.Okta;
using My.AppMain.Infrastructure;
using My.Shared.Infrastructure;
using My.Shared.Models;

namespace My.AppMain.Pages;

public class ContactPreferencesBase : ComponentBase
{
    [CascadingParameter] public Task<AuthenticationState> AuthState { get; set; }

    [Inject] IAPIService APIService { get; set; }

    [Inject] protected IGlobalVariables GlobalVariables { get; set; }

    [Inject] private IApplicationInsights AppInsights { get; set; }

    [Inject] IAppState AppState { get; set; }

    protected IAppUser? PolicyHolder { get; set; }

    /// <summary>
    /// The SMS entry returned by the API, or a default built when none exists; it is reused as the
    /// update payload.
    /// </summary>
    protected CommunicationProcessingOption CommunicationOption { get; set; } = new CommunicationProcessingOption();

    protected List<CommunicationProcessingOption> AllCommunicationOptions { get; set; } = new List<CommunicationProcessingOption>();

    /// <summary>
    /// The EBRN client option, or a default opted-out one; it is reused as the payload for
    /// ChangeReminderSetting.
    /// </summary>
    protected ClientProcessingOption PaperlessReminderChoice { get; set; } = new ClientProcessingOption();

    protected ContactSummary ContactSummary { get; set; } = new ContactSummary();

    protected PageGnome? Gnome { get; set; }

    protected ContactPreferenceViewModel ContactPreferenceViewModel { get; set; } = new ContactPreferenceViewModel { EmailProcessingOption = new ClientProcessingOption(), SMSProcessingOption = new CommunicationProcessingOption() };
    
    /// <summary>
    /// Reminder day count. The loader sets it from the saved option or from the "10" and "25"
    /// defaults, and the email update compares it with the view model's loaded OptedValue.
    /// </summary>
    protected string selectedDays = "10";

    /// <summary>
    /// Last SMS opt-in value known to be saved; it moves only after a successful update, so an
    /// unchanged choice is not resent.
    /// </summary>
    protected bool lastSMSChoice = false;

    protected bool lastEmailChoice = false;

    /// <summary>
    /// Set by GetPolicySummary; gates both loading and saving of the email reminder.
    /// </summary>
    protected bool showEmailPreferences = false;

    protected bool isUpdated = false;


    protected string[] daysOptions = { "5", "10", "15", "20", "25" };

    protected override async Task OnInitializedAsync()
    {
        var state = await AuthState;
        // Every fetch and update below dereferences PolicyHolder.
        PolicyHolder = state.User.ToPolicyHolder();
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (!firstRender)
            return;
        Gnome.HideError();
        Gnome.StartWaiting();

        try
        {
            // Token-expiry failures flag the shared app state as timed out instead of showing an
            // error, and anything else is logged and shown generically. The finally block ends the
            // waiting state on every path.
            await FetchContactPreferences();
        }
        catch (Microsoft.AspNetCore.Components.WebAssembly.Authentication.AccessTokenNotAvailableException atnax)
        {
            AppState.IsTimedOut = true;
            AppState.NotifyStateChanged();
            await AppInsights.TrackError(atnax, "Access token expired.");
        }
        catch (APIUnauthorizedException unauthx)
        {
            AppState.IsTimedOut = true;
            AppState.NotifyStateChanged();
            await AppInsights.TrackError(unauthx, "Access token expired.");
        }
        catch (Exception ex)
        {
            await AppInsights.TrackError(ex, "An error occurred while fetching contact preferences data.");
            Gnome.ShowError();
        }
        finally
        {
            Gnome.StopWaiting();
        }
    }

    private async Task FetchContactPreferences()
    {
        // Loaded here rather than in OnInitializedAsync, which the first render can overtake.
        await GetPolicySummary();
        ContactSummary = await APIService.OwnerContact(PolicyHolder.NORRIVANClientId, PolicyHolder.UserName);

        List<Task> tasks = new();
       
        // Reads showEmailPreferences, so GetPolicySummary must have finished first.
        if (showEmailPreferences && !string.IsNullOrEmpty(ContactSummary.Email))
        {
            tasks.Add(GetEmailOption());
        }

        if (!string.IsNullOrEmpty(ContactSummary.CellPhone))
        {
            tasks.Add(GetCommunicationOption());
        }

        // The loaders set separate fields, so they run concurrently; with no tasks, WhenAll
        // completes at once.
        await Task.WhenAll(tasks);

        // A render is requested here only when some option was loaded.
        if (tasks.Any())
        {
            StateHasChanged();
        }
    }

    private async Task GetPolicySummary()
    {
        var policySummaries = await APIService.PolicyList(PolicyHolder.NORRIVANClientId);
        // Example: types {A} give isTermOnly true and hide the section even with a bill type "1"
        // policy. Types {A, L} with a bill type "1" policy show it. Without any bill type "1"
        // policy the section is hidden.
        bool isTermOnly = policySummaries.Any(p => p.PolicyType == "A") 
                       && !policySummaries.Any(p => p.PolicyType == "L");
        showEmailPreferences = policySummaries.Any(p => p.BillTypeCode == "1") == true && isTermOnly == false;
    }

    private async Task GetEmailOption()
    {
        bool emailReminderOptionExist = false;
        var clientOption = await APIService.AllProcessingOptions(PolicyHolder.NORRIVANClientId);
        // First option with code EBRN, or null when the client has none.
        PaperlessReminderChoice = clientOption.Where(x => x.OptionCode == "EBRN").FirstOrDefault();

        if(PaperlessReminderChoice == null) 
        {
            // No saved option: a default opted out with 10 days, which becomes the update payload
            // if the user opts in.
            PaperlessReminderChoice = new ClientProcessingOption { ClientId = PolicyHolder.NORRIVANClientId, OptedIn = false, OptedValue = "10", OptionCode = "EBRN" };
            selectedDays = "10"; 
        } 
        else 
        { 
            emailReminderOptionExist = true; 
        }

        if (emailReminderOptionExist)
        {
            // For a saved option, opted in keeps its stored day value (for example "15"), and
            // opted out shows "25".
            selectedDays = PaperlessReminderChoice.OptedIn ? PaperlessReminderChoice.OptedValue : "25";
        }

        // Copying these values into the view model and lastEmailChoice makes the initial state
        // count as unchanged in UpdateEmailOption.
        ContactPreferenceViewModel.EmailProcessingOption.OptedIn = PaperlessReminderChoice.OptedIn;
        ContactPreferenceViewModel.EmailProcessingOption.OptedValue = selectedDays;
        ContactPreferenceViewModel.EmailProcessingOption.OptionCode = PaperlessReminderChoice.OptionCode;

        lastEmailChoice = PaperlessReminderChoice.OptedIn;
    }

    private async Task GetCommunicationOption()
    {
        var CommunicationProcessingOptionRequest = new CommunicationProcessingOption
        {
            CommunicationType = CommunicationTypeEnum.Alert,
            CommunicationTypeValue = ContactSummary.CellPhone,
            UserId = PolicyHolder.UserName,
            ClientId = PolicyHolder.NORRIVANClientId
        };
        AllCommunicationOptions = await APIService.GetAllCommunicationOptions(CommunicationProcessingOptionRequest);
        // Picks the first entry on the Sms channel; null when the API returns none.
        CommunicationOption = AllCommunicationOptions.Where(x => x.CommunicationChannel == CommunicationChannelEnum.Sms).FirstOrDefault();

        if (CommunicationOption == null)
        {
            // Default record with a single Sms channel at the enum's default OptIn value, so a
            // first-time user can still be updated.
            CommunicationOption = new CommunicationProcessingOption
            {
                UserId = CommunicationProcessingOptionRequest.UserId,
                CommunicationType = CommunicationTypeEnum.Alert,
                CommunicationTypeValue = CommunicationProcessingOptionRequest.CommunicationTypeValue,
                ClientId = CommunicationProcessingOptionRequest.ClientId,
                CommunicationChannels = new List<CommunicationChannelProcessing>
            {
                new CommunicationChannelProcessing
                {
                    CommunicationChannel = CommunicationChannelEnum.Sms,
                    OptIn = default
                }
            }
            };
        }

        // Only an explicit OptIn status forces CommunicationOptedIn on; any other status keeps
        // whatever the record already carried.
        if(CommunicationOption.OptIn == CommunicationOptInEnum.OptIn)
        {
            CommunicationOption.CommunicationOptedIn = true;
        }

        // The snapshot and the view model start equal, so UpdateCommunicationOption sends nothing
        // until the user changes the choice.
        lastSMSChoice = CommunicationOption.CommunicationOptedIn;
        ContactPreferenceViewModel.SMSProcessingOption.CommunicationOptedIn = CommunicationOption.CommunicationOptedIn;
    }

    protected async Task UpdateChoice()
    {
        Gnome.HideError();
        Gnome.StartWaiting();

        try
        {
            // Runs sequentially. If the SMS update throws, the email update is skipped. If it only
            // returns false, email is still attempted, but the overall result is a failure.
            bool communicationOptionUpdated = await UpdateCommunicationOption();
            bool emailOptionUpdated = await UpdateEmailOption();

            if (communicationOptionUpdated && emailOptionUpdated)
            {
                isUpdated = true;
            }
            else
            {
                isUpdated = false;
                // The message carries the customer service phone and a mailto link built from the
                // GlobalVariables contact info.
                Gnome.ShowError("There was a problem, please try again later.", $"If the problem persists please contact customer service at {GlobalVariables.ContactInfo.CustomerServicePhone} or email <a href = \"mailto:{GlobalVariables.ContactInfo.CustomerServiceEmail}\">{GlobalVariables.ContactInfo.CustomerServiceEmail}</a>.");
            }
        }
        catch (Exception ex)
        {
            isUpdated = false;
            await AppInsights.TrackError(ex, "An error occurred while updating contact preferences.");
            Gnome.ShowError();
        }
        finally
        {
            Gnome.StopWaiting();
        }
    }

    private async Task<bool> UpdateCommunicationOption()
    {
        // An unchanged choice counts as success without an API call.
        if (lastSMSChoice == ContactPreferenceViewModel.SMSProcessingOption.CommunicationOptedIn)
        {
            return true;
        }

        // Replaces any loaded channels with a single Sms entry that maps the view model's bool to
        // OptIn or OptOut.
        CommunicationOption.CommunicationChannels = new List<CommunicationChannelProcessing>{
                new CommunicationChannelProcessing
                {
                    CommunicationChannel = CommunicationChannelEnum.Sms,
                    OptIn = ContactPreferenceViewModel.SMSProcessingOption.CommunicationOptedIn ? CommunicationOptInEnum.OptIn : CommunicationOptInEnum.OptOut
                }
            };

        CommunicationOption.ClientId = PolicyHolder.NORRIVANClientId;

        var updateResult = await APIService.UpdateCommunicationOption(CommunicationOption);

        // On failure the snapshot keeps the old value, so a retry resends the change.
        lastSMSChoice = updateResult ? ContactPreferenceViewModel.SMSProcessingOption.CommunicationOptedIn : lastSMSChoice;

        return updateResult;
    }

    private async Task<bool> UpdateEmailOption()
    {
        // Counts as success when the email section is hidden, or when both the opt-in flag and the
        // day count match their loaded values.
        if (!showEmailPreferences || (lastEmailChoice == ContactPreferenceViewModel.EmailProcessingOption.OptedIn && selectedDays == ContactPreferenceViewModel.EmailProcessingOption.OptedValue))
        {
            return true;
        }

        PaperlessReminderChoice.OptedIn = ContactPreferenceViewModel.EmailProcessingOption.OptedIn;
        // Opting out sends a null day value.
        PaperlessReminderChoice.OptedValue = PaperlessReminderChoice.OptedIn ? selectedDays : null;

        bool updateResult = await APIService.ChangeReminderSetting(PaperlessReminderChoice);

        if(updateResult)
        {
            lastEmailChoice = ContactPreferenceViewModel.EmailProcessingOption.OptedIn;
            // After opting out, the days reset to "25", matching the value the loader shows for an
            // opted-out option.
            selectedDays = PaperlessReminderChoice.OptedIn ? selectedDays : "25";
        }

        return updateResult;
    }

    protected void resetGnome(ChangeEventArgs e)
    {
        // Change handler that clears the success message and flag, so the confirmation disappears
        // once the user edits a choice.
        Gnome.HideSuccess();
        isUpdated = false;
    }
}
