/*
 * Builds the navigation links for an authenticated user. It loads feature flags and sets the
 * CymeTia home link. For users outside customer service, it also reads the policy list to choose
 * the menu label and the direct-bill and annuity flags. Customer-service users get the Customer
 * accounts label and a User built from the authentication state, with no policy lookup. Token and
 * unauthorized failures set AppState.IsTimedOut and notify listeners.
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
    public class NavigationLinksBase : ComponentBase
    {
        [Inject]
        private IAPIService APIService { get; set; } = default!;
        [Inject]
        protected IGlobalVariables GlobalVariables { get; set; } = default!;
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

        protected string CymeTiaUrl { get; set; } = default!;
        protected string MyPolicies = "My Policies";

        protected LSConnectModal LSConnectModal { get; set; } = default!;
        protected bool isLoggedIn;
        protected bool IsLsEnabled = default!;
        protected FeatureFlags Features = new FeatureFlags();

        protected override async Task OnParametersSetAsync()
        {
           // Runs on every parameter set. Unauthenticated users skip all loading.
           AuthenticationState authState = await AuthState;
            if(authState.User.Identity.IsAuthenticated)
            {
                try{
                    isLoggedIn = true;
                    Features = await FeatureFlags.InitializeAsync(APIService);
                    IsLsEnabled = Features.FlagEnabled("CymeTiaEnabled");
                    CymeTiaUrl = $"{GlobalVariables.CymeTia.Domain}" + "/home";

                    var oktaLoggedInUser = authState.User.ToLoggedInUser().LoggedInUser;
                    
                    // Unlike AccountSideNavBase, customer-service users here never reach
                    // GetPolicySummary. For them, hasDirectBill and hasAnnuities stay false.
                    if(oktaLoggedInUser.InRoleCustomerService)
                    {
                        MyPolicies = "Customer accounts";
                        User = authState.User.ToPolicyHolder();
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
        /// Rebuilds User from the cascaded authentication state. GetPolicySummary and the CymeTia
        /// handler both call this first, so they work on the current principal.
        /// </summary>
        protected async Task SetUser()
        {
            AuthenticationState authState = await AuthState;
            User = authState.User.ToPolicyHolder();
            return;
        }

        protected void ShowLSPopup()
        {
            LSConnectModal.Open();
        }

        /// <summary>
        /// Resets both flags before checking. Any policy with bill type code 1 sets hasDirectBill.
        /// Example: one A and one L policy keep the My Policies label and leave hasAnnuities false.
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

            // Requests a re-render because the flags and label changed after an awaited API call.
            StateHasChanged();
        }

        // Updates Cymetia ID on sidenav when user logs in and without impersonation.
        private async Task AuthenticationStateChangedHandlerAsync()
        {
            await SetUser();
            // If the cache has no CymeTiaUser, the id stays as it was.
            var cymeTiaUser = await DataCache.GetAsync<CymeTiaUser>();
            if(cymeTiaUser != null)
            {
                // Reads LSSubject through LsAccessToken, so a cached user without a token throws
                // here.
                this.User.CymeTiaId = cymeTiaUser.LsAccessToken.LSSubject; 
                StateHasChanged();
            }
        }
    }
}
