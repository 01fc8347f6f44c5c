/*
 * Base for a page frame component. Parent pages pass header pieces as render fragments and drive a
 * waiting indicator plus error and success banners through the public methods, which set the flags
 * and texts the markup reads.
 */
using My.AppMain.Components;
using My.AppMain.Interfaces;
using My.AppMain.Services;
using Microsoft.AspNetCore.Components;
namespace My.AppMain.Components
{
    public class PageGnomeBase : ComponentBase
    {
        [Inject]
        protected IGlobalVariables GlobalVariables { get; set; }

        [Parameter]
        public RenderFragment Title { get; set; }

        [Parameter]
        public RenderFragment Description { get; set; }

        [Parameter]
        public RenderFragment WizardPrefix { get; set; }

        [Parameter]
        public RenderFragment WizardSuffix { get; set; }

        [Parameter]
        public string? PageTitle { get; set; }

        [Parameter]
        public RenderFragment SubMenu { get; set; }

        [Parameter]
        public RenderFragment? CustomHeader { get; set; }

        /// <summary>
        /// Not a Parameter: callers set it directly on the component reference, and numbering
        /// starts at 1.
        /// </summary>
        public int WizardCurrentStep { get; set; } = 1;
        protected bool PageWaiting { get; set; }

        protected bool DisplayError { get; set; }

        protected string ErrorTitle { get; set; }

        protected  MarkupString ErrorDescription { get; set; }

        protected bool DisplaySuccess { get; set; }

        protected string SuccessTitle { get; set; }

        protected  MarkupString SuccessDescription { get; set; }

        /// <summary>
        /// The larger margin applies only when nothing follows the title: mb-4 when both
        /// Description and WizardPrefix are null, otherwise mb-3.
        /// </summary>
        protected string TitleMarginBottom
        {
            get
            {
                if (Description == null && WizardPrefix == null) return "mb-4";
                return "mb-3";
            }
        }
  
        /// <summary>
        /// StartWaiting and StopWaiting call StateHasChanged themselves; the error and success
        /// methods below only set fields and show up on the next render.
        /// </summary>
        public void StartWaiting()
        {
            PageWaiting = true;
            StateHasChanged();
        }
        public void StopWaiting()
        {
            PageWaiting = false;
            StateHasChanged();
        }

        public void HideError()
        {
            DisplayError = false;
        }

        public void ShowError()
        {
            // This overload shows a generic message with an empty description.
            this.ErrorTitle = "Sorry, there was a system error. Please try again later.";
            this.ErrorDescription = new MarkupString();
            DisplayError = true;
        }

        public void ShowError(string message, string description) {            
            this.ErrorTitle = message;
            // Wrapping the text in MarkupString makes Blazor render the description as raw HTML
            // rather than encoded text.
            this.ErrorDescription = new MarkupString(description);
            DisplayError = true;
        }
        public void ShowSuccess(string message, string description)
        {
            this.SuccessTitle = message;
            this.SuccessDescription = new MarkupString(description);
            DisplaySuccess = true;
        }
        public void HideSuccess()
        {
            DisplaySuccess = false;
        }
    }

}
