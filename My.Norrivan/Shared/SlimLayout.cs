/*
 * Lays out a page as a SkipLink followed by a full-viewport-height flex column. The column holds a
 * banner header with SlimOneNav and a main region that renders the page Body inside a div with id
 * formsFrame. No footer component appears in this layout.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using My.AppMain.Components;

namespace My.Norrivan.Shared
{
    public class SlimLayout : LayoutComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // SkipLink is rendered before the wrapper, so it comes first in document order, ahead
            // of the header.
            builder.OpenComponent<SkipLink>(0);
            builder.CloseComponent();
            builder.AddMarkupContent(1, "\n\n");

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "d-flex flex-column vh-100 position-relative");

            builder.OpenElement(4, "header");
            builder.AddAttribute(5, "role", "banner");
            builder.OpenComponent<SlimOneNav>(6);
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(7, "    \n    ");

            builder.OpenElement(8, "main");
            builder.AddAttribute(9, "class", "d-flex flex-grow-1 justify-content-center mb-4");
            builder.AddAttribute(10, "role", "main");
            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "mainContent w-100");
            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "w-100");
            builder.AddAttribute(15, "id", "formsFrame");
            // Body, supplied through LayoutComponentBase, is the page content this layout wraps.
            builder.AddContent(16, Body);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
        }
    }
}
