/*
 * Hooks the remote-authentication view's sign-in and sign-out callbacks. If the page is opened for
 * login with a returnURL query, it starts sign-in with that return address. After login it sets up
 * feature flags, telemetry and Segment identity, may send the user to another site based on
 * project and role, and rewrites the return URL based on role and portal status. After logout it
 * clears the beneficiary name cookie, the data cache and the telemetry user, and sends the default
 * logged-out page to "/".
 */
using System.Security.Claims;
using BlazorApplicationInsights.Interfaces;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.JSInterop;
using My.AppMain.Models.Okta;
using My.AppMain.Services;
using My.AppMain.Infrastructure;
using My.Shared.Infrastructure;

namespace My.AppMain.Pages
{
    public class AuthenticationBase : ComponentBase
    {
        /// <summary>
        /// JS module imported on demand to set or delete the persistent display-name cookie.
        /// </summary>
        private const string JAVASCRIPT_PATH = "./_content/My.AppMain/Pages/Authentication.razor.js";

        [Parameter] public string? action { get; set; }
        /// <summary>The return address that links to sign-in carry in the query; the authentication view reads it only from the request options.</summary>
        [SupplyParameterFromQuery(Name = "returnURL")] public string? ReturnURL { get; set; }
        /// <summary>
        /// True only when the action is login and a non-empty returnURL was supplied.
        /// </summary>
        protected bool HandsOnReturnURL => action == RemoteAuthenticationActions.LogIn && !string.IsNullOrEmpty(ReturnURL);
        [Inject] protected IGlobalVariables GlobalVariables { get; set; } = default!;
        [Inject] protected IJSRuntime JS { get; set; } = default!;
        [Inject] public AuthenticationStateProvider AuthenticationStateProvider { get; set; } = default!;
        [Inject] private IApplicationInsights AppInsights { get; set; } = default!;
        [Inject] protected NavigationManager NavigationManager { get; set; } = default!;

        [Inject] private IAPIService APIService { get; set; } = default!;
        [Inject] protected IDataCache DataCache { get; set; } = default!;
        [Inject] protected ISegment Segment { get; set; } = default!;

        protected FeatureFlags Features = new();

        protected override void OnParametersSet()
        {
            if (HandsOnReturnURL)
            {
                NavigationManager.NavigateToLogin("authentication/login", new InteractiveRequestOptions { Interaction = InteractionType.SignIn, ReturnUrl = ReturnURL! });
            }
        }

