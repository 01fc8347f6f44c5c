/*
 * Base for the session-timed-out dialog. Signing out first clears AppState.IsTimedOut and notifies
 * listeners, then navigates to the web or mobile logout route according to the device form factor.
 */
using My.AppMain.Services;   
using Microsoft.AspNetCore.Components;
using static Microsoft.AspNetCore.Components.WebAssembly.Authentication.RemoteAuthenticationActions;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using My.AppMain.Interfaces;

namespace My.AppMain.Components
{
    public class TimedOutModalBase : ComponentBase
    {
        [Inject]
        protected NavigationManager NavigationManager { get; set; }

        [Inject]
        private IAppState AppState { get; set; }

        [Inject]
        protected IFormFactor FormFactor { get; set; }
        protected string deviceFormFactor { get => FormFactor.GetFormFactor(); }

        protected void BeginSignOut()
        {
            AppState.IsTimedOut = false;
            AppState.NotifyStateChanged();

            // Only the exact string "Web" takes the browser logout path.
            if (deviceFormFactor == "Web")
            {
                NavigationManager.NavigateToLogout("authentication/logout");
            }
            else
            {
                NavigationManager.NavigateToLogout("mobile/authentication/logout");
            }
        }
    }
}
