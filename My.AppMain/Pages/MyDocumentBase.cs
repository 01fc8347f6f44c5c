/*
 * Loads the signed-in client's document list when the page starts and lets the user download one
 * document at a time. Initialization reads the cascading authentication state and turns the
 * principal into the logged-in and policy-holder views. A customer-service user without an
 * impersonated client that has a client id is sent to the find-customer page; everyone else gets
 * documents fetched for the policy holder's client id. Token and authorization failures set the
 * shared app state's timed-out flag and notify subscribers, while other failures are logged and
 * show the page error. Downloads stream the file to a JavaScript save helper on the "Web" form
 * factor and navigate to a mobile download page otherwise, and ToggleVisibility swaps the tab
 * styles.
 */
using BlazorApplicationInsights.Interfaces;
using global::My.Shared.Infrastructure;
using global::My.Shared.Extensions;
using global::My.AppMain.Components;
using global::My.AppMain.Infrastructure;
using global::My.AppMain.Interfaces;
using global::My.AppMain.Models.Okta;
using global::My.AppMain.Services;
using global::My.Shared.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.JSInterop;
using System.IO;

namespace My.AppMain.Pages
{
    public class MyDocumentBase : ComponentBase
    {
        /// <summary>
        /// Module imported through JS interop on each web download; it must export a saveAsFile
        /// function that takes a file name and a stream reference.
        /// </summary>
        private const string JAVASCRIPT_PATH = "./_content/My.AppMain/js/FileDownload.js";

        [CascadingParameter]
        public Task<AuthenticationState>? AuthState { get; set; }

        [Inject]
        protected IGlobalVariables GlobalVariables { get; set; } = default!;

        [Inject]
        private IAPIService APIService { get; set; } = default!;

        [Inject]
        private IJSRuntime JSRuntime { get; set; } = default!;
        [Inject]
        private IAppState AppState { get; set; } = default!;
        [Inject]
        private IApplicationInsights AppInsights { get; set; } = default!;

        /// <summary>
        /// Assigned outside this class; the catch blocks and GetPDFData dereference it with a
        /// null-forgiving operator, so it must be set before they run.
        /// </summary>
        protected PageGnome? Gnome { get; set; }
        protected IAppUser PolicyHolder { get; set; } = new AppUser();
        protected ErrorModal? ErrorModalRef { get; set; }

        [Inject]
        protected IJSRuntime JS { get; set; } = default!;
        [Inject]
        protected IFormFactor FormFactor { get; set; } = default!;
        /// <summary>
        /// Read on each access from the injected form factor service; GetPDFData compares it with
        /// "Web" to choose the download path.
        /// </summary>
        protected string deviceFormFactor
        {
            get
            {
                return FormFactor.GetFormFactor();
            }
        }
        [Inject]
        protected NavigationManager NavigationManager { get; set; } = default!;
        /// <summary>
        /// The documents tab is shown first: tax forms start hidden and the documents button starts
        /// with the highlighted classes, and ToggleVisibility keeps these four values in step.
        /// </summary>
        protected string TaxFormsStyle { get; set; } = "display:none;";
        protected string DocumentsStyle { get; set; } = "display:block;";
        public List<UserDocuments> Documents = new List<UserDocuments>();
        protected string SelectedTab { get; set; } = "documents";
        protected string taxstyle { get; set; } = "";
        protected string docstyle { get; set; } = "btn btn-outline-primary py-2 px-4 me-2 fw-bold fs-5 bg-primary text-white";

        /// <summary>
        /// Cleared when the fetch succeeds or fails with a general error; the two timed-out
        /// branches leave it true.
        /// </summary>
        public bool isLoading = true;
        protected override async Task OnInitializedAsync()
        {
            isLoading= true;

            // AuthState is awaited without a null check, so the page needs an authentication state
            // cascade above it.
            var state = await AuthState!;

            var oktaUser = state.User.ToLoggedInUser();
            PolicyHolder = state.User.ToPolicyHolder();

            //Check for the Customer Service Specialist role in the JWT.
            if (oktaUser != null && oktaUser.LoggedInUser != null && oktaUser.LoggedInUser.Exists && oktaUser.LoggedInUser.InRoleCustomerService)
            {
                //This user exists in applicationUser as a Customer Service Specialist.
                if (!oktaUser.ImpersonatedUser.Exists || !oktaUser.ImpersonatedUser.HasNORRIVANClientId)
                {
                    //Redirect to Find Client page
                    NavigationManager.NavigateTo("/find-customer", false);
                }
                else
                {
                    // This branch is a customer-service user whose impersonated client exists and
                    // has a client id; documents load for PolicyHolder, which comes from the same
                    // principal.
                    try
                    {
                        Documents = await APIService.GetDocuments(PolicyHolder.NORRIVANClientId);
                        isLoading = false;
                        StateHasChanged();
                    }
                    catch (AccessTokenNotAvailableException ex)
                    {
                        // A missing or expired token sets the shared timed-out flag and notifies
                        // app state subscribers before the error is logged.
                        AppState.IsTimedOut = true;
                        AppState.NotifyStateChanged();
                        await AppInsights.TrackError(ex, "Access token expired.");
                    }
                    catch (APIUnauthorizedException ex)
                    {
                        AppState.IsTimedOut = true;
                        AppState.NotifyStateChanged();
                        await AppInsights.TrackError(ex, "Access token expired.");
                    }
                    catch (Exception ex)
                    {
                        await AppInsights.TrackError(ex, "error while retrieving my documents ");
                        Gnome!.ShowError();
                        isLoading = false;
                    }
                }
            }
            else
            {
                // Any user who is not an existing customer-service specialist, including a null
                // logged-in user, loads documents for the policy holder directly.
                try
                {
                    Documents = await APIService.GetDocuments(PolicyHolder.NORRIVANClientId);
                    isLoading=false;
                    StateHasChanged();
                }
                catch (AccessTokenNotAvailableException ex)
                {
                    AppState.IsTimedOut = true;
                    AppState.NotifyStateChanged();
                    await AppInsights.TrackError(ex, "Access token expired.");

                }
                catch (APIUnauthorizedException ex)
                {
                    AppState.IsTimedOut = true;
                    AppState.NotifyStateChanged();
                    await AppInsights.TrackError(ex, "Access token expired.");
                }
                catch (Exception ex)
                {
                    await AppInsights.TrackError(ex, "error while retrieving my documents ");
                    Gnome!.ShowError();
                    isLoading = false;
                }
            }
        }

