/*
 * Shows a delete confirmation for a vault file or folder and carries out the deletion. A caller
 * first passes the item to ShowDeleteConfirmation, which stores it and opens the dialog.
 * DeleteItem then calls the API with the user's CymeTiaId and the item's external id, removes the
 * item from the shared VaultItems list, and for folders also removes every descendant found
 * through ParentItemId links. Folders refresh the parent before the toast, while files refresh two
 * seconds after it. Token errors mark AppState as timed out, and other errors close the dialog and
 * open the error modal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;
using BlazorApplicationInsights.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Options;
using My.AppMain;
using My.AppMain.Interfaces;
using My.AppMain.Models.Okta;
using My.AppMain.Services;
using My.Shared.Infrastructure;

namespace My.AppMain.Components
{
    public class VaultItemDeleteBase : ComponentBase
    {
        [CascadingParameter] public Task<AuthenticationState> AuthState { get; set; }
        [Inject] IAPIService APIService { get; set; }
        [Inject] IApplicationInsights AppInsights { get; set; }

        [Inject] IAppState AppState { get; set; }
        [Parameter] public List<VaultItem> VaultItems { get; set; }
        [Parameter] public Action OnUpdateUI { get; set; }
        /// <summary>
        /// Filled once in OnInitializedAsync and reused as the user id for every delete call.
        /// </summary>
        private string? lsid { get; set; }
        protected VaultItem Item { get; set; }
        protected bool ShowConfirmation { get; set; }
        protected ErrorModal ErrorModalRef { get; set; }
        protected Toaster Toaster { get; set; }
        protected VaultItemDelete VaultItemDeleteComponent { get; set; }

        protected override async Task OnInitializedAsync()
        {
            var authState = await AuthState;
            lsid = authState.User.ToLoggedInUser()?.LoggedInUser?.CymeTiaId;
        }

        public void ShowDeleteConfirmation(VaultItem itemToDelete)
        {
            // DeleteItem reads this Item, so ShowDeleteConfirmation has to run first.
            Item = itemToDelete;
            ShowConfirmation = true;
            // The method is called from other components rather than from this component's own
            // event handlers, so this explicit call is what makes the dialog render.
            StateHasChanged();
        }

        protected async void DeleteItem()
        {
            try
            {
                await APIService.DeleteVaultItem(lsid, Item.ExternalId.ToString());
                // The local list changes only after the API call returns, so a failed delete
                // leaves it as it was.
                removeItem(Item);
                if (Item.ItemTypeId == ItemTypes.FOLDER)
                {
                    OnUpdateUI?.Invoke();
                    ShowConfirmation = false;
                    await this.Toaster.ShowToast("Folder deleted", "Folder has been successfully deleted.", ToasterBase.ToastType.XMARK);
                }
                else
                {
                    ShowConfirmation = false;
                    await this.Toaster.ShowToast("File deleted", "File has been successfully deleted.", ToasterBase.ToastType.XMARK);
                    await Task.Delay(2000);
                    OnUpdateUI?.Invoke();
                }
                StateHasChanged();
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
                // Only the general failure path closes the dialog here; after a token error
                // ShowConfirmation keeps its value.
                ShowConfirmation = false;
                StateHasChanged();
                await GlobalExtentions.TrackError(AppInsights, ex, "Delete vault file failed");
                ErrorModalRef.Show();
            }
        }

        protected void Cancel()
        {
            ShowConfirmation = false;
            StateHasChanged();
        }

        /// <summary>
        /// Removes depth-first: for a folder it collects the items whose ParentItemId equals the
        /// folder's Id, removes each one, recursing into subfolders, and then removes the folder
        /// itself. For example, folder 5 holding file 8 and folder 9, which holds file 12, removes
        /// 8, then 12 and 9, then 5.
        /// </summary>
        private void removeItem(VaultItem vaultItem)
        {
            if (vaultItem != null)
            {
                if(vaultItem.ItemTypeId == ItemTypes.FOLDER)
                {
                    // ToList snapshots the children before the recursive calls change VaultItems,
                    // so the loop never enumerates a list that is being modified.
                    var childItems = VaultItems.Where(x => x.ParentItemId == vaultItem.Id).ToList();

                    foreach (var vi in childItems)
                    {
                        removeItem(vi);
                    }

                    VaultItems.Remove(vaultItem);
                }
                else
                {
                    VaultItems.Remove(vaultItem);
                }    
            }
        }
    }
}
