/*
 * Code-behind for a privacy-preference page that reads and changes the client's "PRIV" processing
 * option. A signed-in user uses the client id of their policy holder, while a visitor first proves
 * identity with a policy id and the last four digits of a government id. On init, customer-service
 * users without an impersonated user who has a client id are sent to /find-customer. After the
 * first render the current setting is loaded when a client id is known; otherwise VerifyIdentity
 * finds the client id and loads the setting through the external endpoint. UpdatePreference opts
 * the client out through the internal or external API, depending on whether a logged-in user
 * exists.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using My.AppMain.Components;
using My.AppMain.Interfaces;
using My.AppMain.Models;
using My.AppMain.Models.Okta;
using My.AppMain.Services;
using My.Shared.Models;
using System.Linq;

namespace My.AppMain.Pages
{
    public class PrivacyBase : ComponentBase
    {

        [CascadingParameter]
        public Task<AuthenticationState> AuthState { get; set; }

        [Inject]
        private IAPIService APIService { get; set; }
        [Inject]
        protected IGlobalVariables GlobalVariables { get; set; }

        [Inject]
        protected NavigationManager NavigationManager { get; set; }

        [Inject]
        private IAppState AppState { get; set; }

        protected IAppUser? PolicyHolder { get; set; }
        protected PageGnome Gnome { get; set; }

        protected IOktaLoggedInUser oktaUser;
        protected string? clientId { get; set; }
        /// <summary>
        /// Default opted-in option shown until a loaded setting replaces it, and kept when no PRIV
        /// option is found.
        /// </summary>
        protected ClientProcessingOption privacyChoice { get; set; } = new ClientProcessingOption() { OptedIn = true, OptionCode = "PRIV", OptedValue = "Default " };
        /// <summary>
        /// Holds the PolicyId and SSNLastFour that VerifyIdentity checks.
        /// </summary>
        protected ValidateIdentity validateIdentity = new ValidateIdentity();
        /// <summary>
        /// Set to true only after one of the update calls succeeds.
        /// </summary>
        protected bool isUpdated = false;

        protected override async Task OnInitializedAsync()
        {
            var task = await AuthState;
            oktaUser = task.User.ToLoggedInUser();
            // NavigateTo does not end the method, so clientId is still taken from the policy
            // holder below.
            if (oktaUser != null && oktaUser.LoggedInUser != null && oktaUser.LoggedInUser.Exists)
            {
                if (oktaUser.LoggedInUser.InRoleCustomerService)
                {
                    if (!oktaUser.ImpersonatedUser.Exists || !oktaUser.ImpersonatedUser.HasNORRIVANClientId)
                    {
                        NavigationManager.NavigateTo("/find-customer", forceLoad: false);

                    }
                }
            }
            PolicyHolder = task.User.ToPolicyHolder();
            if (PolicyHolder !=null)
            {
                clientId = PolicyHolder.NORRIVANClientId;
              
            }
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // Runs only on the first render and only when init found a client id; visitors rely on
            // VerifyIdentity instead.
            if(firstRender && clientId !=null)
            {
                await getPreference();
            }
        }

    /// <summary>
    /// The ?? keeps the current privacyChoice when no PRIV option exists. StopWaiting sits after
    /// the try/catch, so it runs after a success and after a handled error.
    /// </summary>
    private async Task getPreference()
    {
        Gnome.HideError();
        Gnome.StartWaiting();
        
        try
        {
            privacyChoice = await GetPrivacySetting(clientId) ?? privacyChoice;
            StateHasChanged();
        }
        catch
        {
            Gnome.ShowError();
        }

        Gnome.StopWaiting();
    }


    /// <summary>
    /// Always sends an opt-out with an empty OptedValue. With a logged-in user only the internal
    /// endpoint is tried, and if it returns false the second check also fails, so the error is
    /// shown. The external endpoint is used only when LoggedInUser is null. The returns inside try
    /// still run the finally block.
    /// </summary>
    protected async Task UpdatePreference()
    {
        Gnome.HideError();
        Gnome.StartWaiting();

         try
        {
            privacyChoice.OptedValue = "";
            privacyChoice.OptedIn = false;

            bool updated = oktaUser.LoggedInUser != null;
            if (updated)
                updated = await APIService.ChangePrivacySetting(privacyChoice);
            if (updated)
            {
                isUpdated = true;
                return;
            }

            updated = oktaUser.LoggedInUser == null;
            if (updated)
                updated = await APIService.ChangePrivacySettingExternal(privacyChoice);
            if (updated)
            {
                isUpdated = true;
                return;
            }
            
            Gnome.ShowError();
        }
        catch (AccessTokenNotAvailableException)
        {
            AppState.IsTimedOut = true;
            AppState.NotifyStateChanged();
        }
        catch (APIUnauthorizedException)
        {
            AppState.IsTimedOut = true;
            AppState.NotifyStateChanged();
        }
        catch
        {
            Gnome.ShowError();
        }
        finally
        {
            Gnome.StopWaiting();
        }
    }


     protected async Task VerifyIdentity()
    {
        Gnome.HideError();
        Gnome.StartWaiting();
        
        try
        {
            var client = await APIService.PolicyClientInquiry(validateIdentity.PolicyId);
            if(client.Clients != null)
            {

            // Matches on the last four characters of GovtId, e.g. "123456789" gives "6789". A
            // GovtId shorter than four characters makes Substring throw, which reaches the general
            // catch and clears clientId.
            var isRightClient= client.Clients.Where(x=> x.GovtId.Substring(x.GovtId.Length - 4)  == validateIdentity.SSNLastFour);
            if (isRightClient.Count() > 0)
            {
                var isOwner = isRightClient.Where(x => x.ClientIsOwner == true);
                var isAlive = isRightClient.Where(x => x.PolicyStatus.ToUpper() == "ACTIVE");
                // Owner and active status are checked separately across all matching clients. When
                // both are missing, only the owner message is shown.
                if (isOwner.Count() > 0 && isAlive.Count() > 0)
                {
                     clientId = isOwner.First().ClientId;
                }
                else
                {
                        if (isOwner.Count() == 0)
                            Gnome.ShowError("", "You are not the owner associated with the policy.");
                        else if (isAlive.Count() == 0)
                            Gnome.ShowError("", "Your policy is not active.");
                }
            }
            else
            {
                Gnome.ShowError("", "Sorry but we can not verify your information. Please try again");
            }            

            }
            else
            {
                Gnome.ShowError("", "Sorry but we can not verify your information. Please try again");
            }
        }
        catch (AccessTokenNotAvailableException)
        {
            AppState.IsTimedOut = true;
            AppState.NotifyStateChanged();
        }
        catch (APIUnauthorizedException)
        {
            AppState.IsTimedOut = true;
            AppState.NotifyStateChanged();
        }
        catch (Exception ex)
        {
            // Clearing clientId skips the settings load below after an unexpected failure.
            Gnome.ShowError(ex.Message, ex.InnerException?.Message ?? string.Empty);
            clientId = null;
        }
     
        // The external settings load below runs after the waiting indicator stops and outside the
        // try block.
        Gnome.StopWaiting();
    
        if(clientId!=null) {
            privacyChoice = await APIService.GetPrivacySettingExternal(clientId);
            StateHasChanged();
        }
    }       
       

    public string getPolicyHint()
    {       
        return "This number can be found on the following documents: your policy/contract, billing statement, or correspondence from " + GlobalVariables.CorporateIdentity.CompanyShortName + ".";
    }
        /// <summary>
        /// Returns the first option whose code is "PRIV", or null when the client has none.
        /// </summary>
        public async Task<ClientProcessingOption> GetPrivacySetting(string clientId)
        {
            var PrivacyOptionCode = "PRIV";
            var all_processingOption = await APIService.AllProcessingOptions(clientId);
            var privacySetting = all_processingOption.Where(x => x.OptionCode == PrivacyOptionCode).FirstOrDefault();
            return privacySetting;
        }        
    }    
}
