/*
 * Base for the login/logout component: it re-renders when the event messaging service raises
 * OnIdentityImpersonation, and it starts sign-out through one of two logout routes chosen by the
 * device form factor.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using My.AppMain.Interfaces;
using My.AppMain.Services;   
using static Microsoft.AspNetCore.Components.WebAssembly.Authentication.RemoteAuthenticationActions;
namespace My.AppMain.Components
{
    public class OktaLoginLogoutBase : ComponentBase, IDisposable
    {
        [Inject]
        protected IGlobalVariables GlobalVariables { get; set; }

        [Inject]
        private NavigationManager Navigation { get; set; }

        [Inject]
        protected IEventMessagingService EventMessagingService { get; set; }

        [Inject]
        protected IFormFactor FormFactor { get; set; }
        protected string deviceFormFactor { get => FormFactor.GetFormFactor(); }
        protected override void OnInitialized()
        {
            // The handler is attached here and detached in Dispose.
            EventMessagingService.OnIdentityImpersonation += ImpersonationChangedHandler;
        }
        private void ImpersonationChangedHandler()
        {
            StateHasChanged();
        }
        public void Dispose()
        {
            // Without this unsubscribe, the service would keep a reference to the disposed
            // component and still call StateHasChanged on it.
            EventMessagingService.OnIdentityImpersonation -= ImpersonationChangedHandler;
        }
        protected void BeginSignOut()
        {
            // Only the exact, case-sensitive string "Web" takes the browser route; any other form
            // factor value goes to the mobile logout path.
            if (deviceFormFactor == "Web")
            {
                Navigation.NavigateToLogout("authentication/logout");
            }
            else
            {
                Navigation.NavigateToLogout("mobile/authentication/logout");
            }
        }
    }
}
