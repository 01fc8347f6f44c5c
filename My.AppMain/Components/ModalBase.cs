/*
 * Builds the links for the CymeTia connect popup and tracks which of its three screens is shown.
 * On initialization, it builds a registration link, which carries the signed-in user's details as
 * Base64 when the user is authenticated. It also builds an OAuth authorize link from
 * configuration. Open resets to the initial screen, GoToConnect and GoToRegister switch screens,
 * and Close hides the popup and records in local storage that it was closed.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using My.AppMain.Models.Okta;
using My.AppMain.Services;
using My.Shared.Extensions;
using System.Text.Encodings.Web;
using System.Threading.Tasks;

namespace My.AppMain.Components
{
    /// <summary>
    /// Cymetia connect popup that moves through three states: initial, then connect or
    /// register.
    /// </summary>
    public class ModalBase : ComponentBase
    {
        [Inject]private IGlobalVariables GlobalVariables { get; set; } = default!;
        [Inject] protected ILocalStorageService LocalStorage { get; set; } = default!;
        protected string modalDisplay = "none;";
        protected string modalClass = string.Empty;
        protected bool showBackdrop = false;
        [CascadingParameter]
        public Task<AuthenticationState> AuthState { get; set; } = default!;
        protected enum lsState { initial = 1, connect = 2, register = 3 };

        protected lsState currentLSState = lsState.initial;
        protected IOktaLoggedInUser OktaUser { get; set; } = new OktaLoggedInUser();
        protected string CymeTiaOAuthLink { get; set; } = default!;
        protected string CymeTiaRegistrationLink { get; set; } = default!;

        /// <summary>
        /// Declared async void, so Blazor does not wait for this method. If the auth task is not
        /// already complete, the links are filled in after the first render.
        /// </summary>
        protected override async void OnInitialized()
        {
            AuthenticationState authState = await AuthState;
            if(authState.User.Identity.IsAuthenticated)
            {
                OktaUser = authState.User.ToLoggedInUser();

                // The agency comes from configuration, and Jaltabex is always False here, unlike the
                // thank-you page.
                var info = $@"ClientID={OktaUser.LoggedInUser.NORRIVANClientId}&AgencyID={this.GlobalVariables.SAMConfiguration.AgencyID}&FirstName={OktaUser.LoggedInUser.FirstName}&LastName={OktaUser.LoggedInUser.LastName}&Jaltabex=False"
                .EncodeToBase64();

                // The Base64 text is encoded again with UrlEncoder so its plus, slash and equals
                // signs survive as a query value.
                CymeTiaRegistrationLink = $"{GlobalVariables.CymeTia.Domain}" + $"/registration/{GlobalVariables.CymeTia.RegisterToken}/step2?utm_source=mysbli&utm_medium=lsconnectpop&utm_campaign=lsintegration&data={UrlEncoder.Default.Encode(info)}";
            }
            else 
            {
                // Unauthenticated users get the plain registration link with no data parameter.
                CymeTiaRegistrationLink = $"{GlobalVariables.CymeTia.Domain}" + $"/registration/{GlobalVariables.CymeTia.RegisterToken}/step2";
            }
            
            // Client id, scopes and redirect URI are inserted as configured, with no further
            // encoding.
            CymeTiaOAuthLink = $"{GlobalVariables.CymeTia.Domain}" + $"/oauth/authorize?client_id={GlobalVariables.CymeTia.ClientId}" +
                $"&response_type=code&scope={GlobalVariables.CymeTia.Scopes}&redirect_uri={GlobalVariables.CymeTia.RedirectUri}";
            base.OnInitialized();
        }

        public void GoToConnect()
        {
            // Screen changes do not call StateHasChanged. The re-render comes from Blazor after
            // the UI event handler that calls them.
            currentLSState = lsState.connect;
        }

        public void GoToRegister()
        {
            currentLSState = lsState.register;
        }

        public void Open()
        {
            modalDisplay = "block";
            modalClass = "show";
            showBackdrop = true;
            // Reopening always starts on the initial screen, whichever screen was shown before.
            currentLSState = lsState.initial;
            StateHasChanged();
        }

        public void Close()
        {
            modalDisplay = "none";
            modalClass = string.Empty;
            showBackdrop = false;
            DisablePopup();
            StateHasChanged();
        }

        protected void DisablePopup()
        {
            // Stores the LsConnectClosed flag on every close.
            LocalStorage.SetItemAsync("LsConnectClosed", true);
        }
    }
}
