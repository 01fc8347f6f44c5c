/*
 * Lets the user share a vault item with recipients they already have. LoadRecipients fetches every
 * known recipient for the signed-in user into AllRecipients, and AvailableRecipients filters out
 * anyone whose email already appears in the item's shares. AddUserToItem sends a share request
 * with the user's CymeTiaId and NORRIVANClientId, then appends the share the API returns to
 * VaultItem.ItemShares, which drops that person from the available list on the next read. The
 * loading and adding flags are cleared in finally blocks followed by a re-render. Token failures
 * mark AppState as timed out; other failures open the error modal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;
using BlazorApplicationInsights.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using My.AppMain;
using My.AppMain.Interfaces;
using My.AppMain.Models.Okta;
using My.AppMain.Services;
using My.Shared.Models;

namespace My.AppMain.Components
{
    public class VaultShareAddExistingBase : ComponentBase
    {
        [CascadingParameter] public Task<AuthenticationState> AuthState { get; set; }
        [Inject] IAPIService APIService { get; set; }
        [Inject] IApplicationInsights AppInsights { get; set; }
        [Inject] IAppState AppState { get; set; }
        [Parameter] public Action OnUpdateUI { get; set; }
        [Parameter] public VaultItem VaultItem { get; set; }
        protected ErrorModal ErrorModalRef { get; set; }
        protected Toaster Toaster { get; set; }

        private string? lsid { get; set; }
        private string? NORRIVANClientId { get; set; }

        /// <summary>
        /// Not a copy: this is VaultItem.ItemShares itself, so adding to it changes the item the
        /// parent holds.
        /// </summary>
        protected List<VaultItemShare> SelectedRecipients
        {
            get { return VaultItem.ItemShares; }
        }

        /// <summary>
        /// Empty until LoadRecipients succeeds; a failed load keeps whatever list was there before.
        /// </summary>
        protected List<VaultItemShare> AllRecipients { get; set; } = new();
        /// <summary>
        /// Recomputed on every read by exact, case-sensitive Email comparison. For example, if
        /// AllRecipients holds a, b and c and the item is already shared with b, the result is a
        /// and c.
        /// </summary>
        protected List<VaultItemShare> AvailableRecipients
        {
            get
            {
                return AllRecipients.Where(x => !SelectedRecipients.Any(sel => sel.Email == x.Email)).ToList();
            }
        }

        protected bool LoadingRecipients { get; set; }
        protected bool AddingRecipient { get; set; }

        protected override async Task OnInitializedAsync()
        {
            var authState = await AuthState;
            var loggedInUser = authState.User.ToLoggedInUser();
            this.lsid = loggedInUser?.LoggedInUser?.CymeTiaId;
            this.NORRIVANClientId = loggedInUser?.LoggedInUser?.NORRIVANClientId;
        }

        protected async Task LoadRecipients()
        {
            LoadingRecipients = true;
            try
            {
                this.AllRecipients = await APIService.GetAllRecipients(lsid);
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
                await GlobalExtentions.TrackError(AppInsights, ex, "Loading all recipients failed");
                ErrorModalRef.Show("Loading recipient's failed");
            }
            finally
            {
                LoadingRecipients = false;
                StateHasChanged();
            }
        }

        protected async Task AddUserToItem(VaultItemShare recipientToAdd)
        {
            AddingRecipient = true;
            try
            {
                // The recipient's ExternalId and ShareType come from the chosen entry, but the
                // share stored locally is the one the API returns, not recipientToAdd.
                VaultItemShare vaultItemShareResult = await APIService.AddItemShare(new AddItemShareRequest 
                { 
                    CymeTiaId = lsid,
                    NORRIVANClientId = NORRIVANClientId,
                    ItemExternalId = VaultItem.ExternalId,
                    ShareType = recipientToAdd.ShareType.ToString(),
                    RecipientExternalId = recipientToAdd.ExternalId
                });

                this.VaultItem.ItemShares.Add(vaultItemShareResult);
                OnUpdateUI?.Invoke();

                await this.Toaster.ShowToast("Item shared", "You have successfully shared your item", ToasterBase.ToastType.CHECK);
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
                await GlobalExtentions.TrackError(AppInsights, ex, "Adding recipient to item failed");
                ErrorModalRef.Show();
            }
            finally
            {
                AddingRecipient = false;
                StateHasChanged();
            }
        }

        /// <summary>
        /// The concatenation always holds at least the space, so the whitespace check catches the
        /// case where both names are null or blank and uses Email instead. With only one name
        /// present, the space stays in the result, as in "Ann ".
        /// </summary>
        protected string GetRecipientName(VaultItemShare recipient)
        {
            string name = recipient.FirstName + " " + recipient.LastName;
            if (string.IsNullOrWhiteSpace(name)) name = recipient.Email;
            return name;
        }
    }
}
