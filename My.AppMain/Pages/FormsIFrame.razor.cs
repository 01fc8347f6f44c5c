/*
 * Hosts a WebForms page inside an iframe. TargetPage names the page, and a
 * FormsAuthenticationIndicator of "s" marks pages that need a signed-in user. On each parameter
 * set the component builds TargetURL from the iframe base URI and passes the current query string
 * along, or redirects to login or to /find-customer. After a first render with a URL, it imports a
 * JavaScript module that sizes the iframe and watches for logout inside it. It hands the script a
 * .NET reference so the script can call LogOut.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.JSInterop;
using My.AppMain.Components;
using My.AppMain.Infrastructure;
using My.AppMain.Models.Okta;
using My.AppMain.Services;
using My.Shared.Infrastructure;
using My.Shared.Infrastructure.SharedVariables;

namespace My.AppMain.Pages
{
    public class FormsIFrameBase : ComponentBase
    {
        private const string JAVASCRIPT_PATH = "./_content/My.AppMain/Pages/Helper/FormsIFrame.razor.js";
        /// <summary>
        /// Set only on a first render that has a TargetURL.
        /// </summary>
        private IJSObjectReference module;

        protected ElementReference formsIFrame;
        [Parameter] public string TargetPage { get; set; }
        [Parameter] public string FormsAuthenticationIndicator { get; set; }
        /// <summary>
        /// Passed to the script so it can call the JSInvokable LogOut method on this instance.
        /// </summary>
        private DotNetObjectReference<FormsIFrameBase> objRef;
        public string TargetURL { get; set; }
        public string ErrorMessage { get; set; }
        protected FeatureFlags Features = new FeatureFlags();
        protected bool IsLSEnabled = false;

        [CascadingParameter]
        public Task<AuthenticationState> AuthState { get; set; }
        [Inject]
        public IGlobalVariables GlobalVariables { get; set; }
        [Inject]
        protected IJSRuntime JS { get; set; }
        [Inject]
        protected NavigationManager NavigationManager { get; set; }
        [Inject]
        protected IAPIService APIService { get; set; }
        [Inject]
        protected ILocalStorageService LocalStorage { get; set; }

        protected LSConnectModal lsConnectModal { get; set; }
        protected IOktaLoggedInUser oktaUser { get; set; }
        /// <summary>
        /// Only the exact value "s" requires sign-in. Any other value, including null, builds the
        /// public URL.
        /// </summary>
        private bool RequiresFormsAuthentication => FormsAuthenticationIndicator == "s" ? true : false;

        protected async override void OnInitialized()
        {
            objRef = DotNetObjectReference.Create(this);
            // OnAfterRenderAsync reads the CymeTiaEnabled flag from Features.
            Features = await FeatureFlags.InitializeAsync(APIService);
            base.OnInitialized();
        }

        /// <summary>
        /// Maps known page names to display titles and falls back to TargetPage itself.
        /// </summary>
        protected string Description()
        {
            switch (TargetPage)
            {
                case "MakePayment":
                    return "Make a One-Time Payment";
                case "FAQ":
                    return "Frequently Asked Questions";
                case "SchedulePayment":
                    return "Make a Payment";
                case "DeathClaim":
                    return "Claim Form";
                case "AddressInfo":
                    return "My Addresses";
                default:
                    return TargetPage;
            }
        }

        protected async override Task OnParametersSetAsync()
        {
            // Query is empty or starts with "?".
            var originalQueryString = new Uri(NavigationManager.Uri).Query;

            if (!RequiresFormsAuthentication)
            {
                // For example, TargetPage "FAQ" with "?a=1" gives "{IFramesBaseURI}/FAQ.aspx?a=1".
                TargetURL = $"{GlobalVariables.IFramesBaseURI}/{TargetPage}.aspx{originalQueryString}";
            }
            else
            {
                // Every "?" becomes "&" so the query can follow LoginOkta's own parameters; "?a=1"
                // becomes "&a=1".
                string queryString = originalQueryString.Replace("?", "&");
                // Kept in a field because OnAfterRenderAsync reads the CymeTiaId from it.
                oktaUser = (await AuthState).User.ToLoggedInUser();
                try
                {
                    if (oktaUser != null && oktaUser.LoggedInUser != null && oktaUser.LoggedInUser.Exists)
                    {
                        var userId = oktaUser.LoggedInUser.OktaUserId;

                        // Customer service staff with an impersonated customer who has a client id
                        // get that id as "c". Staff without one are sent to /find-customer, and
                        // TargetURL is left unset. Other signed-in users load the page under their
                        // own id.
                        if (oktaUser.LoggedInUser.InRoleCustomerService && oktaUser.ImpersonatedUser.Exists && oktaUser.ImpersonatedUser.HasNORRIVANClientId)
                        {
                            TargetURL = $"{GlobalVariables.IFramesBaseURI}/LoginOkta.aspx?u={userId}&r={TargetPage}&c={oktaUser.ImpersonatedUser.NORRIVANClientId}{queryString}";
                        }
                        else if (oktaUser.LoggedInUser.InRoleCustomerService)
                        {
                            NavigationManager.NavigateTo("/find-customer");
                        }
                        else
                        {
                            TargetURL = $"{GlobalVariables.IFramesBaseURI}/LoginOkta.aspx?u={userId}&r={TargetPage}{queryString}";
                        }

                    }
                    else
                    {
                        // The whole return address is escaped with EscapeDataString, so the
                        // original query stays inside returnURL after login.
                        NavigationManager.NavigateTo($"/authentication/login?returnURL={Uri.EscapeDataString(NavigationManager.BaseUri + "WebForms/s/" + TargetPage + originalQueryString)}");
                    }
                }
                catch
                {
                    // Any exception while building the URL leads to the same login redirect.
                    NavigationManager.NavigateTo($"/authentication/login?returnURL={Uri.EscapeDataString(NavigationManager.BaseUri + "WebForms/s/" + TargetPage + originalQueryString)}");
                }
            }

            base.OnParametersSet();
        }

        private string GetLoginThenIFrameLink(string pageRequested)
        {
            return "/authentication/login?returnURL=" + NavigationManager.BaseUri + "WebForms/s/" + pageRequested;

        }

        protected async override Task OnAfterRenderAsync(bool firstRender)
        {
            // Runs once, and only if a URL was built. A pass that redirected builds none, so the
            // script setup is skipped.
            if (firstRender && !string.IsNullOrEmpty(TargetURL))
            {
                module = await JS.InvokeAsync<IJSObjectReference>("import", JAVASCRIPT_PATH);
                // The script gets the iframe element so it can size the frame.
                await module.InvokeVoidAsync("setIFrameResizer", formsIFrame);
                // The base URI and objRef let the script recognize logout coming from the framed
                // site and call LogOut.
                await module.InvokeVoidAsync("logoutFromIFrame", GlobalVariables.IFramesBaseURI, objRef);


                IsLSEnabled = Features.FlagEnabled("CymeTiaEnabled");
                // The connect prompt shows only on MyAccounts for customers without a
                // CymeTiaId, and not after the user has closed it.
                if (TargetPage == "MyAccounts" && 
                    IsLSEnabled == true &&
                    string.IsNullOrEmpty(oktaUser.LoggedInUser.CymeTiaId) &&
                    GlobalVariables.CurrentProject == WasmProject.MyCustomer)
                {
					// The prompt opens unless the stored LsConnectClosed value is true.
					if (!(await LocalStorage.GetItemAsync<bool>("LsConnectClosed")))
					{
						lsConnectModal.Open();
					}
                }
            }
        }

        [JSInvokable]
        public void LogOut()
        {
            // Starts the authentication library's sign-out flow at authentication/logout; the
            // script calls this when the framed site logs out.
            NavigationManager.NavigateToLogout("authentication/logout");
        }

    }
}
