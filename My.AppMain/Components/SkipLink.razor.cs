using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;

namespace My.AppMain.Components
{
    public class SkipLink : ComponentBase
    {
        [Inject]
        protected IJSRuntime jsRuntime { get; set; }
        private IJSObjectReference module;

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "a");
            __builder.AddAttribute(1, "target", "_self");
            __builder.AddAttribute(2, "class", "skip-link");
            __builder.AddAttribute(3, "tabindex", "0");
            // Click and Enter/NumpadEnter both call the same module function, so mouse and
            // keyboard users reach the same place.
            __builder.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SkipToMainContent));
            __builder.AddAttribute(5, "onkeydown", EventCallback.Factory.Create<KeyboardEventArgs>(this, HandleKeyDown));
            // Bubbling is stopped for every key, not just Enter; default actions such as Tab
            // still apply, so focus can move on from the link.
            __builder.AddEventPreventDefaultAttribute(6, "onkeydown", false);
            __builder.AddEventStopPropagationAttribute(7, "onkeydown", true);
            __builder.AddMarkupContent(8, "\n    Skip to Main Content\n");
            __builder.CloseElement();
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // The module is imported once, after the first render; until that import finishes,
            // module is null and a click does nothing.
            if (firstRender)
            {
                module = await jsRuntime.InvokeAsync<IJSObjectReference>("import", "./_content/My.AppMain/Components/SkipLink.razor.js");
            }
        }

        protected async void SkipToMainContent()
        {
            // Runs as async void, so a failure from the JS call is not returned to the event
            // callback.
            if (module == null)
            {
                return;
            }
            await module.InvokeVoidAsync("SkipToMainContent");
        }

        private async void HandleKeyDown(KeyboardEventArgs e)
        {
            if ((e.Key == "Enter" || e.Key == "NumpadEnter") && module != null)
            {
                await module.InvokeVoidAsync("SkipToMainContent");
            }
        }
    }
}
