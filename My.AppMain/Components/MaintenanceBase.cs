/*
 * Checks the SystemUnavailable feature flag during initialization. If the flag is on, it sends the
 * browser to a maintenance page: one for the Jaltabex project and another for every other project.
 * When the flag is off, nothing happens and the page renders normally.
 */
using Microsoft.AspNetCore.Components;
using My.AppMain.Infrastructure;
using My.AppMain.Services;
using System.Threading.Tasks;


namespace My.AppMain.Components
{
    public class MaintenanceBase : ComponentBase
    {

        [Inject]
        protected NavigationManager NavigationManager { get; set; } = default!;

        [Inject] protected IAPIService APIService { get; set; } = default!;
        [Inject]protected IGlobalVariables GlobalVariables { get; set; } = default!;

        protected override async Task OnInitializedAsync()
        {
            FeatureFlags featureFlags = await FeatureFlags.InitializeAsync(APIService);
            bool systemDown = featureFlags.FlagEnabled("SystemUnavailable");
            if(systemDown)
            {
                if(GlobalVariables.CurrentProject == My.Shared.Infrastructure.WasmProject.Jaltabex)
                {
                    // The replace argument is false, so the current page stays in the browser
                    // history.
                    NavigationManager.NavigateTo("https://www.brandtwo.example/maintenance", false, false);
                }
                else
                {
                    NavigationManager.NavigateTo("https://www.insurer.example/maintenance", false, false);
                }

            }
        }
    }
}
