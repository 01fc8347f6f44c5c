/*
 * Renders the vault upload panel. A visible button calls TriggerFileInput, while the actual file
 * picker is an InputFile hidden with d-none, and its change event goes to AddFile. While
 * ShowFileProcessing is true, a blocking "Processing file" dialog and backdrop are drawn. An
 * ErrorModal and a Toaster are always rendered, and their references are stored in the base fields
 * ErrorModalRef and Toaster.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;

namespace My.AppMain.Components
{
    public class VaultFileAdd : VaultFileAddBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.AddMarkupContent(0, "<div class=\"text-primary-dark mb-3\">Files you upload will be added to your vault. You can edit the file names, tags, and recipients before saving.</div>\n");
            __builder.OpenElement(1, "div");
            __builder.AddAttribute(2, "class", "border-2 border-primary d-flex justify-content-center mb-3");
            __builder.AddAttribute(3, "style", "border-style:dashed; background-color:#fff");
            __builder.OpenElement(4, "button");
            __builder.AddAttribute(5, "class", "btn btn-primary fw-bold m-5");
            __builder.AddAttribute(6, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, TriggerFileInput));
            __builder.AddMarkupContent(7, "<i class=\"fa-solid fa-cloud-arrow-up me-2\"></i>Choose a file");
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(8, "\n");
            __builder.AddMarkupContent(9, "<div class=\"text-primary-dark mb-3\">Once you upload a few files, you’ll be able to see them here. Larger files may take longer, so please don’t close this window until your uploads are complete.  The maximum file size allowed is 100MB.</div>");
            // The dialog is shown purely by this condition. The inline display:block and the show
            // classes make it visible without Bootstrap's modal script. It has no close control,
            // so it stays until ShowFileProcessing turns false and the component re-renders.
            if (ShowFileProcessing)
            {
                __builder.OpenElement(10, "div");
                __builder.AddAttribute(11, "class", "modal fade show");
                __builder.AddAttribute(12, "tabindex", "-1");
                __builder.AddAttribute(13, "role", "dialog");
                __builder.AddAttribute(14, "style", "display:block");
                __builder.AddAttribute(15, "aria-modal", "true");
                __builder.OpenElement(16, "div");
                __builder.AddAttribute(17, "class", "modal-dialog modal-dialog-centered");
                // Stopping click propagation on the dialog keeps clicks inside it from reaching
                // the outer modal div.
                __builder.AddEventStopPropagationAttribute(18, "onclick", true);
                __builder.AddAttribute(19, "role", "document");
                __builder.AddMarkupContent(20, "<div class=\"modal-content\"><div class=\"modal-header\"><div class=\"modal-title\">\n                        Processing file...\n                    </div></div>\n                <div class=\"modal-body\"><div class=\"d-flex\"><div class=\"spinner\"><div class=\"spinner-border text-primary\" style=\"width: 2rem; height: 2rem;\"></div></div>\n                        <div class=\"flex-grow-1 ms-4\">Uploading your file to the vault.</div></div></div></div>");
                __builder.CloseElement();
                __builder.CloseElement();
                // The backdrop is a sibling of the modal rather than a child, and it is added only
                // in the same branch, so the two always appear and disappear together.
                __builder.AddMarkupContent(21, "\n    <div class=\"modal-backdrop fade show\"></div>");
            }
            __builder.OpenComponent<ErrorModal>(22);
            // The reference capture assigns ErrorModalRef only when this component actually
            // renders. Before the first render completes, the field is still unset. Because
            // ErrorModal sits outside the ShowFileProcessing branch, the same instance survives
            // when the dialog is toggled.
            __builder.AddComponentReferenceCapture(23, (__value) => {
                ErrorModalRef = (ErrorModal)__value;
            }
            );
            __builder.CloseComponent();
            __builder.AddMarkupContent(24, "\n");
            __builder.OpenComponent<InputFile>(25);
            // id and class are not declared parameters of InputFile. They pass through as extra
            // attributes onto the rendered input element, which is how the hiddenInputFile id
            // reaches the page.
            __builder.AddComponentParameter(26, "id", "hiddenInputFile");
            __builder.AddComponentParameter(27, "class", "d-none");
            // A file choice raises InputFileChangeEventArgs on this hidden input, and those are
            // handed to AddFile.
            __builder.AddComponentParameter(28, "OnChange", EventCallback.Factory.Create<InputFileChangeEventArgs>(this, AddFile));
            __builder.CloseComponent();
            __builder.AddMarkupContent(29, "\n");
            __builder.OpenComponent<Toaster>(30);
            __builder.AddComponentReferenceCapture(31, (__value) => {
                this.Toaster = (Toaster)__value;
            }
            );
            __builder.CloseComponent();
        }
    }
}
