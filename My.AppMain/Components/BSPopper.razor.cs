/*
 * Renders nothing itself. After its first render it imports a JavaScript module stored next to the
 * component and calls that module's initializeBS function once.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;

namespace My.AppMain.Components;

public class BSPopper : ComponentBase
{
    [Inject]
    protected IJSRuntime JS { get; set; } = null!;

    private IJSObjectReference module = null!;

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            // The firstRender check means the import and the initialization happen only once per
            // component instance.
            module = await JS.InvokeAsync<IJSObjectReference>("import", "./_content/My.AppMain/Components/BSPopper.razor.js");
            await module.InvokeVoidAsync("initializeBS");
        }
    }
}
