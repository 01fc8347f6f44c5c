/*
 * Backs the dialog that adds a new recipient to a vault item and shares the item with them. On
 * initialization it reads the logged-in user's ids from the cascaded authentication state.
 * AddPerson creates the person through the API service, then shares the item with the returned
 * person, appends the share to the VaultItem parameter and notifies the parent through OnUpdateUI.
 * Errors close the dialog and show the error modal, except token failures, which mark the shared
 * app state as timed out.
 */
using System.Globalization;
using BlazorApplicationInsights.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using My.AppMain.Interfaces;
using My.AppMain.Models.Okta;
using My.AppMain.Services;
using My.Shared.Models;

namespace My.AppMain.Components;

public class VaultShareAddNewBase : ComponentBase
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
        protected bool ShowAddNewRecipient { get; set; }
        protected ErrorModal ErrorModalRef { get; set; } = null!;
    #endregion

    #region Protected Fields
        protected PeopleDetails peopleDetails = new PeopleDetails();
    #endregion

    #region Private Fields
        private string lsid { get; set; } = null!;
        private string NORRIVANClientId { get; set; } = null!;
    #endregion

    protected override async Task OnInitializedAsync()
    {
        // The component must sit inside a cascading authentication state, since AuthState is
        // awaited without a null check. If the user conversion yields null, both ids stay null
        // despite their null! initializers.
        var user = (await AuthState!).User.ToLoggedInUser();
        lsid = user?.LoggedInUser?.CymeTiaId!;
        NORRIVANClientId = user?.LoggedInUser?.NORRIVANClientId!;
    }
    public void ShowNewRecipientModal()
    {
        ShowAddNewRecipient = true;
        StateHasChanged();
    }

    protected string ConvertToTitle(string value)
    {
        // Lower-cases the value, turns underscores into spaces, then title-cases it, so
        // "FIRST_NAME" becomes "first name" and then "First Name".
        return CultureInfo.CurrentCulture.TextInfo.ToTitleCase(value.ToLower().Replace("_", " "));
    }

    /// <summary>
    /// Because this is async void, callers cannot await it or see its exceptions. Every outcome is
    /// therefore handled in the catch blocks here, and rerendering is requested explicitly with
    /// StateHasChanged.
    /// </summary>
    protected async void AddPerson()
    {
        try
        {
            var request = new AddPeopleRequest()
            {
                CymeTiaId = lsid,
                NORRIVANClientId = NORRIVANClientId,
                PeopleDetails = peopleDetails
            };

            var person = await APIService.AddPeople(request);

            // Clear
            peopleDetails = new PeopleDetails();
            
            var rr = new AddItemShareRequest()
            {
                CymeTiaId = lsid,
                NORRIVANClientId = NORRIVANClientId,
                ItemExternalId = VaultItem.ExternalId,
                ShareType = "EVENT",
                RecipientExternalId = person.ExternalId
            };
            
            VaultItemShare vis = await APIService.AddItemShare(rr);

            // The new share is added to the parameter object in place, which is how the parent's
            // copy of the item sees it before OnUpdateUI fires.
            this.VaultItem.ItemShares.Add(vis);

            OnUpdateUI?.Invoke();
            ShowAddNewRecipient = false;
            StateHasChanged();
        }
        catch (APINotAcceptableException e)
        {
            // An APINotAcceptableException means the relationship already exists; it gets a
            // specific message instead of the generic error.
            ShowAddNewRecipient = false;
            StateHasChanged();
            // User already added
            await AppInsights.TrackError(e, "Relationship already exist. You have already added this person.");
            ErrorModalRef.Show(@"You have already added this person.");
        }
        catch (AccessTokenNotAvailableException ee)
        {
            // API call check timed-out token handling
            AppState.IsTimedOut = true;
            // In both token-failure branches the dialog is left open and no error modal is shown;
            // the timed-out flag is raised for listeners on the app state.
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
            ShowAddNewRecipient = false;
            StateHasChanged();
            await AppInsights.TrackError(ex, "Add person or share item failed");
            ErrorModalRef.Show();
        }
       
    }

    protected void Cancel()
    {
        ShowAddNewRecipient = false;
        StateHasChanged();
    }
}
