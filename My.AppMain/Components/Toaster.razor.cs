/*
 * Draws the pending toasts held in the inherited Toaster collection as a fixed overlay at the top
 * centre of the page. When the collection is empty, nothing at all is rendered, not even the
 * container. Each item provides an Id, a Type, a Title and a Body. The Type picks both the colour
 * class, through GetColorClass, and the icon.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using System.Web;
using static My.AppMain.Components.ToasterBase;

namespace My.AppMain.Components
{
    public class Toaster : ToasterBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            // An empty collection renders no wrapper div. Adding the first item therefore creates
            // the container on the next render.
            if (this.Toaster.Count > 0)
            {
                __builder.OpenElement(0, "div");
                __builder.AddAttribute(1, "class", "toast-container position-fixed top-0 start-50 translate-middle-x p-3");
                // The very high z-index keeps the toasts above other positioned content, such as
                // modal dialogs and backdrops.
                __builder.AddAttribute(2, "style", "z-index: 9999");
                {
                    foreach (var item in this.Toaster)
                    {
                        __builder.OpenElement(3, "div");
                        // The item's Id becomes the DOM id, so script code can find a single toast
                        // element by that id.
                        __builder.AddAttribute(4, "id", item.Id);
                        __builder.AddAttribute(5, "class", "toast " + GetColorClass(item.Type) + " border-5 border-end-0 border-top-0 border-bottom-0 p-2");
                        __builder.AddAttribute(6, "role", "alert");
                        __builder.AddAttribute(7, "aria-live", "assertive");
                        __builder.AddAttribute(8, "aria-atomic", "true");
                        // The render only emits markup. The auto-hide and its 3000 ms delay are
                        // read by Bootstrap's toast script, not by this component.
                        __builder.AddAttribute(9, "data-bs-autohide", "true");
                        __builder.AddAttribute(10, "data-bs-delay", "3000");
                        __builder.OpenElement(11, "div");
                        __builder.AddAttribute(12, "class", "toast-body");
                        // The close button relies on Bootstrap's data-bs-dismiss and has no Blazor
                        // handler. Closing a toast therefore hides the element but does not remove
                        // the item from the Toaster collection.
                        __builder.AddMarkupContent(13, @"<div class=""d-flex justify-content-end"" style=""margin-bottom: -10px;""><button type=""button"" class=""btn-close"" data-bs-dismiss=""toast"" aria-label=""Close""></button></div>
                    ");
                        __builder.OpenElement(14, "div");
                        __builder.AddAttribute(15, "class", "d-flex align-items-center ms-1 mb-2");
                        __builder.OpenElement(16, "div");


                        // Only XMARK and CHECK get an icon; any other type leaves the icon div
                        // empty.
                        if (item.Type == ToastType.XMARK)
                            __builder.AddMarkupContent(17, "<i class=\"fa-solid fa-circle-xmark fa-2x text-danger me-3\"></i>");
                        else if (item.Type == ToastType.CHECK)
                            __builder.AddMarkupContent(18, "<i class=\"fa-solid fa-circle-check fa-2x me-3 text-success-confirm\"></i>");
                        __builder.CloseElement();
                        __builder.AddMarkupContent(19, @"
                        ");
                        __builder.OpenElement(20, "div");
                        __builder.AddAttribute(21, "class", "flex-grow-1");
                        __builder.OpenElement(22, "div");
                        __builder.AddAttribute(23, "class", "fw-bolder text-primary-dark");
                        __builder.AddAttribute(24, "style", "margin-bottom: -5px;");
                        // AddContent writes Title and Body as encoded text, unlike the
                        // AddMarkupContent calls. Any markup in a toast's text shows up literally
                        // instead of being parsed.
                        __builder.AddContent(25, item.Title);
                        __builder.CloseElement();
                        __builder.AddMarkupContent(26, @"
                            ");
                        __builder.OpenElement(27, "div");
                        __builder.AddAttribute(28, "class", "text-muted");
                        __builder.AddContent(29, item.Body);
                        __builder.CloseElement();
                        // End inner-inner row
                        __builder.CloseElement();
                        // End inner row
                        __builder.CloseElement();
                        // End body
                        __builder.CloseElement();
                        // End toast
                        __builder.CloseElement();
                    }
                }
                // End container
                __builder.CloseElement();
            }
        }
    }
}
