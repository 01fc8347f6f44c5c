/*
 * Renders a single Copy button whose click handler ignores the mouse event and calls the base
 * class's Copy2Clipboard method, while the aria-label gives screen readers a fuller name than the
 * visible text.
 */
using System.Net.Http;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;

namespace My.AppMain.Components
{
    public class Copy2Clipboard : Copy2ClipboardBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "button");
            builder.AddAttribute(1, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, (MouseEventArgs args) => this.Copy2Clipboard()));
            builder.AddAttribute(2, "role", "button");
            builder.AddAttribute(3, "aria-label", "Copy to clipboard");
            builder.AddContent(4, "Copy");
            builder.CloseElement();
        }
    }
}