        protected async Task OnLoggedIn(RemoteAuthenticationState state)
        {
            var authState = await AuthenticationStateProvider.GetAuthenticationStateAsync();
            IOktaLoggedInUser OktaUser = authState.User.ToLoggedInUser();
            // The Uri constructor needs an absolute address, and it is used below only for its
            // path.
            Uri uriReturnLocation = new(state?.ReturnUrl!);
            // Flags are loaded before routing because the e-delivery return URLs depend on
            // "EdeliveryFlag".
            Features = await FeatureFlags.InitializeAsync(APIService);

            if (GlobalVariables.CurrentProject == WasmProject.MyBeneficiary)
            {
                if (OktaUser.LoggedInUser.IsJaltabex)
                {
                    // NavigateTo does not end the method, so the cookie, telemetry and Segment
                    // steps below still run.
                    NavigationManager.NavigateTo(GlobalVariables.SiteSwitchURL, true);
                }

                await (await JS.InvokeAsync<IJSObjectReference>("import", JAVASCRIPT_PATH))
                    .InvokeVoidAsync("setPersistentNameCookie", OktaUser.LoggedInUser.DisplayName);
            }
            else if (!OktaUser.LoggedInUser.InRoleCustomerService && GlobalVariables.CurrentProject == WasmProject.MyInsurance && !OktaUser.LoggedInUser.IsJaltabex)
            {
                // On the insurance site, policyholders who are neither customer service nor
                // Jaltabex are sent to the other site.
                NavigationManager.NavigateTo(GlobalVariables.SiteSwitchURL, true);
            }

            await AppInsights.SetAuthenticatedUserContext(
                OktaUser.LoggedInUser.UserName,
                OktaUser.LoggedInUser.NORRIVANClientId,
                true);

            // The label checks customer service first, then admin, then defaults to "Policy
            // Holder".
            string userRole = OktaUser.LoggedInUser.InRoleCustomerService ? "Customer Service" : OktaUser.LoggedInUser.InRoleApplicationAdmin ? "Admin" : "Policy Holder";

            await Segment.IdentifyEvent(OktaUser.LoggedInUser.NORRIVANClientId, new SegmentIdentifyData(OktaUser.LoggedInUser.UserName, OktaUser.LoggedInUser!.FirstName + " " + OktaUser.LoggedInUser!.LastName, OktaUser.LoggedInUser.IsJaltabex, userRole, OktaUser.LoggedInUser.PortalStatus.ToUpper()));
            await Segment.TrackEvent("successful_login", new SegmentTrackData(OktaUser.LoggedInUser.NORRIVANClientId, OktaUser.LoggedInUser.UserName, null, null));

            if (OktaUser.LoggedInUser.InRoleCustomerService)
            {
                // Changing state.ReturnUrl changes where the authentication view sends the user
                // once login completes.
                state.ReturnUrl = "/find-customer";
            }
            else if (OktaUser.LoggedInUser.InRolePolicyholder)
            {
                var loginRedirect = string.Empty;
                switch (OktaUser.LoggedInUser.PortalStatus.ToUpper())
                {
                    case "ACTIVE":
                        // "activa" matches activation paths such as "/Activation/ABC" in lower
                        // case. The requested page is kept, and the e-delivery checks are skipped.
                        if (uriReturnLocation!.AbsolutePath.ToLower().Contains("activa"))
                        {
                            break;
                        }

                        // Only the first matching case applies: pending e-delivery, then EDEL,
                        // then EFT. If none match, the return URL is kept.
                        var eDelivery = await APIService.EDelivery(OktaUser.LoggedInUser.NORRIVANClientId, false);

                        if (eDelivery.HasPendingEdelivery)
                        {
                            state.ReturnUrl = "/Delivery";
                        }
                        else if (eDelivery.HasEdeliveryEDEL)
                        {
                            // With the flag on, a policy "P1" and envelope "E9" give
                            // "/accept-policy/P1/E9?event=policy_proceed". With the flag off, the
                            // webforms page receives the policy id as a query value.
                            state.ReturnUrl = Features.FlagEnabled("EdeliveryFlag")
                                ? $"/accept-policy/{eDelivery.PolicyID}/{eDelivery.EnvelopeID}?event=policy_proceed"
                                : "/webforms/s/DeliveryProcessing?id=" + eDelivery.PolicyID + "&event=policy_proceed";
                        }
                        else if (eDelivery.HasEdeliveryEFT)
                        {
                            state.ReturnUrl = Features.FlagEnabled("EdeliveryFlag")
                                ? "/billing-confirmation/" + eDelivery.PolicyID
                                : "/webforms/s/BillingConfirmation";
                        }
                        break;
                    case "NEW":

                        if (uriReturnLocation!.AbsolutePath.ToLower().Contains("activa"))
                        {
                            break;
                        }

                        state.ReturnUrl = "/Activation";

                        break;
                    case "RESET":
                        state.ReturnUrl = "/TemporaryPasswordReset";

                        break;
                    case "USERLOCKED":
                    case "LOCKED":
                    case "CANCELLED":
                        // Gives the base URI plus, for example, "AccountStatus/LOCKED". The user
                        // is signed out and then sees the status page.
                        loginRedirect = NavigationManager.BaseUri + "AccountStatus/" + OktaUser.LoggedInUser.PortalStatus;

                        NavigationManager.NavigateToLogout("authentication/logout", loginRedirect);
                        break;
                    // Any other status keeps the requested return URL.
                    default:
                        break;
                }
            }
        }

        protected async Task OnLoggedOut(RemoteAuthenticationState state)
        {
            if (GlobalVariables.CurrentProject == WasmProject.MyBeneficiary)
            {
                await (await JS!.InvokeAsync<IJSObjectReference>("import", JAVASCRIPT_PATH))
                    .InvokeVoidAsync("deletePersistentNameCookie");
            }

            // Clears cached data so the next user does not see it.
            await DataCache.RemoveAllAsync();

            await AppInsights.ClearAuthenticatedUserContext();

            // The default logged-out page is replaced by the site root.
            if (state.ReturnUrl == "authentication/logged-out")
            {
                state.ReturnUrl = "/";
            }
        }
    }
}
