/*
 * For users whose portal status is "NEW", reads an activation code, sends it to the
 * account-activation API, then signs the user out with a return address that carries the result.
 * The code comes from the route parameter if it is set, otherwise from the page's query string.
 * Initialization loads the user from the authentication state and does a full reload to
 * "/my-policies" for any other status. The after-render step builds "ActivationThankYou/" plus
 * "True" or "False" and an error detail, then logs out with that path so the thank-you page shows
 * the result. Users whose status is not "NEW" are sent to "/" instead.
 */
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using My.AppMain.Components;
using My.AppMain.Infrastructure;
using My.AppMain.Models.Okta;
using My.AppMain.Services;
using My.Shared.Infrastructure;
using System.Web;

namespace My.AppMain.Pages
{
    public class ActivationBase : ComponentBase
    {
        [Inject] protected NavigationManager NavigationManager { get; set; } = default!;
        protected PageGnome Gnome { get; set; } = default!;
        protected string queryString = string.Empty;
        /// <summary>
        /// The status checks read this default instance when the user is not authenticated.
        /// </summary>
        protected IOktaLoggedInUser LoggedInUser { get; set; } = new OktaLoggedInUser();
        /// <summary>
        /// Stays null until the activation call returns.
        /// </summary>
        protected bool? ActivationSuccess;

        [CascadingParameter] public Task<AuthenticationState> AuthState { get; set; } = default!;
        [Parameter] public string ActivationCode { get; set; } = default!;

        [Inject] private IAPIService APIService { get; set; } = default!;
        [Inject] protected IGlobalVariables GlobalVariables { get; set; } = default!;
        [Inject] protected ISegment Segment { get; set; } = default!;

        protected override async Task OnInitializedAsync()
        {
            var authState = await AuthState;
            if (authState.User.Identity.IsAuthenticated)
            {
                LoggedInUser = authState.User.ToLoggedInUser();
            }

            // The second argument forces a full page load rather than client-side routing.
            if (LoggedInUser.LoggedInUser.PortalStatus != "NEW")
            {
                NavigationManager.NavigateTo("/my-policies", true);
            }
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            var destination = string.Empty;

            if (LoggedInUser.LoggedInUser.PortalStatus == "NEW")
            {
                // Uri.Query keeps the leading "?", so "?ABC123" becomes "ABC123" once the Replace
                // below runs. A non-empty route ActivationCode takes the place of the query.
                queryString = new Uri(NavigationManager.Uri).Query;

                if (!string.IsNullOrEmpty(ActivationCode))
                {
                    queryString = ActivationCode;
                }

                queryString = queryString.Replace("?", "");

                // With no code, destination stays "ActivationThankYou/" and no API call is made,
                // but the user is still logged out to it.
                destination ="ActivationThankYou/";

                if (queryString.Length > 0)
                {
                    Gnome.StartWaiting();

                    try
                    {
                        ActivationSuccess = await ActivateAccount(queryString);
                        // A bool formats as "True" or "False", so this gives
                        // "ActivationThankYou/True" or "ActivationThankYou/False", which the
                        // thank-you page parses back.
                        destination += ActivationSuccess;

                        if (ActivationSuccess == true)
                        {
                            await Segment.TrackEvent("registration_account_activated", new SegmentTrackData(LoggedInUser.LoggedInUser.NORRIVANClientId, LoggedInUser.LoggedInUser.UserName, null, null));
                        }
                    }
                    catch (APINotAcceptableException ex)
                    {
                        // PC03001001 == ActivationCode not correct
                        // PC03001002 == Account Locked
                        destination += "False/" + HttpUtility.UrlEncode(ParseActivationMessage(ex.InnerException!.Message));
                    }
                    catch
                    {
                        // A not-acceptable API error gives "False/" plus the URL-encoded code from
                        // ParseActivationMessage, for example
                        // "ActivationThankYou/False/PC03001002". Any other failure gives
                        // "False/SysError".
                        destination += "False/" + HttpUtility.UrlEncode("SysError");
                    }

                    Gnome.StopWaiting();
                }
            }
            
            await base.OnAfterRenderAsync(firstRender);

            if (LoggedInUser.LoggedInUser.PortalStatus == "NEW")
            {
                // Logging out with destination as the return address sends the user to the
                // thank-you page once sign-out completes.
                NavigationManager.NavigateToLogout("authentication/logout", destination);
            }
            else
            {
                NavigationManager.NavigateTo("/", true);
            }
        }

        private async Task<bool> ActivateAccount(string activationCode)
        {
            return await APIService.AccountActivation(LoggedInUser.LoggedInUser.UserName, activationCode);
        }

        /// <summary>
        /// Reduces the exception text to the first known code it contains, "PC03001001" and then
        /// "PC03001002", or to "Error" if neither is present. The thank-you page turns this into a
        /// message.
        /// </summary>
        private string ParseActivationMessage(string? rawMessage)
        {
            string mess;
            

            if (rawMessage!.Contains("PC03001001"))
            {
                mess = "PC03001001";
            }
            else if (rawMessage!.Contains("PC03001002"))
            {
                mess = "PC03001002";
            }
            else
            {
                mess = "Error";
            }

            return mess;
        }
    }
}
