/*
 * Base for a form-signing modal. It loads the form list from the API and picks the signature URL
 * whose FormCode matches the formCode parameter. It opens or closes the modal by switching the CSS
 * display, class and backdrop fields that the markup binds to. GoToDocusign opens that URL in a
 * new browser tab on the web, or routes other devices through the open-url-mobile page with /forms
 * as the return target.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.JSInterop;
using My.AppMain.Interfaces;
using My.AppMain.Services;
using My.AppMain.Components;
using My.Shared.Models;
namespace My.AppMain.Components
{
    public class OnlineFormBase : ComponentBase
    {
        protected string DocusignUrl { get; set; } = String.Empty;
        protected bool showBackdrop;

        protected string modalDisplay = "none;";
        protected string modalClass = String.Empty;

        protected List<Form> FormsList;
        [Inject]
        private IAPIService APIService { get; set; }
        [Inject]
        protected NavigationManager NavigationManager { get; set; }

        [Inject]
        protected IFormFactor FormFactor { get; set; }
        protected string deviceFormFactor { get => FormFactor.GetFormFactor(); }

        [Inject]
        protected IJSRuntime JSRuntime { get; set; }

        protected IGlobalVariables GlobalVariables { get; set; }

        [Parameter]
        public String? formCode { get; set; }

        protected override async void OnInitialized()
        {
            FormsList = await APIService.GetForms();
            // FirstOrDefault leaves DocusignUrl null when no form matches the code.
            DocusignUrl = FormsList.Where(o => o.FormCode == formCode).Select(o => o.SignatureUrl).FirstOrDefault();
            base.OnInitialized();
        }

        public void ModalOpen()
        {
            modalDisplay = "block";
            modalClass = "show";
            showBackdrop = true;
            // The URL is looked up again because ModalClose clears it; if FormsList is still null
            // or no form matches, the current value is kept.
            DocusignUrl = FormsList?.Where(o => o.FormCode == formCode).Select(o => o.SignatureUrl).FirstOrDefault() ?? DocusignUrl;
            StateHasChanged();
        }

        public async Task GoToDocusign()
        {

            if (deviceFormFactor == "Web")
            {
                await JSRuntime.InvokeVoidAsync("open", DocusignUrl, "_blank");
                ModalClose();
            }
            else
            {
                // Only "&" is escaped, so the target URL's own query pairs are not split off as
                // extra parameters of the open-url-mobile route; for example, a?x=1&y=2 becomes
                // a?x=1%26y=2.
                string encodedTargetUrl = (DocusignUrl ?? string.Empty).Replace("&", "%26");
                NavigationManager.NavigateTo($"/open-url-mobile?targetUrl={encodedTargetUrl}&redirectUrl=/forms", false, false);

            }

        }

        public void ModalClose()
        {
            modalDisplay = "none";
            modalClass =  string.Empty;
            showBackdrop = false;
            DocusignUrl = string.Empty;
            StateHasChanged();
        }
    }
}
