/*
 * Backs an edit view for a vault folder, handling only its name and description. Initialization
 * builds ItemDetails from VaultItem with the signed-in user's CymeTiaId. UpdateFolderDetails sends
 * that copy to the API and then writes the two fields back onto VaultItem before OnUpdateUI and a
 * toast. Expired or rejected tokens flag AppState as timed out; other errors go to the error
 * modal, and deleting is delegated to the referenced delete component.
 */
using System;
using System.Collections.Generic;
using System.Security.Claims;
using System.Threading.Tasks;
using BlazorApplicationInsights.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using My.AppMain;
using My.AppMain.Interfaces;
using My.AppMain.Models.Okta;
using My.AppMain.Services;

namespace My.AppMain.Components
{
    public class VaultFolderUpdateBase : ComponentBase
    {
        [CascadingParameter] public Task<AuthenticationState> AuthState { get; set; }
        [Inject] IAPIService APIService { get; set; }
        [Inject] IApplicationInsights AppInsights { get; set; }
        [Inject] IAppState AppState { get; set; }
        [Parameter] public List<VaultItem> VaultItems { get; set; }
        [Parameter] public VaultItem VaultItem { get; set; }
        [Parameter] public Action OnUpdateUI { get; set; }
        /// <summary>
        /// Editable copy of VaultItem; changes reach VaultItem only after a successful update.
        /// </summary>
        protected VaultItemDetails ItemDetails { get; set; }
        protected VaultItemDelete VaultItemDeleteComponent { get; set; }
        protected ErrorModal ErrorModalRef { get; set; }
        protected Toaster Toaster { get; set; }

        protected override async Task OnInitializedAsync()
        {
            var authState = await AuthState;
            string? lsid = authState.User.ToLoggedInUser()?.LoggedInUser?.CymeTiaId;
            ItemDetails = VaultItem.ToVaultItemDetails(lsid);
        }

        protected async Task UpdateFolderDetails()
        {
            try
            {
                await APIService.UpdateVaultItem(this.ItemDetails);

                // Only Name and Description are copied back; any other field in ItemDetails stays
                // off the shared VaultItem.
                this.VaultItem.Name = ItemDetails.Name;
                this.VaultItem.Description = ItemDetails.Description;
                OnUpdateUI?.Invoke();
                await this.Toaster.ShowToast("Folder updated", "Your folder has been updated", ToasterBase.ToastType.CHECK);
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
                await GlobalExtentions.TrackError(AppInsights, ex, "Update vault folder failed");
                ErrorModalRef.Show();
            }
        }

        /// <summary>
        /// Forwards to the child delete component, which holds the confirmation state and performs
        /// the API delete.
        /// </summary>
        protected void ShowDeleteConfirmation(VaultItem item)
        {
            VaultItemDeleteComponent.ShowDeleteConfirmation(item);
        }
    }
}
