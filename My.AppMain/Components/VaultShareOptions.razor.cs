/*
 * Backs the toggles for a vault item's collaboration and urgent-sharing options. On initialization
 * it builds an editable VaultItemDetails from the VaultItem parameter and the user's CymeTiaId.
 * Each toggle writes its new value into those details and calls UpdateSharingOptions. That method
 * sends the details to the API and, only on success, copies both flags back onto VaultItem and
 * shows a toast. isProcessing is true while the call runs, and the component rerenders at the end
 * whatever the outcome.
 */
using BlazorApplicationInsights.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using My.AppMain.Interfaces;
using My.AppMain.Models.Okta;
using My.AppMain.Services;

namespace My.AppMain.Components;

public class VaultShareOptionsBase : ComponentBase
{
    #region Cascading Params and Injections
        [CascadingParameter]
        public Task<AuthenticationState>? AuthState { get; set; }

        [Inject]
        private IAPIService APIService { get; set; } = null!;
        
        [Inject]
        private IApplicationInsights AppInsights { get; set; } = null!;
        
        [Inject]
        private IAppState AppState { get; set; } = null!;
    #endregion

    #region Parameters
        [Parameter]
        public Action? OnUpdateUI { get; set; }

        [Parameter]
        public VaultItem VaultItem { get; set; } = null!;
    #endregion

    #region Public Fields
        protected VaultItemDetails ItemDetails { get; set; } = null!;
        protected ErrorModal ErrorModalRef { get; set; } = null!;
        protected Toaster Toaster { get; set; } = null!;
        protected bool isProcessing { get; set; }
    #endregion

    protected override async Task OnInitializedAsync()
    {
        var user = (await AuthState!).User.ToLoggedInUser();
        var lsid = user?.LoggedInUser?.CymeTiaId;
        
        // The details are built once per component instance, so a VaultItem parameter that later
        // changes is not reflected in ItemDetails.
        ItemDetails = this.VaultItem.ToVaultItemDetails(lsid!);
    }

    protected async void UpdateCollaboration(ChangeEventArgs e)
    {
        // Convert.ToBoolean accepts a bool or a "true"/"false" string from the change event, and
        // gives false for a null value.
        var isCollab = Convert.ToBoolean(e.Value);
        // The value is set before the API call. If the call fails, ItemDetails keeps the new value
        // while VaultItem keeps the old one.
        ItemDetails.IsCollaborationEnabled = isCollab;
        await UpdateSharingOptions("Collaboration " + (isCollab ? "enabled" : "disabled") + " for this file", isCollab ? ToasterBase.ToastType.CHECK : ToasterBase.ToastType.XMARK);
    }

    protected async void UpdateRelease(ChangeEventArgs e)
    {   
        var isRelease = Convert.ToBoolean(e.Value);
        ItemDetails.IsImmediateRelease = isRelease;
        await UpdateSharingOptions( "Urgent sharing " + (isRelease ? "enabled" : "disabled") + " for this file", isRelease ? ToasterBase.ToastType.CHECK : ToasterBase.ToastType.XMARK);
    }

    protected async Task UpdateSharingOptions(string toastMessage, ToasterBase.ToastType toastType)
    {
        isProcessing = true;
        try
        {
            await APIService.UpdateVaultItem(ItemDetails);

             // Both flags are copied even though only one toggle changed, which keeps VaultItem
             // matching everything that was just saved.
             this.VaultItem.IsCollaborationEnabled = ItemDetails.IsCollaborationEnabled;
             this.VaultItem.IsImmediateRelease = ItemDetails.IsImmediateRelease;
             
             await this.Toaster.ShowToast("Updated", toastMessage, toastType);
        }
        catch (AccessTokenNotAvailableException ee)
        {
            // API call check timed-out token handling
            AppState.IsTimedOut = true;
            AppState.NotifyStateChanged();
            await AppInsights.TrackError(ee, "Access token expired.");
        }
        catch (APIUnauthorizedException eee)
        {
            AppState.IsTimedOut = true;
            AppState.NotifyStateChanged();
            await AppInsights.TrackError(eee, "Access token expired.");
        }
        catch (Exception ex)
        {
            await AppInsights.TrackError(ex, "Update vault sharing options failed");
            ErrorModalRef.Show();
        }
        finally
        {
            // The finally block clears the busy flag and rerenders after success, token failure
            // and general failure alike.
            isProcessing = false;
            StateHasChanged();
        }
       
    }
}
