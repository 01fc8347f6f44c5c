/*
 * Prepares the top navigation. At init it reads the auth state once, loads flags and partner URLs,
 * and derives the logged-in user and the policy holder. It then imports the JavaScript module and
 * runs its navMenu function. The auth state is kept in a field so the impersonation handler can
 * rebuild oktaUser without awaiting. The CymeTia handler re-awaits AuthState and rebuilds User.
 * Both handlers are subscribed at init and removed in Dispose.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.JSInterop;
using My.AppMain;
using My.AppMain.Components;
using My.AppMain.Infrastructure;
using My.AppMain.Interfaces;
using My.AppMain.Models.Okta;
using My.AppMain.Services;
using System.Security.Claims;

namespace My.Norrivan.Shared
{
    public class LoggedInTopNavBase : ComponentBase, IDisposable
    {
        private const string JAVASCRIPT_PATH = "./Shared/LoggedInTopNav.razor.js";

        /// <summary>
        /// Only these two keys are valid for ChevronIconClass and ToggleChevron; both start true.
        /// </summary>
        private Dictionary<string,bool> DropdownItemState = new() { { "policies", true },  { "cymetia", true } };
        protected FeatureFlags Features = new();
        /// <summary>
        /// Starts as an empty AppUser, so markup has a non-null user for anonymous visitors.
        /// </summary>
        protected IAppUser User { get; set; } = new AppUser();
        protected bool IsLsEnabled;
        protected IOktaLoggedInUser oktaUser;
        protected string EstateGuruUrl { get; set; }
        protected string CymeTiaUrl { get; set; }

        [Inject]
        private IAPIService APIService { get; set; }
        [Inject]
        private NavigationManager Navigation { get; set; }
        [Inject]
        protected IJSRuntime JS { get; set; }
        [Inject]
        private IDataCache DataCache { get; set; }
        [Inject]
        protected IGlobalVariables GlobalVariables { get; set; }
        [CascadingParameter] public Task<AuthenticationState> AuthState { get; set; }
        [Inject]
        protected IEventMessagingService EventMessagingService { get; set; }

        protected LSConnectModal LSConnectModal { get; set; } //set to protected for razor reference

        /// <summary>
        /// Stored so RefreshComponent can read claims synchronously.
        /// </summary>
        protected AuthenticationState authState;

        protected string ChevronIconClass(string key)
        {
            return DropdownItemState[key] ? "fa-chevron-down" : "fa-chevron-up";
        }

        protected void ToggleChevron(string key)
        {
            DropdownItemState[key] = !DropdownItemState[key];
        }

        protected override async Task OnInitializedAsync()
        {
            
            // Assigned before the handlers are subscribed, so RefreshComponent never finds it
            // null.
            authState = await AuthState;

            EventMessagingService.OnIdentityImpersonation += RefreshComponent;
            EventMessagingService.OnCymeTiaAuthStateChanged += AuthenticationStateChangedHandlerAsync;

            // For anonymous users, flags keep their defaults and User stays the empty AppUser.
            if (authState.User.Identity.IsAuthenticated)
            {
                Features = await FeatureFlags.InitializeAsync(APIService);
                IsLsEnabled = Features.FlagEnabled("CymeTiaEnabled");
                EstateGuruUrl = GlobalVariables.CymeTia.EstateGuruDomain + "/init?use=norrivan";
                CymeTiaUrl = GlobalVariables.CymeTia.Domain + "/home";

                oktaUser = authState.User.ToLoggedInUser();
                User = authState.User.ToPolicyHolder();                
            }

            // The module import and the navMenu call run for every visitor, signed in or not.
            IJSObjectReference module = await JS.InvokeAsync<IJSObjectReference>("import", JAVASCRIPT_PATH);

            await module.InvokeAsync<string>("navMenu");
        }

        private void RefreshComponent()
        {
            // Rebuilds only oktaUser from the stored state; User is not changed here.
            oktaUser = authState.User.ToLoggedInUser();
            StateHasChanged();
        }

        private async Task AuthenticationStateChangedHandlerAsync()
        {
            // Re-awaits the cascading task and writes the result back, so RefreshComponent later
            // reads this state.
            authState = await AuthState;
            User = authState.User.ToPolicyHolder();
            StateHasChanged();
        }

        public void Dispose()
        {
            EventMessagingService.OnIdentityImpersonation -= RefreshComponent;
            EventMessagingService.OnCymeTiaAuthStateChanged -= AuthenticationStateChangedHandlerAsync;
        }

        protected void ShowLSPopup()
        {
            LSConnectModal.Open();
        }

        protected void BeginSignOut()
        {
            Navigation.NavigateToLogout("authentication/logout");
        }
    }
}
