/*
 * Drives the account-area side menu. Each time parameters are set for an authenticated user, it
 * loads feature flags, builds the two CymeTia links and fetches the policy list, which decides the
 * menu label and the direct-bill and annuity flags. Two event subscriptions made in OnInitialized
 * rerun the policy lookup on impersonation and refresh the CymeTia id on CymeTia sign-in. Both
 * subscriptions are removed when the component is disposed. SetUser rebuilds User from the
 * cascaded authentication state before each lookup, so the handlers read the current principal.
 * Token and unauthorized failures set AppState.IsTimedOut and notify listeners instead of
 * propagating.
 */
#nullable enable
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using My.AppMain.Infrastructure;
using My.AppMain.Interfaces;
using My.AppMain.Models.Okta;
using My.AppMain.Services;
using My.Shared.Extensions;
using My.Shared.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Text.Json.Serialization;
using My.Shared.Infrastructure;


namespace My.AppMain.Components
{
    /// <summary>
    /// Side navigation for the account area. Subscribes to cymetia and impersonation events
    /// so the menu label and flags follow the current policyholder.
    /// </summary>
    public class AccountSideNavBase : ComponentBase, IDisposable
    {
        [Inject]
        private IAPIService APIService { get; set; } = default!;
        [Inject]
        private IGlobalVariables GlobalVariables { get; set; } = default!;
        [Inject] protected IEventMessagingService EventMessagingService { get; set; } = default!;
        [Inject]
        private IDataCache DataCache { get; set; } = default!;
        [Inject]
        protected IAppState AppState { get; set; } = default!;

        protected IAppUser User = default!;
        protected bool hasDirectBill = false;
        protected bool hasAnnuities = false;


        [CascadingParameter]
        public Task<AuthenticationState> AuthState { get; set; } = default!;

        [Parameter]
        public string VisibilityCSSClass { get; set; } = default!;
        
        /// <summary>
        /// Holds the expanded state for each dropdown key. All three keys start true, which
        /// ChevronIconClass renders as a down chevron. A key other than header, payment or cymetia
        /// throws KeyNotFoundException in both the lookup and the toggle, because the toggle reads
        /// the current value first.
        /// </summary>
        private Dictionary<string, bool> DropdownItemState = new Dictionary<string, bool>
        {
            {"header", true},
            {"payment", true},
            {"cymetia", true}
        };

        protected string ChevronIconClass(string key)
        {
            return DropdownItemState[key] ? "fa-chevron-down" : "fa-chevron-up";
        }

        protected void ToggleChevron(string key)
        {
            DropdownItemState[key] = !DropdownItemState[key];
        }

        /// <summary>
        /// ShowMenu is true only for a null or empty class. Any non-empty class makes it false.
        /// </summary>
        protected bool ShowMenu => string.IsNullOrEmpty(VisibilityCSSClass) ? true : false;

        protected string EstateGuruUrl { get; set; } = default!;
        protected string CymeTiaUrl { get; set; } = default!;
        protected string MyPolicies = "My Policies";
        protected LSConnectModal LSConnectModal { get; set; } = default!;
        protected bool isLoggedIn;
        protected bool IsLsEnabled = default!;
        protected FeatureFlags Features = new FeatureFlags();
        protected override void OnInitialized()
        {
            try
            {
                // Dispose removes these subscriptions. Without that, the service would keep
                // calling into a component that has been removed.
                EventMessagingService.OnCymeTiaAuthStateChanged += AuthenticationStateChangedHandlerAsync;
                EventMessagingService.OnIdentityImpersonationAsync += GetPolicySummary;
            }
            catch(AccessTokenNotAvailableException)
            {
                AppState.IsTimedOut = true;
                AppState.NotifyStateChanged();
            }
            catch(APIUnauthorizedException)
            {
                AppState.IsTimedOut = true;
                AppState.NotifyStateChanged();
            }
        }

