/*
 * Reads the authentication state from the provider on each parameter set. It sets isLoggedIn when
 * the principal maps to a non-null logged-in user.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using My.AppMain.Models.Okta;
using My.Shared.Infrastructure;
using System.Threading.Tasks;

namespace My.AppMain.Components
{
    public class MarketingTilesBase : ComponentBase
    {
        [Inject]public AuthenticationStateProvider AuthenticationStateProvider {get; set;} = default!;
        [Inject]protected IGlobalVariables GlobalVariables { get; set; } = default!;
        protected bool isLoggedIn;

        protected override async Task OnParametersSetAsync()
        {
            var authState = await AuthenticationStateProvider.GetAuthenticationStateAsync();
            var oktaLoggedInUser = authState.User.ToLoggedInUser().LoggedInUser;
            // A null LoggedInUser leaves isLoggedIn at whatever value it already holds.
            if(oktaLoggedInUser != null)
            {
                 isLoggedIn = true;
            }
        }
    }
}
