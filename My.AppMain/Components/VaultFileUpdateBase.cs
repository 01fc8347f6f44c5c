/*
 * Backs an edit view for one vault file. On initialization it awaits the cascaded authentication
 * state, reads the signed-in user's CymeTiaId and builds an editable ItemDetails copy from the
 * VaultItem parameter. UpdateFileDetails sends that copy to the API and copies the edited fields
 * back onto VaultItem only after the call returns, then asks the parent to refresh and shows a
 * toast. Token failures flag AppState as timed out instead of opening the error modal. Delete and
 * download are handed to child components, and download picks its route by device form factor.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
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

namespace My.AppMain.Components
{
    public class VaultFileUpdateBase : ComponentBase
    {
        [CascadingParameter] public Task<AuthenticationState> AuthState { get; set; }
        [Inject] IAPIService APIService { get; set; }
        [Inject] IApplicationInsights AppInsights { get; set; }
        [Inject] NavigationManager NavigationManager { get; set; }
        [Inject] protected IFormFactor FormFactor { get; set; }
        [Inject] IAppState AppState { get; set; }
        [Parameter] public VaultItem VaultItem { get; set; }
        [Parameter] public Action OnUpdateUI { get; set; }
        [Parameter] public List<VaultItem> VaultItems { get; set; }
        /// <summary>
        /// Working copy bound to the form; edits stay here and do not reach VaultItem until the API
        /// update succeeds.
        /// </summary>
        protected VaultItemDetails ItemDetails { get; set; }
        protected VaultItemDelete VaultItemDeleteComponent { get; set; }
        protected VaultFileDownload VaultFileDownloadComponent { get; set; }
        protected ErrorModal ErrorModalRef { get; set; }
        protected Toaster Toaster { get; set; }
        
        /// <summary>
        /// Read through FormFactor on each access, so DownloadFile sees the form factor at call
        /// time rather than a cached value.
        /// </summary>
        protected string deviceFormFactor
        {
            get { return FormFactor.GetFormFactor(); }
        }

        protected override async Task OnInitializedAsync()
        {
            var authState = await AuthState;
            // Null when the user has no mapped logged-in user; the null is passed on to
            // ToVaultItemDetails unchanged.
            string? lsid = authState.User.ToLoggedInUser()?.LoggedInUser?.CymeTiaId;
            ItemDetails = VaultItem.ToVaultItemDetails(lsid);
        }

        protected async Task UpdateFileDetails()
        {
            try
            {
                await APIService.UpdateVaultItem(this.ItemDetails);

                // Copying back only after the awaited update means a failed call leaves the shared
                // VaultItem as it was, so list views keep the saved values.
                this.VaultItem.Name = ItemDetails.Name;
                this.VaultItem.Category = ItemDetails.Category;
                this.VaultItem.Description = ItemDetails.Description;
                this.VaultItem.Location = ItemDetails.Location;
                this.VaultItem.Instruction = ItemDetails.Instruction;

                OnUpdateUI?.Invoke();
                await this.Toaster.ShowToast("File updated", "Your file has been updated", ToasterBase.ToastType.CHECK);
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
                await GlobalExtentions.TrackError(AppInsights, ex, "Update vault file failed");
                ErrorModalRef.Show();
            }
        }

        protected string ConvertToTitle(string value)
        {
            // Lowercasing first matters because ToTitleCase leaves all-uppercase words as they
            // are; for example "TAX_RETURN" becomes "tax return" and then "Tax Return" in the
            // current culture.
            return CultureInfo.CurrentCulture.TextInfo.ToTitleCase(value.ToLower().Replace("_", " "));
        }
        protected void ShowDeleteConfirmation(VaultItem item)
        {
            VaultItemDeleteComponent.ShowDeleteConfirmation(item);
        }
        protected async Task DownloadFile(VaultItem item)
        {
            // Only the exact string "Web" uses the in-page download component; any other form
            // factor navigates to the mobile download route.
            if (deviceFormFactor == "Web")
            {
                await VaultFileDownloadComponent.DownloadFileAsync(item);
            }
            else
            {
                // The file names are escaped, so names containing & or = keep the query string intact.
                NavigationManager.NavigateTo($"/download-vault-mobile?itemExtId={item.ExternalId}&originalName={Uri.EscapeDataString(item.OriginalName ?? string.Empty)}&fileName={Uri.EscapeDataString(item.Name ?? string.Empty)}", forceLoad: false, replace: false);
            }
        }
    }
}
