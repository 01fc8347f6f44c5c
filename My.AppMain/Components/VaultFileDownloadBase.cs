/*
 * Downloads a vault item through the API and hands the response stream to a JavaScript save
 * function, under a file name derived from the item. It reads the user's CymeTiaId from the
 * cascading authentication state. It refreshes the parent UI and shows a toast before the save
 * starts. Token errors raise AppState.IsTimedOut; any other failure is logged and shown in the
 * error modal.
 */
using BlazorApplicationInsights.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.JSInterop;
using My.AppMain.Components;
using My.AppMain.Interfaces;
using My.AppMain.Models.Okta;
using My.AppMain.Pages;
using My.AppMain.Services;
using System.Net.Http;

namespace My.AppMain.Components
{
    public class VaultFileDownloadBase : ComponentBase
    {
        [CascadingParameter]
        public Task<AuthenticationState>? AuthState { get; set; }
        [Inject]
        private IJSRuntime JSRuntime { get; set; }
        [Inject]
        private IAPIService APIService { get; set; }
        [Inject]
        private IApplicationInsights AppInsights { get; set; }
        [Inject]
        IAppState AppState { get; set; }
        protected ErrorModal ErrorModalRef { get; set; }
        protected Toaster Toaster { get; set; }
        [Parameter]
        public Action OnUpdateUI { get; set; }

        private const string JAVASCRIPT_PATH = "./_content/My.AppMain/js/FileDownload.js";
        public async Task DownloadFileAsync(VaultItem item)
        {
            try
            {
                var state = await AuthState;
                var user = state.User;
                // lsid is null when the user cannot be mapped, and it is passed to the API
                // unchanged.
                var lsid = user.ToLoggedInUser()?.LoggedInUser?.CymeTiaId;
                // Call the service method to download the file based on the selected file ID
                var vaultReturn = await APIService.DownloadVaultItem(item.ExternalId.ToString(), lsid);
                var httpResponse = vaultReturn.HttpResponse;

                // Read the file content from the response and save it to a file or perform any desired operations
                using (Stream stream = await httpResponse.Content.ReadAsStreamAsync())
                {
                    // The original name's extension is appended when the stored name's extension
                    // differs, compared case-sensitively. For example, Name "Tax return" with
                    // OriginalName "scan.pdf" gives "Tax return.pdf", "a.pdf" with "b.pdf" stays
                    // "a.pdf", and "a.PDF" becomes "a.PDF.pdf".
                    var extension = Path.GetExtension(item.OriginalName);
                    var recordExtension = Path.GetExtension(item.Name);
                    var fileName = item.Name;
                    if(recordExtension != extension)
                    {
                        fileName += extension;
                    }
                    this.OnUpdateUI?.Invoke();
                    await Toaster.ShowToast("Downloading file", "The file is now downloading.", ToasterBase.ToastType.CHECK);
                    IJSObjectReference module = await JSRuntime.InvokeAsync<IJSObjectReference>("import", JAVASCRIPT_PATH);
                    // The script reads the stream through this reference, which is disposed at the
                    // end of the enclosing block after saveAsFile returns.
                    using var streamRef = new DotNetStreamReference(stream);
                    await module.InvokeVoidAsync("saveAsFile", fileName, streamRef);
                }
            }
            catch (AccessTokenNotAvailableException ex)
            {
                AppState.IsTimedOut = true;
                AppState.NotifyStateChanged();
                await GlobalExtentions.TrackError(AppInsights, ex, "Access token expired.");
            }
            catch (APIUnauthorizedException ex)
            {
                AppState.IsTimedOut = true;
                AppState.NotifyStateChanged();
                await GlobalExtentions.TrackError(AppInsights, ex, "Access token expired.");
            }
            catch(Exception ex)
            {
                await GlobalExtentions.TrackError(AppInsights, ex, "Unable to download file.");
                ErrorModalRef.Show("Unable to download file.");
            }
        }
    }
}
