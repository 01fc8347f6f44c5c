using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using My.AppMain.Components;
using My.AppMain.Models.Okta;
using My.AppMain.Services;
using My.Shared.Models;

namespace My.AppMain.Pages
{
    /// <summary>
    /// Code-behind for the account settings menu: works out, as the side nav does, whether the
    /// signed-in policyholder has direct-bill policies and only annuities.
    /// </summary>
    public class AccountSettingsBase : ComponentBase
    {
        [Inject]
        private IAPIService APIService { get; set; } = default!;

        [CascadingParameter]
        public Task<AuthenticationState> AuthState { get; set; } = default!;

        protected PageGnome Gnome { get; set; } = default!;
        protected bool hasDirectBill = false;
        protected bool hasAnnuities = false;

        protected override async Task OnInitializedAsync()
        {
            var authState = await AuthState;
            if (authState.User.Identity.IsAuthenticated)
            {
                List<PolicySummary> policies = await APIService.PolicyList(authState.User.ToPolicyHolder().NORRIVANClientId);
                // Annuities count only when there are no life policies, as in the side nav.
                hasAnnuities = policies.Any(p => p.PolicyType == "A") && !policies.Any(p => p.PolicyType == "L");
                hasDirectBill = policies.Any(p => p.BillTypeCode == "1");
            }
        }
    }
}
