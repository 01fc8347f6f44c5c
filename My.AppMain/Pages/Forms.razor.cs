/*
 * Shows the list of forms and a modal that leads to a signing link. After the first render it
 * fetches the list from the API behind the waiting indicator and builds a tel: link for customer
 * service. ModalOpen stores the chosen form's URL and code and moves focus into the modal.
 * GoToDocusign opens that URL in a new tab on the Web form factor, or routes other form factors
 * through /open-url-mobile. ModalClose clears the state and returns focus to the form's download
 * element.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.JSInterop;
using Microsoft.AspNetCore.Components.Web;
using My.AppMain.Components;
using My.AppMain.Interfaces;
using My.AppMain.Models.Okta;
using My.AppMain.Services;
using My.Shared.Infrastructure.SharedVariables;
using My.Shared.Models;
using My.Shared.Infrastructure;
using BlazorApplicationInsights;
using BlazorApplicationInsights.Interfaces;

namespace My.AppMain.Pages
{
	public class FormsBase : ComponentBase
    {
        protected string DocusignUrl { get; set; } = string.Empty;
        /// <summary>
        /// These three modal fields are always set together by ModalOpen and ModalClose.
        /// </summary>
        protected bool showBackdrop = false;
        protected string modalDisplay = "none;";
        protected string modalClass = string.Empty;
        protected List<Form> FormsList;
        protected MarkupString csPhone;

        [Inject]
        protected IGlobalVariables GlobalVariables { get; set; }

        [Inject]
        protected IAPIService APIService { get; set; }

        [Inject]
        protected IJSRuntime JSRuntime { get; set; }

        [Inject]
        private IApplicationInsights AppInsights { get; set; }

        [Inject]
        private NavigationManager NavigationManager { get; set; }
		
		[Inject]
		protected IFormFactor FormFactor { get; set; }

        /// <summary>
        /// Read from FormFactor on each access. Only the value "Web" takes the new-tab path in
        /// GoToDocusign.
        /// </summary>
        protected string deviceFormFactor
        {
            get { return FormFactor.GetFormFactor(); }
        }
		
		protected string SelectedFromCode
        { get; set; }

        protected PageGnome Gnome { get; set; }

        private const string JAVASCRIPT_PATH = "./_content/My.AppMain/Pages/Forms.razor.js";

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                // Runs only on the first render, so the list loads once per component instance.
                csPhone = formatPhone(GlobalVariables.ContactInfo.CustomerServicePhone);
				Gnome.StartWaiting();
				await GetForms();
				Gnome.StopWaiting();
				
            }
        }

		protected async Task GetForms()
        {
			Gnome.HideError();
			
            try
            {
                FormsList = await APIService.GetForms();
            }
            catch (Exception e)
            {
                // The failure is logged to Application Insights with this label before the error
                // shows, and FormsList keeps its prior value.
                await GlobalExtentions.TrackError(AppInsights, e, "Forms GetForms Failed");
				Gnome.ShowError();
            }
            // Needed because GetForms runs from OnAfterRenderAsync, which does not trigger another
            // render by itself.
            StateHasChanged();
        }

		public async Task GoToDocusign()
        {
             if (deviceFormFactor == "Web")
             {
                 // Calls the browser's window.open with target "_blank", then closes the modal.
                 await JSRuntime.InvokeVoidAsync("open", DocusignUrl, "_blank");
                 ModalClose();
             }
             else 
             {
                 // Only "&" is encoded, so the whole link stays one targetUrl value. For example,
                 // "a?x=1&y=2" becomes "a?x=1%26y=2".
                 string encodedDocusignUrl = DocusignUrl.Replace("&", "%26");
                 NavigationManager.NavigateTo($"/open-url-mobile?targetUrl={encodedDocusignUrl}&redirectUrl=/forms");
             }
        }

        public async void ModalOpen(string url, string formCode)
        {
            modalDisplay = "block";
            modalClass = "show";
            showBackdrop = true;
            DocusignUrl = url;
            // Kept so ModalClose can return focus to this form's download element.
            SelectedFromCode = formCode;
            StateHasChanged();
            await (await JSRuntime.InvokeAsync<IJSObjectReference>("import", JAVASCRIPT_PATH)).InvokeAsync<string>("focusOn", "docusign-button");
        }

        public async void ModalClose()
        {
            modalDisplay = "none";
            modalClass = string.Empty;
            showBackdrop = false;
            DocusignUrl = string.Empty;
            StateHasChanged();
            // Focus moves to "download-" plus the code, for example "download-W9", so
            // SelectedFromCode must be cleared only after this call.
            await (await JSRuntime.InvokeAsync<IJSObjectReference>("import", JAVASCRIPT_PATH)).InvokeAsync<string>("focusOn", "download-" + SelectedFromCode);
			SelectedFromCode = string.Empty;
        }

        protected MarkupString formatPhone(string telephone)
        {
            // Builds an anchor whose tel: href and visible text are both the given number.
            string link = "<a href=\"tel:" + telephone + "\">" + telephone + "</a>";
            return new MarkupString(link);
        }

		public async void ScrollToSection(string scrollToId, string focusOnId)
		{
			// The module is imported once here and used for both calls: it scrolls first, then
			// sets focus.
			var module = await JSRuntime.InvokeAsync<IJSObjectReference>("import", JAVASCRIPT_PATH);
			await module.InvokeAsync<string>("scrollToSection", scrollToId);
			await module.InvokeAsync<string>("focusOn", focusOnId);
		}
	}
}
