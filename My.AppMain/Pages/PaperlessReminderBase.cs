/*
 * Shows and saves the client's reminder setting and its day value. After the first render it loads
 * the owner contact for the email address and the processing option with code "EBRN"; a missing or
 * opted-out option becomes a default that is opted out with "25". UpdateChoice copies the bound
 * UserChoice and selectedDays into that option, writing "00" when opted out, and sends it on every
 * call. Token failures mark the shared app state as timed out without logging, and other failures
 * show the page error.
 */
using BlazorApplicationInsights.Interfaces;
using global::My.AppMain.Components;
using global::My.AppMain.Infrastructure;
using global::My.AppMain.Interfaces;
using global::My.AppMain.Models.Okta;
using global::My.AppMain.Services;
using global::My.Shared.Infrastructure;
using global::My.Shared.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.JSInterop;

namespace My.AppMain.Pages
{
    public class PaperlessReminderBase : ComponentBase
    {
        [CascadingParameter]
        public Task<AuthenticationState>? AuthState { get; set; }

        [Inject]
        private IAPIService APIService { get; set; } = default!;

        [Inject]
        protected IGlobalVariables GlobalVariables { get; set; } = default!;
        [Inject]
        private IAppState AppState { get; set; } = default!;
        protected IAppUser PolicyHolder { get; set; } = default!;
        protected PageGnome? Gnome { get; set; }

        protected bool successfulSave = false;

        protected ClientProcessingOption paperlessreminderchoice { get; set; } = new ClientProcessingOption();
        protected ContactSummary? ContactSummary { get; set; } = null;
        protected bool lastChoice = false;

        protected string emailAddress = string.Empty;
        protected bool UserChoice = false;
        protected string selectedDays = "25";
        protected string? selectedOption = null;
        /// <summary>
        /// Values offered for the day choice; selectedDays starts at "25", matching the default
        /// setting GetReminderSetting builds.
        /// </summary>
        protected string[] daysOptions = new string[] { "5", "10", "15", "20", "25" };

        #region
        protected override async Task OnInitializedAsync()
        {
            var state = await AuthState!;
            PolicyHolder = state.User.ToPolicyHolder();
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                #region
                try
                {
                    Gnome!.StartWaiting();
                    var client = await APIService.OwnerContact(PolicyHolder.NORRIVANClientId, PolicyHolder.UserName);
                    ContactSummary = client;
                    emailAddress = ContactSummary.Email;
                    paperlessreminderchoice = await GetReminderSetting(PolicyHolder.NORRIVANClientId);

                    // Loaded values replace the defaults, and selectedDays takes OptedValue as it
                    // is.
                    UserChoice = paperlessreminderchoice.OptedIn ? true : false;
                    selectedDays = paperlessreminderchoice.OptedValue;

                    Gnome!.StopWaiting();

                    StateHasChanged();
                }


                catch (AccessTokenNotAvailableException ex)
                {
                    AppState.IsTimedOut = true;
                    AppState.NotifyStateChanged();
                }
                catch (APIUnauthorizedException ex)
                {
                    AppState.IsTimedOut = true;
                    AppState.NotifyStateChanged();
                }
                catch (Exception ex)
                {
                    Gnome!.ShowError();
                    // Nothing else triggers a render after the first one, so the error is rendered
                    // explicitly.
                    StateHasChanged();
                }
                #endregion
            }

        }

        protected async Task UpdateChoice()
        {
            {
                Gnome?.HideError();
                Gnome!.StartWaiting();
                successfulSave = false;
                // Writes into the loaded option object itself, so its ClientId and OptionCode go
                // with the change.
                paperlessreminderchoice.OptedIn = UserChoice;
                // Opting out always sends "00" whatever day is selected; opting in sends the
                // chosen value, such as "15".
                paperlessreminderchoice.OptedValue = paperlessreminderchoice.OptedIn ? selectedDays : "00";
                #region
                try
                {
                    // The request is sent on every call, even when the setting has not changed.
                    var success = await APIService.ChangeReminderSetting(paperlessreminderchoice);
                    if (success)
                    {
                        successfulSave = true;
                    }
                    else
                    {
                        Gnome!.ShowError();
                    }
                }
                catch (AccessTokenNotAvailableException ex)
                {
                    AppState.IsTimedOut = true;
                    AppState.NotifyStateChanged();
                }
                catch (APIUnauthorizedException ex)
                {
                    AppState.IsTimedOut = true;
                    AppState.NotifyStateChanged();
                }
                catch (Exception ex)
                {
                    Gnome!.ShowError();
                }
                #endregion
                // Outside the try, so the wait indicator stops after success and after every
                // caught failure.
                Gnome!.StopWaiting();
            }
        }

        public async Task<ClientProcessingOption> GetReminderSetting(string clientId)
        {
            // The first option with code "EBRN" is used. If none exists or it is opted out, a
            // fresh opted-out default with "25" is returned, so a stored opted-out day value is
            // never shown.
            var currentReminderSetting = (await APIService.AllProcessingOptions(clientId))
            .Where(x => x.OptionCode == "EBRN").FirstOrDefault();
            if (currentReminderSetting != null && currentReminderSetting.OptedIn)
                return currentReminderSetting;
            return new ClientProcessingOption
            {
                ClientId = clientId,
                OptedIn = false,
                OptedValue = "25",
                OptionCode = "EBRN"
            };
        }
    }
}
#endregion
