/*
 * Shows a banner message fetched from the API for the current project, unless the user has already
 * dismissed banners. After the first render, it checks a local-storage flag, loads the message
 * once, and copies the message's text and optional CSS class into the bound properties.
 * DismissMessage sets that flag so later first renders skip the fetch. Token and unauthorized
 * failures mark the app as timed out, and every caught error is logged to Application Insights.
 */
using BlazorApplicationInsights.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.JSInterop;
using My.AppMain.Infrastructure;
using My.AppMain.Interfaces;
using My.AppMain.Services;
using My.Shared.Models;
using System;
using System.Threading.Tasks;

namespace My.AppMain.Components
{
    public class BannerMessagesBase : ComponentBase
    {
         [Inject]protected IGlobalVariables GlobalVariables { get; set; } = default!;
        [Inject] protected IAPIService APIService { get; set; } = default!;
        [Inject] protected IJSRuntime JSRuntime { get; set; } = default!; 
        [Inject] private IApplicationInsights AppInsights { get; set; } = default!;
        [Inject]protected ILocalStorageService LocalStorage { get; set; } = default!;
        [Inject]protected IAppState AppState { get; set; } = default!;
        [Inject] protected IFormFactor FormFactor { get; set; } = default!;
        /// <summary>
        /// Evaluated on each read. It is used only to decide whether Application Insights needs its
        /// JS runtime set before logging.
        /// </summary>
        protected string deviceFormFactor
        { 
            get 
            {
                return FormFactor.GetFormFactor();
            } 
        }

        protected Message Message = default!;
        protected string BannerText { get; set; } = default!;
        protected string BannerClass { get; set; } = default!;
        protected DateTime StartDate { get; set; }
        protected DateTime EndDate { get; set; }

        protected DateTime CurrentDate { get; set; } = DateTime.Now;
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // The storage read happens after every render, but GetMessages runs only on the first
            // render and only when the flag is false.
            var dismissed = await LocalStorage.GetItemAsync<bool>("norrivan.alert.dismissed");
            Console.WriteLine(CurrentDate);
            if (!dismissed && firstRender)
            {
                await GetMessages();
            }
        }
        protected async Task GetMessages()
        {
            try
            {
                // The name of the current project enum value selects which message the API
                // returns.
                var message = await APIService.GetMessages(GlobalVariables.CurrentProject.ToString());
                Message = message;

                BannerText = Message?.Text;

                // BannerClass keeps its previous value when the message is null or has no class.
                if (Message?.BannerClass != null)
                {
                    BannerClass = Message?.BannerClass;
                }
                
            }catch(AccessTokenNotAvailableException ex)
            {
                AppState.IsTimedOut = true;
                AppState.NotifyStateChanged();
                await GlobalExtentions.TrackError(AppInsights, ex, "Access token expired.");
            }
            catch(APIUnauthorizedException aex)
            {
                AppState.IsTimedOut = true;
                AppState.NotifyStateChanged();
                await GlobalExtentions.TrackError(AppInsights, aex, "Access token expired.");
            }
            catch (Exception ex)
            {
                // On form factors other than Web, the insights client is given the JS runtime
                // before it tracks the error.
                if (deviceFormFactor != "Web")
                { AppInsights.InitJSRuntime(JSRuntime); }
                await GlobalExtentions.TrackError(AppInsights, ex, "BannerMessages GetMessages Failed");
            }
            StateHasChanged();
        }
        protected void DismissMessage()
        {
            // Stores the flag that OnAfterRenderAsync checks, so no message is fetched the next
            // time this component first renders.
            LocalStorage.SetItemAsync("norrivan.alert.dismissed", true);
        }
    }
}
