/*
 * Renders no visible UI of its own, only an ErrorModal and a Toaster. Their references are
 * captured into the base fields ErrorModalRef and Toaster, and they are unset until the first
 * render completes.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace My.AppMain.Components
{
    public class VaultFileDownload : VaultFileDownloadBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<ErrorModal>(0);
            __builder.AddComponentReferenceCapture(1, (__value) => {
                ErrorModalRef = (ErrorModal)__value;
            }
            );
            __builder.CloseComponent();
            __builder.AddMarkupContent(2, "\n");
            __builder.OpenComponent<Toaster>(3);
            __builder.AddComponentReferenceCapture(4, (__value) => {
                this.Toaster = (Toaster)__value;
            }
            );
            __builder.CloseComponent();
        }
    }
}
