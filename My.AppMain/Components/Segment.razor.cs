/*
 * Records a page view through the injected ISegment after the first render. It records another on
 * each later navigation whose URL does not contain "WebForms". The handler is attached only after
 * the first render, and Dispose detaches it.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.JSInterop;
using My.AppMain.Infrastructure;

namespace My.AppMain.Components
{
    public class Segment : ComponentBase, IDisposable
    {
        [Inject] protected IJSRuntime jsRuntime { get; set; }
        [Inject] private NavigationManager NavigationManager { get; set; }
        [Inject] protected ISegment segment { get; set; }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                await segment.RecoredPageView();

                NavigationManager.LocationChanged += Segment_LocationChanged;
            }
        }

        private const string JAVASCRIPT_PATH = "./_content/My.AppMain/Components/Segment.razor.js";
        private async void Segment_LocationChanged(object? sender, LocationChangedEventArgs e)
        {
            // string.Contains here is ordinal and case-sensitive, so only the exact casing
            // "WebForms" suppresses the page view.
            if (!e.Location.Contains("WebForms"))
            {
                await segment.RecoredPageView();
            }
        }

        public void Dispose()
        {
            NavigationManager.LocationChanged -= Segment_LocationChanged;
        }
    }
}