        public async Task GetPDFData(UserDocuments documents)
        {
            // Exact string comparison; any other form factor value takes the mobile navigation
            // branch.
            if (deviceFormFactor == "Web")
            {
                try { 
                // The wait indicator starts inside the try, so the finally block stops it after
                // success and after every caught failure.
                Gnome!.StartWaiting();
                var doc = await APIService.ViewImage(documents.imageURL);
                Stream documentStream = await doc.HttpResponse.Content.ReadAsStreamAsync();
                // Path.GetExtension returns ".pdf" here and an empty string on the next line, so
                // the comparison always differs and ".pdf" is always appended; a description
                // "Statement" is saved as "Statement.pdf".
                string correctFileExtension = Path.GetExtension(".pdf");
                string fileExtension = Path.GetExtension("");

                    string fileName = documents.Description;
                    if (fileExtension != correctFileExtension)
                    {
                        fileName = fileName + correctFileExtension;
                    }

                    // The module is imported again on each call; the stream reference is disposed
                    // when the try block ends, after saveAsFile has been awaited.
                    var module = await JSRuntime.InvokeAsync<IJSObjectReference>("import", JAVASCRIPT_PATH);
                using var streamRef = new DotNetStreamReference(documentStream);
                await module.InvokeVoidAsync("saveAsFile", fileName, streamRef);

                }
                catch (AccessTokenNotAvailableException ex)
                {
                 AppState.IsTimedOut = true;
                    AppState.NotifyStateChanged();
                    await AppInsights.TrackError(ex, "Access token expired.");
                 
                }
                catch (APIUnauthorizedException ex)
                {
                AppState.IsTimedOut = true;
                    AppState.NotifyStateChanged();
                    await AppInsights.TrackError(ex, "Access token expired.");
                }
                catch (Exception ex)
                {
                    await AppInsights.TrackError(ex, "Unable to download file.");
                    // General failures use the error modal rather than the page error, so
                    // ErrorModalRef must be set by this point.
                    ErrorModalRef!.Show("Unable to download file.");
                }finally{
                    Gnome!.StopWaiting();
                }

            }
            else
            {
                // The image URL sits inside another query string, so its "&" becomes "%26" to keep
                // its own parameters from splitting off; the description is escaped as a whole.
                var imageURL = documents.imageURL.Replace("&", "%26");
                // Navigation is not forced to reload, so the app's router handles the mobile
                // download page.
                NavigationManager.NavigateTo($"/download-documents-mobile?imageUrl={imageURL}&fileName={Uri.EscapeDataString(documents.Description ?? string.Empty)}", false);
               
            }

        }

        /// <summary>
        /// Only "taxForms" and "documents" change anything; any other name leaves the current tab
        /// unchanged.
        /// </summary>
        protected void ToggleVisibility(string tabName)
        {
            if (tabName == "taxForms")
            {
                TaxFormsStyle = "display:block;";
                DocumentsStyle = "display:none;";
                docstyle = "btn btn-outline-primary py-2 px-4 me-2 fw-bold fs-5";
                taxstyle = "btn btn-outline-primary py-2 px-4 me-2 fw-bold fs-5 bg-primary text-white";
            }
            else if (tabName == "documents")
            {
                TaxFormsStyle = "display:none;";
                DocumentsStyle = "display:block;";
                docstyle = "btn btn-outline-primary py-2 px-4 me-2 fw-bold fs-5 bg-primary text-white";
                taxstyle = "btn btn-outline-primary py-2 px-4 me-2 fw-bold fs-5";
            }
        }



    }
}
