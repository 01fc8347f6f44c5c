/*
 * Manages the people a vault item is shared with: changing a recipient's share type, removing a
 * recipient, and producing avatar colors and initials for the list. Initialization reads the
 * signed-in user's CymeTiaId and NORRIVANClientId once. A share-type change needs SetShare to run
 * first with the share's external id, because OnShareTypeChange sends ItemShareRequest and then
 * edits the matching entry in VaultItem.ItemShares. Removal follows ShowDeleteConfirmation and
 * then DeleteItem, which calls the API and drops the entry from ItemShares. Token failures mark
 * AppState as timed out; other failures open the error modal.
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
using My.Shared.Infrastructure;
using My.Shared.Models;

namespace My.AppMain.Components
{
    public class VaultShareAccessBase : ComponentBase
    {
        /// <summary>
        /// Static, so every instance of this component shares one generator for shuffling colors.
        /// </summary>
        private static Random _random = new Random();
        [CascadingParameter] public Task<AuthenticationState> AuthState { get; set; }
        [Inject] IAPIService APIService { get; set; }
        [Inject] IApplicationInsights AppInsights { get; set; }

        [Inject] IAppState AppState { get; set; }
        [Parameter] public Action OnUpdateUI { get; set; }
        [Parameter] public VaultItem VaultItem { get; set; }
        private string? lsid { get; set; }
        private string? NORRIVANClientId { get; set; }
        protected ItemShareRequest ItemShareRequest { get; set; } = new ItemShareRequest();
        protected ErrorModal ErrorModalRef { get; set; }
        protected Toaster Toaster { get; set; }
        protected bool ShowConfirmation { get; set; }
        protected VaultItemShare ItemShareToDelete { get; set; }
        /// <summary>
        /// True while a share-type update is in flight; the finally block clears it whether the
        /// call succeeds or throws.
        /// </summary>
        protected bool IsProcessing { get; set; }

        /// <summary>
        /// Palette that GetNextColorClass shuffles into _colorQueue; each shuffle hands out all
        /// seven classes once before any color can repeat.
        /// </summary>
        private List<string> _colorClasses = new()
        {
            "bg-primary", "bg-secondary", "bg-success", "bg-danger", "bg-warning", "bg-info", "bg-dark"
        };

        protected override async Task OnInitializedAsync()
        {
            var authState = await AuthState;
            var loggedInUser = authState.User.ToLoggedInUser();
            this.lsid = loggedInUser?.LoggedInUser?.CymeTiaId;
            this.NORRIVANClientId = loggedInUser?.LoggedInUser?.NORRIVANClientId;
        }

        protected async Task OnShareTypeChange(ChangeEventArgs e)
        {
            IsProcessing = true;
            // The selected value is stored as text and later parsed with Enum.Parse, which by
            // default is case-sensitive, so it must match an ItemShareTypes member name exactly.
            ItemShareRequest.ShareType = e.Value.ToString();
            try
            {
                await APIService.UpdateItemShare(new AddItemShareRequest
                {
                    CymeTiaId = lsid,
                    NORRIVANClientId = NORRIVANClientId,
                    ItemExternalId = VaultItem.ExternalId,
                    ShareType = ItemShareRequest.ShareType.ToString(),
                    RecipientExternalId = ItemShareRequest.RecipientExternalId,
                    ItemShareExternalId = ItemShareRequest.ItemShareExternalId
                });

                // Update the local recipient list so the UI shows the new type
                var recipientVm = VaultItem.ItemShares.FirstOrDefault(x => x.ExternalId == ItemShareRequest.ItemShareExternalId);
                recipientVm.ShareType = (ItemShareTypes)Enum.Parse(typeof(ItemShareTypes), ItemShareRequest.ShareType);

                await this.Toaster.ShowToast("Sharing updated", "Your sharing event has been updated", ToasterBase.ToastType.CHECK);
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
                await GlobalExtentions.TrackError(AppInsights, ex, "Update recipient shareType failed");
                ErrorModalRef.Show();
            }
            finally
            {
                IsProcessing = false;
            }
        }

        protected void SetShare(Guid externalId)
        {
            // Replaces the whole request, clearing any recipient id or share type left from an
            // earlier edit; ShareType stays empty until OnShareTypeChange sets it.
            ItemShareRequest = new ItemShareRequest 
            {
                ItemShareExternalId = externalId,
                ShareType = string.Empty,
                ItemExternalId = VaultItem.ExternalId
            };
        }

        protected void ShowDeleteConfirmation(Guid externalId)
        {
            // The chosen share is kept so DeleteItem can send its external id and current type and
            // then remove that same object from ItemShares.
            ItemShareToDelete = VaultItem.ItemShares.FirstOrDefault(x => x.ExternalId == externalId);
            ShowConfirmation = true;
            StateHasChanged();
        }

        protected void CancelDeleteConfirmation()
        {
            ShowConfirmation = false;
            StateHasChanged();
        }
        protected async void DeleteItem()
        {
            try
            {
                await APIService.DeleteItemShare(new ItemShareRequest
                {
                    ItemShareExternalId = ItemShareToDelete.ExternalId,
                    ShareType = ItemShareToDelete.ShareType.ToString(),
                    ItemExternalId = VaultItem.ExternalId
                });
                
                // The local list changes only after the API delete returns, so a failed call keeps
                // the recipient shown.
                this.VaultItem.ItemShares.Remove(ItemShareToDelete);
                OnUpdateUI?.Invoke();
                ShowConfirmation = false;
                StateHasChanged();
                await this.Toaster.ShowToast("Recipient removed", "You have successfully removed a person", ToasterBase.ToastType.XMARK);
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
                ShowConfirmation = false;
                StateHasChanged();
                await GlobalExtentions.TrackError(AppInsights, ex, "Delete recipient shareType failed");
                ErrorModalRef.Show();
            }
        }

        private Queue<string> _colorQueue;

        /// <summary>
        /// Deals colors from a shuffled queue and reshuffles when it runs out, so within each round
        /// of seven calls no color repeats. The eighth call starts a new random order, which can
        /// begin with the color just dealt.
        /// </summary>
        protected string GetNextColorClass()
        {
            if (_colorQueue == null || !_colorQueue.Any())
            {
                _colorQueue = new Queue<string>(_colorClasses.OrderBy(x => _random.Next()));
            }
            return _colorQueue.Dequeue();
        }

        /// <summary>
        /// Returns "N/A" when both names are null or empty, and otherwise the uppercased first
        /// letter of each present name; for example ("ann", "lee") gives "AL" and (null, "lee")
        /// gives "L".
        /// </summary>
        protected string GetInitials(string firstName, string lastName)
        {
            if(string.IsNullOrEmpty(firstName) && string.IsNullOrEmpty(lastName))
            {
                return "N/A";
            }
            else if (string.IsNullOrEmpty(firstName))
            {
                return lastName[0].ToString().ToUpper();
            }
            else if (string.IsNullOrEmpty(lastName))
            {
                return firstName[0].ToString().ToUpper();
            }
            else
            {
                return $"{firstName[0]}{lastName[0]}".ToUpper();
            }
        }
    }
}
