/*
 * Controls a co-browse modal and starts a session through a JavaScript module. Opening and closing
 * set the display style, CSS class and backdrop flag that the markup binds to. Starting a session
 * first closes the modal, then imports the module and calls its startCobrowseSession function with
 * For.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace My.AppMain.Components
{
    public class CobrowseBase : ComponentBase
    {
        private const string JAVASCRIPT_PATH = "./_content/My.AppMain/Components/Cobrowse.razor.js";

        protected string modalDisplay = "none;";
        protected string modalClass = string.Empty;
        protected bool showBackdrop = false;

        [Inject]
        protected IJSRuntime JS { get; set; } = default!;

        [Parameter]
        public string For { get; set; }

        [Inject]
        protected IGlobalVariables GlobalVariables {get; set;} = default!;
        public async void StartCobrowseSession()
        {
            CloseCobrowseModal();
            string sessionId;
            // The module is imported again on each call.
            var module = await JS.InvokeAsync<IJSObjectReference>("import", JAVASCRIPT_PATH);
            sessionId = await module.InvokeAsync<string>("startCobrowseSession", For);
            
        }

       
        public void OpenCobrowseModal()
        {
            modalDisplay = "block";
            modalClass = "show";
            showBackdrop = true;
            StateHasChanged();
         
        }

        public void CloseCobrowseModal()
        {
            modalDisplay = "none";
            modalClass = string.Empty;
            showBackdrop = false;
            StateHasChanged();
        }
    }
}
