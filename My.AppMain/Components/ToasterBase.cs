/*
 * Keeps a list of toasts for the markup to render. After each toast is added and rendered, it asks
 * a JavaScript module to initialize that toast by its generated id. The module is imported on
 * first render, so ShowToast needs that render to have completed.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace My.AppMain.Components
{
    public class ToasterBase : ComponentBase
    {
        [Inject] protected IJSRuntime JS { get; set; }
        private IJSObjectReference module;

        const string JAVASCRIPT_PATH = "./_content/My.AppMain/Components/Toaster.razor.js";

        protected List<Toast> Toaster { get; set; } = new List<Toast>();

        public enum ToastType { XMARK, CHECK }


        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                module = await JS.InvokeAsync<IJSObjectReference>("import", JAVASCRIPT_PATH);
            }
        }
        public async Task ShowToast(string title, string body, ToastType toastType = ToastType.CHECK)
        {
            var toastId = Guid.NewGuid().ToString();
            Toaster.Add(new Toast { Id = toastId, Title = title, Body = body, Type = toastType });

            // Rendering first puts the toast's element in the page before the script looks it up
            // by id.
            StateHasChanged();

            await module.InvokeVoidAsync("initializeToast", toastId);
        }

        /// <summary>
        /// Any value other than XMARK, including undefined enum values, gets the success border.
        /// </summary>
        protected string GetColorClass(ToastType type)
        {
            switch (type)
            {
                case ToastType.XMARK:
                    return "border-danger";
                case ToastType.CHECK:
                    return "border-success-confirm";
                default: 
                    return "border-success-confirm";
            }
        }
    }

    public class Toast
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public string Body { get; set; }
        public ToasterBase.ToastType Type { get; set; }
    }
}
