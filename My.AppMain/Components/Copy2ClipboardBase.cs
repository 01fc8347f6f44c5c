/*
 * Copies the target named by For to the clipboard through a JavaScript module. Nothing happens
 * when For is null or empty. Otherwise, the module is imported and its copy2Clipboard function is
 * called with For.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using System;

namespace My.AppMain.Components
{
    public class Copy2ClipboardBase : ComponentBase
    {
        private const string JAVASCRIPT_PATH = "./_content/My.AppMain/Components/Copy2Clipboard.razor.js";
        [Inject]
        protected IJSRuntime JS { get; set; } = default!;

        [Parameter]
        public string For { get; set; } = default!;
        protected async void Copy2Clipboard()
        {
            if (!String.IsNullOrEmpty(For))
            {
                var module = await JS.InvokeAsync<IJSObjectReference>("import", JAVASCRIPT_PATH);
                string copyToClip = await module.InvokeAsync<string>("copy2Clipboard", For);
            }
        }
    }
}
