/*
 * Sends the browser from an old page address to its newer route. The last path segment, cut at its
 * first dot, is matched case-insensitively against known page names. Each name maps to a fixed
 * Blazor route, a public or signed-in WebForms iframe path, or a login page that returns to the
 * signed-in iframe path. Feature flags and the authentication state are loaded before the switch,
 * because the addressinfo case reads a flag and the compensation case reads IsAuthenticated.
 * Navigation happens once, at the end of initialization.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using My.AppMain.Infrastructure;
using My.AppMain.Services;
using My.Shared.Infrastructure;
using My.Shared.Infrastructure.SharedVariables;

namespace My.AppMain.Pages
{
    public class AspxLinksToIFrameBase : ComponentBase
    {
        [Inject]
        private IAPIService APIService { get; set; }
        [Inject]
        protected NavigationManager NavigationManager { get; set; }
        [Inject]
        protected IGlobalVariables GlobalVariables { get; set; }
        [CascadingParameter]
        protected Task<AuthenticationState> AuthState { get; set; }

        protected bool IsAuthenticated { get; set; }

        protected FeatureFlags Features = new FeatureFlags();
        
        protected async override Task OnInitializedAsync()
        {
            // Names that reach the default case leave this empty, and NavigateTo is then called
            // with the empty string.
            var iFrameLink = string.Empty;
            Uri myUri = new Uri(NavigationManager.Uri);
            // Every slash is removed, not only the leading one, so "/MakePayment.aspx" becomes
            // "MakePayment.aspx".
            var pageRequested = myUri.AbsolutePath.Replace("/", "");
            // Keeps the text before the first dot, so "MakePayment.aspx" becomes "MakePayment". A
            // path with no dot makes IndexOf return -1, and Substring then throws.
            pageRequested = pageRequested.Substring(0, pageRequested.IndexOf("."));

            // Features is replaced by the loaded flags before the switch, because the addressinfo
            // case tests the AddressInBlazor flag.
            Features = await FeatureFlags.InitializeAsync(APIService);

            var authState = await AuthState;

            // IsAuthenticated is read only by GetPublicOrPrivateIFrameLink, for the compensation
            // case.
            if (authState.User.Identity.IsAuthenticated)
            {
                IsAuthenticated = true;
            }
			
			// Only the switch key is lowercased. The helpers receive pageRequested in its original
			// case, so "DeathClaim" yields "WebForms/p/DeathClaim".
			switch (pageRequested.ToLower())
            {
                case "error":
                    iFrameLink = GetPublicIFrameLink(pageRequested);
                    break;

                case "login":
                    iFrameLink = "/authentication/login";
                    break;

                case "reportdeath":
                    iFrameLink = "/start-a-claim";
                    break;

                case "deathclaim":
                    iFrameLink = GetPublicIFrameLink(pageRequested);
                    break;

                case "makepayment":
                    iFrameLink = "/pay";
                    break;

                case "forms":
                    iFrameLink = "/forms";
                    break;

                case "systemerror":
                    iFrameLink = GetPublicIFrameLink(pageRequested);
                    break;

                case "compensation":
                    iFrameLink = GetPublicOrPrivateIFrameLink(pageRequested);
                    break;

                case "privacy":
                    iFrameLink = "/privacy";
                    break;

                case "myaccounts":
                    iFrameLink = "/my-policies";
                    break;

                case "addressinfo":
                    // With the flag on, the Blazor address page is used. With it off, the user
                    // logs in and returns to the signed-in WebForms page.
                    if (Features.FlagEnabled("AddressInBlazor"))
                        iFrameLink = "/address-info";
                    else
                        iFrameLink = GetLoginThenIFrameLink(pageRequested);
                    break;

                case "schedulepayment":
                    iFrameLink = GetLoginThenIFrameLink(pageRequested);
                    break;

                case "contactus":
                    // The MyAgent project has its own contact route. Other projects go to the
                    // contact page under the root domain through ToRootDomainHref.
                    if (GlobalVariables.CurrentProject == WasmProject.MyAgent)
                        iFrameLink = "/contact-us";
                    else
                        iFrameLink = GlobalVariables.ToRootDomainHref("/let-us-help/contact-us/");

                    break;

                default:
                    break;

            }

            NavigationManager.NavigateTo(iFrameLink);

        }

        /// <summary>
        /// The "p" segment is the public WebForms route, for example "WebForms/p/Error".
        /// </summary>
        private string GetPublicIFrameLink(string pageRequested)
        {
            return "WebForms/p/" + pageRequested;

        }

        /// <summary>
        /// The returnURL value is absolute: NavigationManager.BaseUri, then "WebForms/s/" and the
        /// page, appended without escaping.
        /// </summary>
        private string GetLoginThenIFrameLink(string pageRequested)
        {
            return "/authentication/login?returnURL=" + NavigationManager.BaseUri + "WebForms/s/" + pageRequested;

        }

        private string GetAuthenticatedIFrameLink(string pageRequested)
        {
            return "WebForms/s/" + pageRequested;

        }

        /// <summary>
        /// A signed-in user gets the "s" route and anyone else gets the "p" route, so
        /// "Compensation" becomes "WebForms/s/Compensation" or "WebForms/p/Compensation".
        /// </summary>
        private string GetPublicOrPrivateIFrameLink(string pageRequested)
        {
            if (!IsAuthenticated)
            {
                return "WebForms/p/" + pageRequested;
            }
            else
            {
                return "WebForms/s/" + pageRequested;
            }
        }

    }
}
