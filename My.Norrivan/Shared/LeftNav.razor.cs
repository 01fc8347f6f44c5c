/*
 * Builds the left navigation's state: feature flags, partner URLs, the policy menu label, and the
 * direct-bill and annuity flags. This work happens only when the user is authenticated and the
 * menu is visible. On each parameter set it loads flags, then either relabels the menu for
 * customer-service users or fetches the policy list through GetPolicySummary. Two messaging events
 * are subscribed in OnInitialized and removed in Dispose. Impersonation reruns GetPolicySummary,
 * and a CymeTia auth change copies the cached CymeTia subject onto User.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using My.AppMain;
using My.AppMain.Components;
using My.AppMain.Infrastructure;
using My.AppMain.Interfaces;
using My.AppMain.Models.Okta;
using My.AppMain.Services;
using My.Shared.Infrastructure;
using My.Shared.Models;
using System.Security.Claims;

namespace My.Norrivan.Shared
{
    public class LeftNavBase : ComponentBase, System.IDisposable
    {
        [Inject]
        private IAPIService APIService { get; set; }
        [Inject]
        private IGlobalVariables GlobalVariables { get; set; }
        [Inject]
        protected IEventMessagingService EventMessagingService { get; set; }
        [Inject]
        private IDataCache DataCache { get; set; }
        [CascadingParameter] public Task<AuthenticationState> AuthState { get; set; }
        [Parameter] public string VisibilityCSSClass { get; set; }


        /// <summary>
        /// The key must be one of the three in DropdownItemState, or the indexer throws
        /// KeyNotFoundException.
        /// </summary>
        protected string ChevronIconClass(string key)
        {
            return DropdownItemState[key] ? "fa-chevron-down" : "fa-chevron-up";
        }

        /// <summary>
        /// Flips the stored state. For example, "payment" starts true, so one call makes
        /// ChevronIconClass return "fa-chevron-up".
        /// </summary>
        protected void ToggleChevron(string key)
        {
            DropdownItemState[key] = !DropdownItemState[key];
        }

        /// <summary>
        /// True for a null or empty class, so a hidden menu skips all loading in
        /// OnParametersSetAsync.
        /// </summary>
        protected bool ShowMenu {
            get { return string.IsNullOrEmpty(VisibilityCSSClass); }
        }
       
        /// <summary>
        /// All entries start true, so every dropdown starts with the down chevron.
        /// </summary>
        private Dictionary<string,bool> DropdownItemState = new() { { "header", true },  { "payment", true }, { "cymetia", true } };
        /// <summary>
        /// Replaced by "Customer accounts" for customer-service users, or by "My annuities" in
        /// GetPolicySummary.
        /// </summary>
        protected string MyPolicies = "My Policies";
        protected FeatureFlags Features = new();
        protected string ACEUrl = string.Empty;
        protected string EstateGuruUrl { get; set; }
        protected string CymeTiaUrl { get; set; }
        protected IAppUser User; //set to protected for razor reference
        protected bool hasDirectBill; //set to protected for razor reference
        protected bool hasAnnuities; //set to protected for razor reference
        protected bool IsLsEnabled;

        protected LSConnectModal LSConnectModal { get; set; } //set to protected for razor reference

        protected override void OnInitialized()
        {
            // These handlers are removed in Dispose; otherwise the service would keep calling into
            // a disposed component.
            EventMessagingService.OnCymeTiaAuthStateChanged += AuthenticationStateChangedHandlerAsync;
            EventMessagingService.OnIdentityImpersonationAsync += GetPolicySummary;
            ACEUrl = GlobalVariables.AceURL;
        }
        /// <summary>
        /// Runs on every parameter change, so flags and URLs are reloaded each time; nothing runs
        /// for anonymous users.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            var authState = await AuthState;
            if (authState.User.Identity.IsAuthenticated && ShowMenu)
            {
                Features = await FeatureFlags.InitializeAsync(APIService);
                IsLsEnabled = Features.FlagEnabled("CymeTiaEnabled");
                EstateGuruUrl = GlobalVariables.CymeTia.EstateGuruDomain + "/init?use=norrivan";
                CymeTiaUrl = GlobalVariables.CymeTia.Domain + "/home";
                var loggedUser = authState.User.ToLoggedInUser();
                // Customer-service users get the relabeled menu and no policy lookup; other users
                // load their own policies.
                if (loggedUser.LoggedInUser.InRoleCustomerService)
                {
                    MyPolicies = "Customer accounts";
                    User = authState.User.ToPolicyHolder();
                }
                else
                {
                    await GetPolicySummary();
                }
            }
        }

        protected async Task SetUser()
        {
            var authState = await AuthState;           
            User = authState.User.ToPolicyHolder();
        }

        protected void ShowLSPopup()
        {
            LSConnectModal.Open();
        }

        private async Task GetPolicySummary()
		{
            // User is read first because the policy list is fetched by its client id.
            await SetUser();
            var policies = await APIService.PolicyList(User.NORRIVANClientId, false);
            // Reset so values from an earlier run, such as one after impersonation, do not linger.
            hasDirectBill = false;
            hasAnnuities = false;
            // The annuity flag is set only when there is an "A" policy and no "L" policy. For
            // example, types {A, A} give true and {A, L} give false. The label is left unchanged
            // while impersonated.
            if (policies.Any(p => p.PolicyType == "A"))
            {
                if (!policies.Any(p => p.PolicyType == "L"))
                {
                    if (!User.IsImpersonated)
                    {
                        //Only if during log in, policy type is only annuity
                        MyPolicies = "My annuities";
                    }
                    hasAnnuities = true;
                }
            }
            // True when any policy has bill type code "1".
            hasDirectBill = policies.Any(p => p.BillTypeCode == "1");
            // Needed because this also runs from an event handler outside the normal render cycle.
            StateHasChanged();
        }
        private async Task AuthenticationStateChangedHandlerAsync()
        {
            await SetUser();
            var cymeTiaUser = await DataCache.GetAsync<CymeTiaUser>();
            // With no cached CymeTia user, User stays as SetUser left it and no rerender is
            // requested.
            if (cymeTiaUser != null)
            {
                User.CymeTiaId = cymeTiaUser.LsAccessToken.LSSubject;
                StateHasChanged();
            }
        }

 
        /// <summary>
        /// The explicit interface implementation forwards to the private Dispose, which holds the
        /// unsubscription.
        /// </summary>
        void System.IDisposable.Dispose() => Dispose();

        private void Dispose()
        {
            EventMessagingService.OnCymeTiaAuthStateChanged -= AuthenticationStateChangedHandlerAsync;
            EventMessagingService.OnIdentityImpersonationAsync -= GetPolicySummary;
        }
    }
}
