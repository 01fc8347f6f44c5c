/*
 * Lets staff search for customer accounts and then act as one of the customers found. GetResults
 * fills results from the API only when the search form holds data, and shows an error otherwise.
 * ImpersonateUser picks a row from those results by client id and swaps the Impersonated claims on
 * the current identity for that row's values. It then empties the data cache, raises the
 * impersonation-changed event and goes to the dashboard.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Web;
using My.AppMain.Components;
using My.AppMain.Infrastructure;
using My.AppMain.Models.Okta;
using My.AppMain.Services;
using My.Shared.Models;
using System.Security.Claims;

namespace My.AppMain.Pages
{
    public class FindCustomerBase : ComponentBase
    {
        /// <summary>
        /// Null until a search runs. It is reset to null at the start of each search, so a failed
        /// or empty-form search shows no stale rows.
        /// </summary>
        protected List<IdentityStoreUser> results;
        protected IdentityStoreUser searchFormData = new();
        [CascadingParameter]
        public Task<AuthenticationState> AuthState { get; set; }
        [Inject]
        private IAPIService APIService { get; set; }
        [Inject]
        protected IEventMessagingService EventMessagingService { get; set; }
        [Inject]
        private NavigationManager NavigationManager { get; set; }
        [Inject]
        protected IDataCache DataCache { get; set; }
        /// <summary>
        /// Not injected. It is used for the error banner and the waiting indicator.
        /// </summary>
        protected PageGnome Gnome { get; set; }

        protected async Task GetResults()
        {
            Gnome.HideError();
            Gnome.StartWaiting();
            results = null;
            if (searchFormData.UserSearchHasData())
            {
                try
                {
                    results = await APIService.FindCustomer(searchFormData);
                }
                catch
                {
                    Gnome.ShowError("", "Error getting results");
                }
            }
            else
            {
                Gnome.ShowError("", "No data to search for");
            }

            // Reached after a successful call, a caught failure and an empty form alike, so the
            // indicator always stops.
            Gnome.StopWaiting();
        }

        protected async Task ImpersonateUser(string clientId)
        {
            Gnome.HideError();

            try
            {
                var authState = await AuthState;
                // FirstOrDefault gives null when no row has this client id. Reading OktaId below
                // then throws, and the catch shows the impersonation error.
                IdentityStoreUser selectedUser = results.Where(x => x.NorrivanClientId == clientId).FirstOrDefault();
                ClaimsIdentity identity = (ClaimsIdentity)authState.User.Identity;

                // ToList copies the matches before any removal, so the claims are not changed
                // while they are being enumerated. Clearing every "Impersonated" claim first means
                // switching customers leaves nothing from the previous one.
                foreach (Claim claim in identity.Claims.Where(x => x.Type.StartsWith("Impersonated")).ToList()) identity.RemoveClaim(claim);

                identity.AddClaim(new Claim(ClaimName.ImpersonatedOktaUserId, selectedUser.OktaId));
                identity.AddClaim(new Claim(ClaimName.ImpersonatedUserName, selectedUser.UserName));
                identity.AddClaim(new Claim(ClaimName.ImpersonatedIngeniumId, selectedUser.IngeniumID));
                identity.AddClaim(new Claim(ClaimName.ImpersonatedNorrivanClientId, selectedUser.NorrivanClientId));
                // The value is stored as its ToString text, since claim values are strings.
                identity.AddClaim(new Claim(ClaimName.ImpersonatedJaltabex, selectedUser.JaltabexIND.ToString()));
                identity.AddClaim(new Claim(ClaimName.ImpersonatedPortalStatus, selectedUser.PortalStatus));
                // A null CymeTiaId is stored as an empty string, because a Claim value cannot
                // be null.
                identity.AddClaim(new Claim(ClaimName.ImpersonatedCymeTiaId, selectedUser.CymeTiaId is null ? "" : selectedUser.CymeTiaId));
                // These three claims are added only when present, so after the clearing above they
                // are simply missing for a customer without them.
                if (selectedUser.FirstName != null) identity.AddClaim(new Claim(ClaimName.ImpersonatedFirstName, selectedUser.FirstName));
                if (selectedUser.LastName != null) identity.AddClaim(new Claim(ClaimName.ImpersonatedLastName, selectedUser.LastName));
                if (selectedUser.Company != null) identity.AddClaim(new Claim(ClaimName.ImpersonatedCompany, selectedUser.Company));

                // The cache is emptied before the change is announced and the dashboard loads, so
                // nothing cached under the earlier identity is read afterward.
                await DataCache.RemoveAllAsync();
                EventMessagingService.ImpersonationChanged();
                NavigationManager.NavigateTo("/dashboard");
            }
            catch
            {
                Gnome.ShowError("", "There was a problem impersonating the user");
            }

        }

        protected void OnKeyDown(KeyboardEventArgs e)
        {
            // Pressing the "j" key leaves the search for the admin menu.
            if (e.Key == "j")
            {
                NavigationManager.NavigateTo("/AdminMenu");
            }

        }
    }
}
