/*
 * A Blazor page for browsing a user's vault of files and folders. On first render it reads the
 * signed-in user from the authentication state and loads every vault item for that user in one API
 * call. After that, folder navigation, search, sorting and paging all run in memory over
 * VaultItems, keeping the items whose ParentItemId equals FolderId. Breadcrumbs are kept in step
 * with FolderId by UpdateBreadcrumbs. The details and share panels set one-shot flags that
 * OnAfterRenderAsync consumes, so the JavaScript focus call runs once the tab has been rendered.
 * GetAllItems needs both Gnome and appUser to be set before it is called.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.JSInterop;
using My.AppMain.Components;
using My.AppMain.Models.Okta;
using My.AppMain.Interfaces;
using My.AppMain.Services;
using System.Linq;

namespace My.AppMain.Pages.CymeTia
{
    public class MyDigitalVaultBase:ComponentBase
    {
        /// <summary>
        /// The renderer fills these references. They can only be focused once their element has
        /// been rendered, so the dialog openers call StateHasChanged before they focus them.
        /// </summary>
        protected ElementReference fileDialogRef;
        protected ElementReference folderDialogRef;
        protected ElementReference createdFolderRef;
        protected ElementReference shareTabRef;
        protected ElementReference tabElementRef;

        /// <summary>
        /// ShowDetails and ShowShareDetails set these flags. OnAfterRenderAsync clears each flag
        /// before its awaited JavaScript call, so a render that happens during the call cannot
        /// focus the tab a second time.
        /// </summary>
        private bool _focusDetailsTabAfterRender;
        private bool _focusSharedTabAfterRender;

        [CascadingParameter]
        protected Task<AuthenticationState> AuthState { get; set; }

        [Inject]
        protected IAPIService APIService { get; set; }

        [Inject]
        protected BlazorApplicationInsights.Interfaces.IApplicationInsights AppInsight { get; set; }

        [Inject]
        protected NavigationManager NavigationManager { get; set; }

        [Inject]
        protected Interfaces.IFormFactor FormFactor { get; set; }

        [Inject]
        protected IGlobalVariables GlobalVariables { get; set; }

        [Inject]
        private IAppState AppState { get; set; }

        [Inject]
        protected IJSRuntime JSRuntime { get; set; }

        /// <summary>
        /// OnParametersSet turns 0 or any negative value into a null FolderId, which means the
        /// root.
        /// </summary>
        [Parameter]
        public int ParamFolderId { get; set; }

        protected PageGnome Gnome { get; set; }
        protected IAppUser appUser { get; set; }

        protected bool ShowAddFolder { get; set; }

        protected bool ShowAddFile { get; set; }

        protected bool ShowAddState { get; set; }

        protected VaultItemDelete VaultItemDeleteComponent { get; set; }

        protected VaultFileDownload VaultFileDownloadComponent { get; set; }

        /// <summary>
        /// This only becomes false after a successful load. If GetAllItems fails, it stays true.
        /// </summary>
        protected bool IsLoading { get; set; } = true;

        protected List<VaultItem> VaultItems { get; set; } = new List<VaultItem>();

        protected List<FolderBreadcrumb> FolderBreadcrumbs { get; set; } = new List<FolderBreadcrumb>();

        /// <summary>
        /// Only UpdateUIAndFocusNewFolder reads this. When it has a value, focus moves to
        /// createdFolderRef.
        /// </summary>
        protected ulong? NewFolderId { get; set; }

        /// <summary>
        /// PagedVaultItems, TotalPages, GoToPage and GetPageNumbers all use this as the number of
        /// items per page.
        /// </summary>
        protected int PageSize { get; set; } = 9;

        protected int CurrentPage { get; set; } = 1;

        protected string SearchTerm { get; set; } = string.Empty;

        /// <summary>
        /// GetFilteredAndSortedVaultItems only recognises "Name" and "Uploaded". Any other value
        /// leaves the items in list order.
        /// </summary>
        protected string CurrentSortColumn { get; set; } = "Name";

        protected bool SortDescending { get; set; } = false;

        protected string SelectedTab { get; set; } = "details";

        protected string ViewMode { get; set; } = "list"; // Default to "list"

        protected VaultItem CurrentItem { get; set; }

        /// <summary>
        /// Items are matched on ParentItemId == FolderId, so null here selects the items whose
        /// parent is null.
        /// </summary>
        protected ulong? FolderId { get; set; }

        /// <summary>
        /// DownloadFile compares this with "Web" to choose between an in-page download and the
        /// mobile download route.
        /// </summary>
        protected string deviceFormFactor => FormFactor.GetFormFactor();

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                // appUser must be set before GetAllItems, which reads its CymeTiaId.
                appUser = (await AuthState).User.ToPolicyHolder();
                await GetAllItems();
                // The page can open directly on a nested folder with an empty trail, so rebuild
                // mode walks the parent chain of the loaded items to create the whole trail.
                UpdateBreadcrumbs(true);
                // re-render with loaded items
                StateHasChanged();
            }

            // The flag check runs on every render, not only the first one.
            if (_focusDetailsTabAfterRender)
            {
                _focusDetailsTabAfterRender = false;
                await JSRuntime.InvokeVoidAsync("scrollToElementAndFocus", "details-tab");
            }

            if (_focusSharedTabAfterRender)
            {
                _focusSharedTabAfterRender = false;
                await JSRuntime.InvokeVoidAsync("scrollToElementAndFocus", "recipients-tab");
            }
        }

        protected override void OnParametersSet()
        {
            // The route's folder (/my-digital-vault/{ParamFolderId}) is the one shown; 0 is the root.
            FolderId = ParamFolderId > 0 ? (ulong)ParamFolderId : null;
            // Before the first load the list is empty and no breadcrumb could be found, so the
            // first-render path does the full rebuild. Later route changes call UpdateBreadcrumbs
            // without rebuild.
            if (VaultItems.Count > 0)
            {
                UpdateBreadcrumbs();
            }
        }

        /// <summary>
        /// Fetches all of the user's items across every folder at once, replacing VaultItems. An
        /// unavailable token or an unauthorized response marks the app state as timed out instead
        /// of showing the page error. Any other exception is logged to Application Insights and
        /// shown through Gnome. The spinner stops in every case.
        /// </summary>
        protected async Task GetAllItems()
        {
            Gnome.HideError();
            Gnome.StartWaiting(); // Show spinner for DB call

            try
            {
                VaultItems = await APIService.GetVaultItemsAsync(appUser.CymeTiaId);
                IsLoading = false;
                StateHasChanged(); // Re-render the component after data is loaded
            }
            catch (AccessTokenNotAvailableException)
            {
                AppState.IsTimedOut = true;
                AppState.NotifyStateChanged();
            }
            catch (APIUnauthorizedException)
            {
                AppState.IsTimedOut = true;
                AppState.NotifyStateChanged();
            }
            catch (Exception ex)
            {
                await GlobalExtentions.TrackError(AppInsight, ex, "MyDigitalVault GetAllItems Failed");
                Gnome.ShowError();
            }
            finally
            {
                Gnome.StopWaiting(); // Hide spinner after DB call
            }
        }

        /// <summary>
        /// If FolderId is already in the trail, the trail is cut back to it. Otherwise rebuild mode
        /// recreates the trail from the parent chain, and normal mode appends only the current
        /// folder. Normal mode assumes the folder is a child of the last crumb.
        /// </summary>
        protected void UpdateBreadcrumbs(bool rebuild = false)
        {
            if (FolderId == null)
            {
                FolderBreadcrumbs.Clear();
                return;
            }

            var existingBreadcrumb = FolderBreadcrumbs.Any(x => x.FolderId == FolderId);
            if (existingBreadcrumb)
            {
                // Clear breadcrumbs that are after the current folder
                var index = FolderBreadcrumbs.FindIndex(x => x.FolderId == FolderId);
                // Example: with a trail of [5, 8, 12] and FolderId 8, the index is 1.
                // RemoveRange(2, 3 - 1 - 1) drops 12 and leaves [5, 8].
                FolderBreadcrumbs.RemoveRange(index + 1, FolderBreadcrumbs.Count - index - 1);
                return;
            }

            if (rebuild == true)
            {
                // Rebuild breadcrumbs if the folderid isn't found ( pressing back button )
                ulong? nextFolderId = FolderId;
                FolderBreadcrumbs.Clear();
                // Example: folder 12 has parent 8, 8 has parent 5, and 5 has parent null. The loop
                // adds 12, 8, 5 and stops at null; Reverse then gives 5, 8, 12. If an id is
                // missing from VaultItems, the loop stops and the trail only goes as high as the
                // last folder it found.
                while (nextFolderId != null)
                {
                    var vaultItem = VaultItems.FirstOrDefault(x => x.Id == nextFolderId);
                    if (vaultItem == null)
                    {
                        break;
                    }

                    // Add from the current folder up to the root
                    FolderBreadcrumbs.Add(new FolderBreadcrumb()
                    {
                        FolderId = nextFolderId,
                        FolderName = vaultItem.Name
                    });
                    nextFolderId = vaultItem.ParentItemId;
                }  
                // Reverse the list to maintain correct order of root to current folder
                FolderBreadcrumbs.Reverse();
            }
            else
            {
                // Add the current breadcrumb if it isn't found.
                var currentVaultItem = VaultItems.FirstOrDefault(x => x.Id == FolderId);
                if (currentVaultItem != null)
                {
                    FolderBreadcrumbs.Add(new FolderBreadcrumb()
                    {
                        FolderId = FolderId,
                        FolderName = currentVaultItem.Name
                    });
                }
            }
        }

        protected void OpenNewFileDialog()
        {
            // Closing everything first makes sure only one add dialog is open and no item details
            // stay expanded.
            HideAddComponents();
            ShowAddFile = true;
            ShowAddState = true;
            StateHasChanged();  // Re-render the UI to show the fileDialog

            // Focus on the label after the dialog is displayed
            InvokeAsync(async () =>
            {
                await JSRuntime.InvokeVoidAsync("scrollToElementAndFocus", "fileDialog");
                await fileDialogRef.FocusAsync();
            });
        }

        protected void OpenNewFolderDialog()
        {
            HideAddComponents();
            ShowAddFolder = true;
            ShowAddState = true;
            StateHasChanged();  // Re-render the UI to show the folderDialog

            InvokeAsync(async () =>
            {
                await JSRuntime.InvokeVoidAsync("scrollToElementAndFocus", "folderDialog");
                await folderDialogRef.FocusAsync();
            });
        }

        /// <summary>
        /// This also collapses every item's details panel through HideAllComponents.
        /// </summary>
        protected void HideAddComponents()
        {
            HideAllComponents();
            ShowAddFolder = false;
            ShowAddFile = false;
            ShowAddState = false;
        }

        protected void ShowDeleteConfirmation(VaultItem item)
        {
            VaultItemDeleteComponent.ShowDeleteConfirmation(item);
        }

        protected async Task DownloadFile(VaultItem item)
        {
            // The escaped query values fall back to empty when the names are null. The folderId
            // passed is the route's ParamFolderId, which can differ from the in-page FolderId
            // after NavigateToFolder.
            if (deviceFormFactor == "Web")
            {
                await VaultFileDownloadComponent.DownloadFileAsync(item);
            }
            else
            {
                NavigationManager.NavigateTo($"/download-vault-mobile?itemExtId={item.ExternalId}&originalName={Uri.EscapeDataString(item.OriginalName ?? string.Empty)}&fileName={Uri.EscapeDataString(item.Name ?? string.Empty)}&folderId={ParamFolderId}", false);
            }  
        }

        protected void HideAllComponents()
        {
            // Only the ShowDetails flags change; CurrentItem and SelectedTab keep their values.
            VaultItems.ForEach(x => x.ShowDetails = false);
        }

        protected void UpdateUIAndFocusNewFolder()
        {
            UpdateUI();

            // As with the dialog openers, the focus call is queued and is not awaited.
            if (NewFolderId.HasValue)
            {
                InvokeAsync(() =>
                {
                    // Focus on the newly created folder in the UI
                    createdFolderRef.FocusAsync();
                });
            }
        }

        protected void UpdateUI()
        {
            StateHasChanged();
        }

        protected void ToggleViewMode(string mode)
        {
            ViewMode = mode;
            StateHasChanged(); // Ensure the UI updates after toggling the view mode
        }

        /// <summary>
        /// Folders are excluded and the search is applied. Example: CurrentPage 2 with PageSize 9
        /// skips 9 items and takes items 10 to 18. The query runs again on every read.
        /// </summary>
        protected IEnumerable<VaultItem> PagedVaultItems =>
            GetFilteredAndSortedVaultItems(excludeFolders: true)
                .Skip((CurrentPage - 1) * PageSize)
                .Take(PageSize)
                .ToList();

        /// <summary>
        /// This counts every item in the current folder, including folders and ignoring the search
        /// term. GoToPage and GetPageNumbers count only the filtered non-folder items.
        /// </summary>
        protected int TotalPages =>
            (int)Math.Ceiling(FilteredVaultItems().Count() / (double)PageSize);

        protected void GoToPage(int page)
        {
            var totalPages = (int)Math.Ceiling(GetFilteredAndSortedVaultItems(excludeFolders: true).Count() / (double)PageSize);
            // Out-of-range requests are ignored. With no matching items the total is 0, so every
            // page number is rejected.
            if (page < 1 || page > totalPages) return;

            CurrentPage = page;
            StateHasChanged();
        }

        /// <summary>
        /// Returns a window of up to four page numbers around CurrentPage. Example with 10 pages:
        /// page 5 gives 3 to 6. Page 10 first gives 8 to 10, then the start moves back to 7, giving
        /// 7 to 10. With 0 pages the range is Range(1, 0), which is empty.
        /// </summary>
        protected IEnumerable<int> GetPageNumbers()
        {
            var totalPages = (int)Math.Ceiling(GetFilteredAndSortedVaultItems(excludeFolders: true).Count() / (double)PageSize);
            var startPage = Math.Max(CurrentPage - 2, 1); // Start displaying 2 pages before the current page
            var endPage = Math.Min(startPage + 3, totalPages); // Ensure at most 4 pages are displayed

            // Adjust the start page if we're near the end to always display 4 pages
            if (endPage - startPage < 3)
            {
                startPage = Math.Max(endPage - 3, 1);
            }

            return Enumerable.Range(startPage, endPage - startPage + 1);
        }

        /// <summary>
        /// Builds a lazy query over VaultItems, so each enumeration filters and sorts again from
        /// the current state. Sorting by Name uses the default culture-aware string comparison.
        /// </summary>
        protected IEnumerable<VaultItem> GetFilteredAndSortedVaultItems(bool excludeFolders = false)
        {
            var items = VaultItems.Where(i => i.ParentItemId == FolderId);

            // Exclude folders (VaultTypes.F) from the collection of vault items
            if (excludeFolders)
            {
                items = items.Where(i => !i.IsFolder());
            }

            // Filter by search term with partial match (case-insensitive)
            if (!string.IsNullOrWhiteSpace(SearchTerm))
            {
                // The search only looks at Name, as a case-insensitive substring match.
                items = items.Where(i => i.Name.Contains(SearchTerm, StringComparison.OrdinalIgnoreCase));
            }

            // Sort the items based on the selected column and direction
            if (CurrentSortColumn == "Name")
            {
                items = SortDescending ? items.OrderByDescending(i => i.Name) : items.OrderBy(i => i.Name);
            }
            else if (CurrentSortColumn == "Uploaded")
            {
                items = SortDescending ? items.OrderByDescending(i => i.CreatedAt) : items.OrderBy(i => i.CreatedAt);
            }

            return items;
        }

        protected void OnSearchInput(ChangeEventArgs e)
        {
            SearchTerm = e.Value.ToString();
            // Going back to page 1 stops the current page from pointing past the end of a shorter
            // result.
            CurrentPage = 1;
            StateHasChanged(); 
        }

        // Handle Sorting
        protected void SortByName()
        {
            // Clicking the active column flips the direction; switching to a new column starts
            // ascending.
            if (CurrentSortColumn == "Name")
            {
                SortDescending = !SortDescending;
            }
            else
            {
                CurrentSortColumn = "Name";
                SortDescending = false;
            }
            StateHasChanged();
        }

        protected void SortByUploaded()
        {
            // Same toggle rule as SortByName, applied to CreatedAt.
            if (CurrentSortColumn == "Uploaded")
            {
                SortDescending = !SortDescending;
            }
            else
            {
                CurrentSortColumn = "Uploaded";
                SortDescending = false;
            }
            StateHasChanged();
        }

        /// <summary>
        /// Example: ("ann", null) gives "A", and ("ann", "lee") gives "AL". Only when both names
        /// are null or empty does it return "N/A".
        /// </summary>
        protected string GetInitials(string firstName, string lastName)
        {
            if (string.IsNullOrEmpty(firstName) && string.IsNullOrEmpty(lastName))
                return "N/A";

            var firstInitial = string.IsNullOrEmpty(firstName) ? string.Empty : firstName[0].ToString();
            var lastInitial = string.IsNullOrEmpty(lastName) ? string.Empty : lastName[0].ToString();

            return $"{firstInitial}{lastInitial}".ToUpper();
        }

        protected string GetFormattedDate(DateTime date)
        {
            // In a custom format string, "/" is replaced by the current culture's date separator,
            // so the output can differ by culture.
            return date.ToString("MM/dd/yyyy");
        }

        // Shared details methods
        protected void SelectTab(string tab)
        {
            SelectedTab = tab;
        }

        /// <summary>
        /// Opens the share tab for the item without collapsing other items. Calling it again for
        /// the item already shown on that tab changes nothing and skips the re-render.
        /// </summary>
        protected void ShowShareDetails(VaultItem item, bool focusSharedTab = false)
        {
            // If the current item is already selected on the "shared" tab, keep it and return
            if (CurrentItem == item && SelectedTab == "shared" && item.ShowDetails)
            {
                SelectedTab = "shared"; // Set the tab to "shared" mode
                return; // Exit the method without doing anything else
            }

            item.ShowDetails = true;
            CurrentItem = item;
            SelectedTab = "shared"; // Set the tab to recipient details mode

            if (focusSharedTab == true)
            {
                _focusSharedTabAfterRender = true;
            }

            StateHasChanged(); // Ensure the UI updates after changing the visibility
        }

        protected void ShowDetails(VaultItem item, bool showFolderDetails = false)
        {
            // The tab only goes back to "details" when the item changes, so re-opening the current
            // item keeps its tab until the checks below.
            if (CurrentItem != item) // Check if the current item is different from the new item
            {
                SelectedTab = "details"; // Reset the tab to "details" only if it's a different item
            }

            // By default, clicking a folder opens it instead of expanding it. Only
            // showFolderDetails shows a folder's own details.
            if (item.IsFolder() && !showFolderDetails)
            {
                NavigateToFolder(item.Id);
                return;
            }

            // If the item is already showing details and the selected tab is "details", return
            if (item.ShowDetails && SelectedTab == "details")
            {
                return; // Exit the method without doing anything else
            }

            item.ShowDetails = true;
            CurrentItem = item;
            SelectedTab = "details"; // Set the tab to "details" mode

            if (showFolderDetails)
            {
                _focusDetailsTabAfterRender = true;
            }

            StateHasChanged(); // Ensure the UI updates after changing the visibility
        }

        /// <summary>
        /// This changes only the component's FolderId, not the URL or ParamFolderId. The
        /// breadcrumbs follow it in non-rebuild mode, either trimming back to the folder or
        /// appending it.
        /// </summary>
        protected void NavigateToFolder(ulong? folderId)
        {
            // Update the FolderId and breadcrumbs
            FolderId = folderId;
            UpdateBreadcrumbs();

            // Navigate to the new folder and rerender the UI
            StateHasChanged();
        }

        protected string TruncateDescription(string description)
        {
            if (string.IsNullOrEmpty(description))
            {
                return string.Empty;
            }

            // Descriptions longer than 300 characters are cut to 300 and followed by "...", so the
            // result is at most 303 characters long.
            return description.Length > 300
                ? description.Substring(0, 300) + "..."
                : description;
        }

        protected void OnSortByChanged(ChangeEventArgs e, string sortBy)
        {
            // Only the value "Ascending" sorts ascending; any other value sorts descending. A
            // sortBy other than "Name" or "Uploaded" is ignored.
            var selectedOrder = e.Value.ToString();

            if (sortBy == "Name")
            {
                SortByName(selectedOrder == "Ascending");
            }
            else if (sortBy == "Uploaded")
            {
                SortByUploaded(selectedOrder == "Ascending");
            }
        }

        /// <summary>
        /// Unlike the parameterless overload, this sets the direction explicitly instead of
        /// toggling it.
        /// </summary>
        protected void SortByName(bool ascending)
        {
            CurrentSortColumn = "Name";
            SortDescending = !ascending;
            StateHasChanged();
        }

        protected void SortByUploaded(bool ascending)
        {
            CurrentSortColumn = "Uploaded";
            SortDescending = !ascending;
            StateHasChanged();
        }

        protected IEnumerable<VaultItem> FilteredVaultItems() =>
            VaultItems.Where(i => i.ParentItemId == FolderId);

        /// <summary>
        /// This clears ShowAddState together with ShowAddFile, but leaves ShowAddFolder as it was.
        /// </summary>
        protected void HideAddFileDialog()
        {
            ShowAddFile = false;
            ShowAddState = false;
            StateHasChanged();
        }

        /// <summary>
        /// One entry in the breadcrumb trail. Stored entries always have a non-null FolderId,
        /// because a null FolderId clears the trail instead of adding an entry.
        /// </summary>
        protected class FolderBreadcrumb
        {
            public ulong? FolderId { get; set; }

            public string FolderName { get; set; }
        }
    }
}
