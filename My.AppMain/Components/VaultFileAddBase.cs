/*
 * Uploads a user-chosen file to the vault through the API in fixed-size chunks, then adds the
 * returned item to the parent's VaultItems list. TriggerFileInput runs the file-input script.
 * AddFile validates the file, reads it chunk by chunk, and posts each chunk as multipart form data
 * carrying a shared upload id, the chunk index and the chunk total. Expired or rejected tokens set
 * AppState.IsTimedOut; other failures are logged to Application Insights and shown in the error
 * modal.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;
using My.AppMain.Infrastructure;
using My.AppMain.Services;
using Microsoft.AspNetCore.Components.Authorization;
using System.Diagnostics.CodeAnalysis;
using My.AppMain.Interfaces;
using My.AppMain.Components;
using My.AppMain.Models.Okta;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using BlazorApplicationInsights.Interfaces;
using My.AppMain.Pages;
using System.Net.Http.Headers;
using My.Shared.Infrastructure;

namespace My.AppMain.Components
{
    public class VaultFileAddBase : ComponentBase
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

        [Inject]
        protected IFormFactor FormFactor { get; set; }

        [Parameter]
        public List<VaultItem> VaultItems { get; set; }

        /// <summary>
        /// OnSubmitted and OnUpdateUI are each invoked once, after the last chunk, with VaultItems
        /// updated between the two calls.
        /// </summary>
        [Parameter]
        public Action OnSubmitted { get; set; }

        [Parameter]
        public Action OnUpdateUI { get; set; }

        [Parameter]
        public ulong? ParentFolderId { get; set; }

        protected ErrorModal ErrorModalRef { get; set; }

        protected bool ShowFileProcessing { get; set; }

        protected Toaster Toaster { get; set; }
        /// <summary>
        /// 104857600 bytes is 100 * 1024 * 1024; FileIsValid checks this limit before any reading
        /// starts.
        /// </summary>
        private long maxAllowedSize = 104857600; //100MB
        protected string deviceFormFactor { get => FormFactor.GetFormFactor(); }
        private string lsid { get; set; }

        const string JAVASCRIPT_PATH = "./_content/My.AppMain/Components/VaultFileAdd.razor.js";

        protected override async Task OnInitializedAsync()
        {
            var user = ((await AuthState));
            // If the user cannot be mapped to a logged-in user, lsid stays null, and AddFile's
            // lsid.ToString() then throws; the general catch reports this as a failed upload.
            lsid = user.User.ToLoggedInUser()?.LoggedInUser?.CymeTiaId;
        }

        protected async Task TriggerFileInput()
        {
            IJSObjectReference module = await JSRuntime.InvokeAsync<IJSObjectReference>("import", JAVASCRIPT_PATH);
            await module.InvokeAsync<string>("triggerFileInput");
        }
        protected async Task AddFile(InputFileChangeEventArgs e)
		{
            var file = e.File;
            // An invalid file returns quietly here, because FileIsValid has already shown any
            // message.
            if (FileIsValid(file))
            {
                try
                {
                    long maxChunkSize = 35 * 1024 * 1024; // 35MB chunks

                    // Every form factor other than exactly "Web" uses 10MB chunks.
                    if (deviceFormFactor != "Web")
                    {
                        maxChunkSize = 10 * 1024 * 1024; // Smaller chunks for mobile
                    }

                    this.ShowFileProcessing = true;
                    // Example: a 100MB file in 35MB chunks gives ceil(2.86) = 3 chunks, or 10
                    // chunks at 10MB on mobile. A zero-byte file is sent as one empty chunk.
                    int totalChunks = Math.Max(1, (int)Math.Ceiling((double)file.Size / maxChunkSize));
                    // The stream limit is long.MaxValue, so reading does not stop on size; the
                    // 100MB cap comes from FileIsValid before this point.
                    using (Stream fileStream = file.OpenReadStream(long.MaxValue))
                    {
                        // One buffer is reused for every chunk; each chunk's request completes
                        // before the next read refills the buffer.
                        byte[] buffer = new byte[maxChunkSize];
                        int chunkIndex = 0;
                        VaultItem vaultItemResult = new VaultItem();

                        //lsid is too big to send to the API as an integer, so we need to create a unique identifier by adding the lsid and a random number in a string. This will allow us to merge the file chunks api-side.
                        var randomNumberFileId = new Random().Next(0, 1000);
                        var multipartFileId = lsid.ToString() + "_" + randomNumberFileId.ToString();

                        while (chunkIndex < totalChunks)
                        {
                            // With throwOnEndOfStream false, ReadAtLeastAsync fills the whole
                            // buffer unless the stream ends, so every chunk except the last is
                            // exactly maxChunkSize bytes. For example, a 100MB file read in 35MB
                            // chunks gives reads of 35, 35 and 30MB.
                            int bytesRead = await fileStream.ReadAtLeastAsync(buffer.AsMemory(0, (int)maxChunkSize), (int)maxChunkSize, false);
                            var content = new MultipartFormDataContent();
                            var fileContent = new ByteArrayContent(buffer, 0, bytesRead);
                            fileContent.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");

                            content.Add(fileContent, "fileChunk", file.Name);
                            // Every chunk repeats the same upload id and file metadata; only the
                            // bytes and the 0-based chunkIndex change.
                            content.Add(new StringContent(multipartFileId), "multipartFileId");
                            content.Add(new StringContent(chunkIndex.ToString()), "chunkIndex");
                            content.Add(new StringContent(totalChunks.ToString()), "totalChunks");
                            content.Add(new StringContent(file.Size.ToString()), "fileSize");
                            content.Add(new StringContent(lsid.ToString()), "loggedInUserId");
                            content.Add(new StringContent(ParentFolderId.HasValue ? ParentFolderId.Value.ToString() : String.Empty), "parentExternalId");
                            content.Add(new StringContent(ItemTypes.FILE.ToString().ToLower()), "type");

                            // Each response overwrites vaultItemResult, so only the result of the
                            // last chunk is shown and added to VaultItems.
                            vaultItemResult = await APIService.CreateVaultItem(content);

                            if (chunkIndex == totalChunks - 1) // Only update the UI and show success after the last chunk has been uploaded
                            {
                                await Toaster.ShowToast("File Added", "Your file was successfully added.", ToasterBase.ToastType.CHECK);
                                await Task.Delay(2000);// Need to introduce small delay, required for both regular success toast and above, if needed to catch the toast, for 2 seconds if needed
                                OnSubmitted?.Invoke();
                                vaultItemResult.ShowDetails = true;
                                VaultItems.Add(vaultItemResult);
                                OnUpdateUI?.Invoke();
                                this.ShowFileProcessing = false;
                                StateHasChanged();
                            }

                            chunkIndex++;
                        }
                    }
                }
                catch (AccessTokenNotAvailableException ex)
                {
                    // Both token failures are handled the same way: the timeout flag is raised for
                    // the app's timeout handling, listeners are notified, and the error is logged.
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
                catch (IOException ex)
                {
                    this.ShowFileProcessing = false;
                    // A read error whose message mentions exceeding the maximum is shown as a size
                    // error without logging; any other I/O error is logged and shown as a generic
                    // error.
                    if (ex.Message.Contains("exceeds the maximum"))
                    {
                        ErrorModalRef.Show("File size exceeds the maximum size of 100mb.");
                    }
                    else
                    {
                        await GlobalExtentions.TrackError(AppInsights, ex, "Create vault file failed");
                        ErrorModalRef.Show();
                    }
                }
                catch (Exception ex)
                {
                    this.ShowFileProcessing = false;
                    await GlobalExtentions.TrackError(AppInsights, ex, "Create vault file failed");
                    ErrorModalRef.Show();
                }
            }
            
		}
        /// <summary>
        /// Returns false for a null file, a file over maxAllowedSize, or a blocked extension, and
        /// shows a message for the last two. The extension is lower-cased, so "RUN.BAT" is blocked,
        /// while a name without an extension passes.
        /// </summary>
        private bool FileIsValid(IBrowserFile file)
        {
            var success = true;
            var skipFiles = new string[] { ".exe", ".ps1", ".com", ".bat", ".js" };
            if (file == null)
            {
                success = false;
            }
            else if(file.Size > maxAllowedSize)
            {
                ErrorModalRef.Show("File size exceeds the maximum size of 100MB.");
                success = false;
            }
            else if (skipFiles.Contains(System.IO.Path.GetExtension(file.Name).ToLower()))
            {
                ErrorModalRef.Show("File type is not allowed.");
                success = false;
            }
            return success;
        }

	}
}
