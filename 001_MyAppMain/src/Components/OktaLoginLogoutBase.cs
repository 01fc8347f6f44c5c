using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using My.AppMain.Interfaces;
using My.AppMain.Services;   
using static Microsoft.AspNetCore.Components.WebAssembly.Authentication.RemoteAuthenticationActions;
namespace My.AppMain.Components
{
    /// <summary>
    /// Base for the sign-out control; it re-renders whenever impersonation changes so the shown
    /// identity stays current.
    /// </summary>
    public class OktaLoginLogoutBase : ComponentBase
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
            // The handler is attached here but never detached, so the event keeps a reference to
            // this component.
            EventMessagingService.OnIdentityImpersonation += ImpersonationChangedHandler;
        }
        private void ImpersonationChangedHandler()
        {
            StateHasChanged();
        }
        protected void BeginSignOut()
        {
            // Only the exact form factor "Web" uses the browser logout route; any other value
            // takes the mobile route.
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
