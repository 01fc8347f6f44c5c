/*
 * Renders two switches for the item in ItemDetails, one for collaboration and one for urgent
 * sharing, followed by a Toaster, an ErrorModal and a BSPopper. Each switch shows the current
 * model flag and hands its change event to UpdateCollaboration or UpdateRelease. Both switches are
 * disabled while isProcessing is true, and the text beside each reads Enabled or Disabled from the
 * same flag. Handlers and state are inherited; this class supplies only the markup.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using My.AppMain.Infrastructure;
using My.Shared.Infrastructure;
using System.Net.Http.Json;

namespace My.AppMain.Components
{
    public class VaultShareOptions : VaultShareOptionsBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.AddMarkupContent(0, "<div class=\"fw-bolder fs-4 mb-3 text-primary\">Access Settings</div>\n\n");
            __builder.OpenElement(1, "div");
            __builder.AddAttribute(2, "class", "row");
            __builder.OpenElement(3, "div");
            __builder.AddAttribute(4, "class", "col-12 d-flex flex-md-row align-items-start mb-3 pe-0");
            __builder.AddMarkupContent(5, "<div class=\"d-flex align-items-start flex-grow-1\"><img src=\"/images/arrows-circle.svg\" alt=\"arrows circle Icon\" class=\"btn-icon me-2 mt-1\">\n            <div><span class=\"text-primary fw-bold\">Enable Collaboration</span>\n                <p class=\"text-muted ms-md-0\">Allow recipients to see the recipient list and make comments on this action</p></div></div>\n        ");
            __builder.OpenElement(6, "div");
            __builder.AddAttribute(7, "class", "d-flex align-items-center mt-md-0 ms-md-4");
            __builder.OpenElement(8, "div");
            __builder.AddAttribute(9, "class", "form-check form-switch");
            __builder.OpenElement(10, "input");
            __builder.AddAttribute(11, "class", "form-check-input");
            __builder.AddAttribute(12, "type", "checkbox");
            __builder.AddAttribute(13, "role", "checkbox");
            __builder.AddAttribute(14, "id", "chkCollaborationEnabled");
            // The box is set one way from the model. The new state reaches the code only through
            // the onchange handler, which receives it in ChangeEventArgs.Value.
            __builder.AddAttribute(15, "checked", ItemDetails.IsCollaborationEnabled);
            __builder.AddAttribute(16, "onchange", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.ChangeEventArgs>(this, UpdateCollaboration));
            // Tied to isProcessing, so the switch accepts no input for as long as that flag is
            // true.
            __builder.AddAttribute(17, "disabled", isProcessing);
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(18, "\n            ");
            __builder.OpenElement(19, "span");
            __builder.AddAttribute(20, "class", "mb-1");
            // The label reads the model flag, not the checkbox, so it changes only when the
            // handler updates ItemDetails and the component re-renders.
            __builder.AddContent(21, ItemDetails.IsCollaborationEnabled ? "Enabled" : "Disabled");
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(22, "\n\n    \n    ");
            __builder.OpenElement(23, "div");
            __builder.AddAttribute(24, "class", "col-12 d-flex  flex-md-row align-items-start pe-0");
            // The three-day wait mentioned here is fixed text; nothing in this markup reads or
            // enforces that period.
            __builder.AddMarkupContent(25, "<div class=\"d-flex align-items-start flex-grow-1\"><img src=\"/images/shield-circle.svg\" alt=\"shield circle Icon\" class=\"btn-icon me-2 mt-1\">\n            <div><span class=\"text-primary fw-bold\">Enable Urgent Sharing</span>\n                <p class=\"text-muted ms-md-0\">When an urgent item is shared in a death event, it skips the 3-day waiting period for delivery.</p></div></div>\n        ");
            __builder.OpenElement(26, "div");
            __builder.AddAttribute(27, "class", "d-flex align-items-center mt-md-0 ms-md-4");
            __builder.OpenElement(28, "div");
            __builder.AddAttribute(29, "class", "form-check form-switch");
            __builder.OpenElement(30, "input");
            __builder.AddAttribute(31, "class", "form-check-input");
            __builder.AddAttribute(32, "type", "checkbox");
            __builder.AddAttribute(33, "role", "checkbox");
            __builder.AddAttribute(34, "id", "chkImmediateRelease");
            // Same pattern as the collaboration switch, bound to IsImmediateRelease and handled by
            // UpdateRelease, sharing the same isProcessing guard.
            __builder.AddAttribute(35, "checked", ItemDetails.IsImmediateRelease);
            __builder.AddAttribute(36, "onchange", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.ChangeEventArgs>(this, UpdateRelease));
            __builder.AddAttribute(37, "disabled", isProcessing);
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(38, "\n            ");
            __builder.OpenElement(39, "span");
            __builder.AddAttribute(40, "class", "mb-1");
            __builder.AddContent(41, ItemDetails.IsImmediateRelease ? "Enabled" : "Disabled");
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(42, "\n\n\n");
            __builder.OpenComponent<Toaster>(43);
            // The Toaster instance is stored in the Toaster member only after render, so that
            // member is null before the first render completes.
            __builder.AddComponentReferenceCapture(44, (__value) => {
                this.Toaster = (Toaster)__value;
            }
            );
            __builder.CloseComponent();
            __builder.AddMarkupContent(45, "\n");
            __builder.OpenComponent<ErrorModal>(46);
            __builder.AddComponentReferenceCapture(47, (__value) => {
                ErrorModalRef = (ErrorModal)__value;
            }
            );
            __builder.CloseComponent();
            __builder.AddMarkupContent(48, "\n");
            // BSPopper is rendered with no parameters and no reference capture.
            __builder.OpenComponent<BSPopper>(49);
            __builder.CloseComponent();
        }
    }
}
