/*
 * Exposes global settings to the footer markup and forwards its cobrowse action to the Cobrowse
 * component, which must be set before OpenCobrowseModal runs.
 */
using Microsoft.AspNetCore.Components;
using My.AppMain;
using My.AppMain.Components;

namespace My.Norrivan.Shared
{
    public class FooterBase : ComponentBase
    {
        [Inject]
        protected IGlobalVariables GlobalVariables { get; set; }

        protected Cobrowse Cobrowse { get; set; }

        protected void OpenCobrowseModal() => Cobrowse.OpenCobrowseModal();
    }
}