        protected override async Task OnParametersSetAsync()
        {
           // This runs on every parameter set. A change to VisibilityCSSClass alone therefore
           // repeats the feature-flag and policy calls.
           AuthenticationState authState = await AuthState;
            if(authState.User.Identity.IsAuthenticated)
            {
                try{
                    isLoggedIn = true;
                    // Feature flags are fetched from the API again on each run, not cached in this
                    // component.
                    Features = await FeatureFlags.InitializeAsync(APIService);
                    IsLsEnabled = Features.FlagEnabled("CymeTiaEnabled");
                    // Both links are the configured domain followed by a fixed path. The domain is
                    // inserted as configured, with no escaping.
                    EstateGuruUrl = $"{GlobalVariables.CymeTia.EstateGuruDomain}" + "/init?use=norrivan";
                    CymeTiaUrl = $"{GlobalVariables.CymeTia.Domain}" + "/home";

                    var oktaLoggedInUser = authState.User.ToLoggedInUser().LoggedInUser;
                    
                    // Customer-service users get the Customer accounts label. GetPolicySummary can
                    // still overwrite it with My annuities when only annuities are found and the
                    // user is not impersonated. The User set in this branch is rebuilt again by
                    // SetUser inside GetPolicySummary.
                    if(oktaLoggedInUser.InRoleCustomerService)
                    {
                        MyPolicies = "Customer accounts";
                        User = authState.User.ToPolicyHolder();
                        await GetPolicySummary();
                    }
                    else
                    {
                        await GetPolicySummary();
                    }
                }
                catch(AccessTokenNotAvailableException)
                {
                    AppState.IsTimedOut = true;
                    AppState.NotifyStateChanged();
                }
                catch(APIUnauthorizedException)
                {
                    AppState.IsTimedOut = true;
                    AppState.NotifyStateChanged();
                }
                
                
            }
        }


        /// <summary>
        /// Reads the cascaded authentication state and rebuilds User from its principal. Callers
        /// await this before they use User.
        /// </summary>
        protected async Task SetUser()
        {
            AuthenticationState authState = await AuthState;
            User = authState.User.ToPolicyHolder();
            return;
        }

        protected void ShowLSPopup()
        {
            // LSConnectModal is not assigned in this class. Calling this while it is still null
            // throws NullReferenceException.
            LSConnectModal.Open();
        }

        /// <summary>
        /// Both OnParametersSetAsync and the impersonation event call this. Both flags are reset
        /// first, so values from a previous policyholder do not persist. Example: policies of types
        /// A and L leave hasAnnuities false and keep the label. Only A policies set hasAnnuities,
        /// and also set the label unless the user is impersonated.
        /// </summary>
        private async Task GetPolicySummary()
        {  
            await SetUser();              
            List<PolicySummary> policies = await APIService.PolicyList(User.NORRIVANClientId);
            hasDirectBill = false;
            hasAnnuities = false;

            bool anyAnnuities = policies.Any(p => p.PolicyType == "A");
            bool anyLife = policies.Any(p => p.PolicyType == "L");

            if(anyAnnuities)
            {
                // If both policies exist, it will display as My Policies.
                // If there are no life policies and user is not Impersonating, change Menu text to My Annuities
                if(anyLife==false)
                {
                    if(!User.IsImpersonated)
                    {
                        MyPolicies = "My annuities";
                    }
                    hasAnnuities = true;
                }
            }
            
            hasDirectBill = policies.Any(p => p.BillTypeCode == "1");

            // This is called explicitly because the method also runs from a service event. A
            // service event is outside the event callbacks after which Blazor re-renders on its
            // own.
            StateHasChanged();
        }

        // Updates Cymetia ID on sidenav when user logs in and without impersonation.
        private async Task AuthenticationStateChangedHandlerAsync()
        {
            await SetUser();
            // Only a cached CymeTiaUser triggers an update. With none in the cache, the menu is
            // left unchanged.
            var cymeTiaUser = await DataCache.GetAsync<CymeTiaUser>();
            if(cymeTiaUser != null)
            {
                // This assumes a cached cymetia user always carries an access token. A null
                // LsAccessToken would throw here.
                this.User.CymeTiaId = cymeTiaUser.LsAccessToken.LSSubject; 
                StateHasChanged();
            }
        }
        /// <summary>
        /// This is private and is called through the explicit IDisposable implementation when the
        /// component is removed.
        /// </summary>
        private void Dispose()
        {
            // Removing the same method groups that were added detaches exactly those handlers.
            EventMessagingService.OnCymeTiaAuthStateChanged -= AuthenticationStateChangedHandlerAsync;
            EventMessagingService.OnIdentityImpersonationAsync -= GetPolicySummary;
        }

        void IDisposable.Dispose()
        {
            Dispose();
        }
    }
}
