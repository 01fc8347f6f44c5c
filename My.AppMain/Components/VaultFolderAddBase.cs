/*
 * Backs a form that creates a new vault folder. Initialization fills ItemDetails with the
 * signed-in user's CymeTiaId and the optional parent folder id. AddFolder posts those fields as
 * multipart form data, shows a toast, waits two seconds, notifies the parent through OnSubmitted,
 * and appends the returned item to the shared VaultItems list before OnUpdateUI. Token failures
 * mark AppState as timed out; other failures are tracked and shown in the error modal.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Claims;
using System.Threading.Tasks;
using BlazorApplicationInsights.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using My.AppMain;
using My.AppMain.Interfaces;
using My.AppMain.Models.Okta;
using My.AppMain.Services;
using My.Shared.Infrastructure;
using My.Shared.Models;

namespace My.AppMain.Components
{
    public class VaultFolderAddBase : ComponentBase
    {
        [CascadingParameter] public Task<AuthenticationState> AuthState { get; set; }
        [Inject] IAPIService APIService { get; set; }
        [Inject] IApplicationInsights AppInsights { get; set; }

        [Inject] IAppState AppState { get; set; }
        [Parameter] public Action OnSubmitted { get; set; }
        [Parameter] public Action OnUpdateUI {  get; set; }
        /// <summary>
        /// Null means the folder has no parent; it is then sent as an empty parentExternalId field.
        /// </summary>
        [Parameter] public ulong? ParentFolderId { get; set; } = null;
        [Parameter] public List<VaultItem> VaultItems { get; set; }

        protected ErrorModal ErrorModalRef { get; set; }
        protected Toaster Toaster { get; set; }
        /// <summary>
        /// Initialized at construction, so the form can bind to it even while OnInitializedAsync is
        /// still awaiting the authentication state.
        /// </summary>
        protected VaultItemDetails ItemDetails { get; set; } = new VaultItemDetails();

        protected override async Task OnInitializedAsync()
        {
            var authState = await AuthState;
            string? lsid = authState.User.ToLoggedInUser()?.LoggedInUser?.CymeTiaId;
            ItemDetails.LoggedInUserId = lsid;
            ItemDetails.ParentItemId = ParentFolderId;
        }

        protected async Task AddFolder()
        {
            try
            {
                // Each part is named with the field key sent to the API; a null or empty
                // description is sent as an empty string, and type is the lowercased FOLDER enum
                // name.
                var request = new MultipartFormDataContent
                        {
                            { new StringContent(ItemDetails.LoggedInUserId.ToString()), "loggedInUserId"},
                            { new StringContent(ItemDetails.ParentItemId == null ? string.Empty : ItemDetails.ParentItemId.Value.ToString()), "parentExternalId" },
                            { new StringContent(ItemDetails.Name), "name" },
                            { new StringContent(string.IsNullOrEmpty(ItemDetails.Description) ? string.Empty : ItemDetails.Description), "description"},
                            { new StringContent(ItemTypes.FOLDER.ToString().ToLower()), "type"}
                        };
                VaultItem vaultItemResult = await APIService.CreateVaultItem(request);

                await this.Toaster.ShowToast("Folder Added", "Your folder was successfully added.", ToasterBase.ToastType.CHECK);
                // OnSubmitted, the list update and OnUpdateUI all run only after this two-second
                // pause that follows the toast.
                await Task.Delay(2000);

                this.OnSubmitted?.Invoke();

                // The new item goes into the list the parent passed in, so the parent sees it
                // after OnUpdateUI without reloading.
                VaultItems.Add(vaultItemResult);
                OnUpdateUI?.Invoke();
            }
            catch (Microsoft.AspNetCore.Components.WebAssembly.Authentication.AccessTokenNotAvailableException ex)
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
            catch (Exception ex)
            {
                await GlobalExtentions.TrackError(AppInsights, ex, "Create vault folder failed");
                ErrorModalRef.Show();
            }
        }
    }
}
