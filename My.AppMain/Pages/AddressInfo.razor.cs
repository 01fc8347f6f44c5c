/*
 * Shows and edits the policyholder's home ("pr") and mailing ("ma") addresses, and the address
 * used for each policy. Data is loaded after the first render: the client's addresses and
 * policies, the address options and the owner contact summary. A customer-service user must first
 * have an impersonated customer who has a client id. The currentPageState value picks the view.
 * The Update methods build an edit model and switch to edit or policyEdit, and the Submit methods
 * call the API and move to saved or policySaved. If the access token is missing or the API returns
 * unauthorized, the shared app state is flagged as timed out and no error banner is shown.
 */
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using My.AppMain.Components;
using My.AppMain.Interfaces;
using My.AppMain.Models.Okta;
using My.AppMain.Services;
using My.Shared.Infrastructure;
using My.Shared.Models;
using My.Shared;
using BlazorApplicationInsights.Models;
using BlazorApplicationInsights.Interfaces;
using My.Shared.Validators;

namespace My.AppMain.Pages
{
    public class AddressInfoBase : ComponentBase
    {
        protected PageGnome Gnome { get; set; } = default!;
        [CascadingParameter] public Task<AuthenticationState> AuthState { get; set; } = default!;
        [Inject]
        protected IGlobalVariables GlobalVariables { get; set; } = default!;
        [Inject] protected IAPIService APIService { get; set; } = default!;
        [Inject] private IApplicationInsights AppInsights { get; set; } = default!;
        [Inject] private IAppState AppState { get; set; } = default!;
        [Inject] protected NavigationManager NavigationManager { get; set; } = default!;

        /// <summary>
        /// True only for users in the customer-service role.
        /// </summary>
        protected bool QuadeToUser = false;
        protected bool HasMA { get; set; }
        protected bool MultiplePolicies { get; set; }
        /// <summary>
        /// Each list holds six lines, Address1 to Address6 in order, with blanks kept. addyConcat
        /// drops the blanks when displaying.
        /// </summary>
        protected List<string> HomeAddress { get; set; } = new(0);
        protected List<string> MailingAddress { get; set; } = new(0);
        protected ClientInfoCombo ClientInfoCombo { get; set; } = new();

        protected PolicyAddress policyAddress { get; set; } = new();
        protected AddyOptions AddressOptions { get; set; } = new();
        protected IAppUser PolicyHolder { get; set; } = new AppUser();
        protected ContactSummary ContactSummary { get; set; } = new();
        /// <summary>
        /// The edit model for a client address. UpdateAddress replaces it, and SubmitAddress sends
        /// it.
        /// </summary>
        protected Address ClientAddressFields { get; set; } = new() { Country = "US" };

        /// <summary>
        /// The view state. Edit and confirm lead to saved, policyEdit leads to policySaved, and
        /// GoBack or GoToAddressSummary return to initial.
        /// </summary>
        protected pageState currentPageState = pageState.initial;
        protected enum pageState
        {
            initial = 1,
            edit = 2,
            confirm = 3,
            saved = 4,
            policyEdit = 5,
            policySaved = 6
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // Loading happens only after the first render, so GetData calls StateHasChanged itself
            // to show the results.
            if (firstRender)
            {
                var authState = await AuthState;
                IOktaLoggedInUser loggedInUser = authState.User.ToLoggedInUser();
                
                this.PolicyHolder = authState.User.ToPolicyHolder();

                this.QuadeToUser = (loggedInUser.LoggedInUser.InRoleCustomerService) ? true : false;

                if (loggedInUser != null && loggedInUser.LoggedInUser != null && loggedInUser.LoggedInUser.Exists && loggedInUser.LoggedInUser.InRoleCustomerService)
                {
                    // A customer-service user with no impersonated customer, or one without a
                    // client id, is sent to choose a customer, and no data is loaded.
                    if (!loggedInUser.ImpersonatedUser.Exists || !loggedInUser.ImpersonatedUser.HasNORRIVANClientId)
                    {
                        NavigationManager.NavigateTo("/find-customer");
                    }
                    else
                    {
                        await GetData();
                    }
                }
                else
                {
                    await GetData();
                }
            }
        }

        private async Task GetData()
        {
            Gnome.StartWaiting();
            // Hides any earlier error so that a reload, for example after a save, starts clean.
            Gnome.HideError();
            try
            {
                ClientInfoCombo = await APIService.ClientAddress(PolicyHolder.NORRIVANClientId);

                // New lists are created so that reloading after a save replaces the lines instead
                // of appending to them.
                HomeAddress = new List<string>();
                MailingAddress = new List<string>();

                // The home address is the first "pr" address with owner client type "o". If there
                // is none, the dereference below throws, the general catch handles it and the
                // error banner is shown.
                var homeaddress = ClientInfoCombo.Addresses.Where(ca => ca.AddressType == "pr" && ca.ClientType == "o").FirstOrDefault();
                HomeAddress.Add(homeaddress!.Address1);
                HomeAddress.Add(homeaddress!.Address2);
                HomeAddress.Add(homeaddress!.Address3);
                HomeAddress.Add(homeaddress!.Address4);
                HomeAddress.Add(homeaddress!.Address5);
                HomeAddress.Add(homeaddress!.Address6);



                // The check matches "ma" for client type "o" only, the same as First() below.
                if (ClientInfoCombo.Addresses!.Exists(ca => ca.AddressType == "ma" && ca.ClientType == "o") == true)
                {
                    var mailaddress = ClientInfoCombo.Addresses.Where(ca => ca.AddressType == "ma" && ca.ClientType == "o").First();
                    MailingAddress.Add(mailaddress!.Address1);
                    MailingAddress.Add(mailaddress!.Address2);
                    MailingAddress.Add(mailaddress!.Address3);
                    MailingAddress.Add(mailaddress!.Address4);
                    MailingAddress.Add(mailaddress!.Address5);
                    MailingAddress.Add(mailaddress!.Address6);
                    HasMA = true;
                }

                // MultiplePolicies is set only when there are two or more policies.
                if (ClientInfoCombo.Policies.Count > 1)
                {
                    MultiplePolicies = true;
                }

                AddressOptions = await APIService.AddressOptions();

                ContactSummary = await APIService.OwnerContact(PolicyHolder.NORRIVANClientId, PolicyHolder.UserName);
            }
            catch (AccessTokenNotAvailableException x)
            {
                // A missing access token marks the app as timed out, and listeners are told so
                // they can react. The failure is also logged.
                AppState.IsTimedOut = true;
                AppState.NotifyStateChanged();

                await GlobalExtentions.TrackError(AppInsights, x, "Access token expired.");
            }
            catch (APIUnauthorizedException x)
            {
                AppState.IsTimedOut = true;
                AppState.NotifyStateChanged();

                await GlobalExtentions.TrackError(AppInsights, x, "Access token expired.");
            }
            catch (Exception ex)
            {
                // Other failures are sent to Application Insights with the failing method's name
                // and then shown as a generic error.
                await AppInsights.TrackException(new ExceptionTelemetry
                {
                    Exception = new Error
                    {
                        Message = ex.Message,
                        Name = ex.TargetSite!.Name,
                        Stack = ex.StackTrace
                    },
                    Properties = new Dictionary<string, object>
                    {
                        { "Developer Message", ex.Message }
                    }
                });
                Gnome.ShowError();
            }
            // Runs after success and after every catch, so the spinner always stops and the page
            // re-renders.
            Gnome.StopWaiting();
            StateHasChanged();
        }

        /// <summary>
        /// Returns the other address label: "pr" gives "Mailing" and "ma" gives "Home", ignoring
        /// case. Any other type gives an empty string.
        /// </summary>
        public string HomeOrMailing(string currentType)
        {
            string location = "";

            if (currentType.ToLower() == "pr")
                location = "Mailing";
            else if (currentType.ToLower() == "ma")
                location = "Home";

            return location;
        }

        /// <summary>
        /// Builds a policy edit model in US format for one policy and opens the policy edit view.
        /// Nothing is sent until SubmitPolicyAddress runs.
        /// </summary>
        public void UpdatePolicyAddress(string addressType, string currentPolicyAddress, string clientType, string insuredName)
        {
            this.policyAddress = new()
            {
                PolicyId = currentPolicyAddress,
                ClientAddressType = addressType,
                Country = "US",
                ClientType = clientType,
                InsuredName = insuredName
            };

            currentPageState = pageState.policyEdit;
        }

        /// <summary>
        /// Starts a blank US address of the given type for owner client type "o" and opens the edit
        /// view.
        /// </summary>
        public void UpdateAddress(string addressType)
        {
            this.ClientAddressFields = new()
            {
                Country = "US",
                ClientAddressType = addressType,
                ClientType = "o"
            };
            currentPageState = pageState.edit;
        }

        public void AddMailingAddress()
        {
            this.UpdateAddress("ma");
        }

        public void ConfirmAddress()
        {
            currentPageState = pageState.confirm;
        }

        
        /// <summary>
        /// Being async void, exceptions from the call are caught here, and the caller cannot
        /// await completion, so StateHasChanged is called directly.
        /// </summary>
        public async void SubmitAddress()
        {
            try
            {
                // true moves the page to saved. false keeps the current view and shows the error
                // banner.
                bool success = await APIService.UpdateClientAddress(PolicyHolder.NORRIVANClientId, ClientAddressFields);

                if (success)
                {
                    this.currentPageState = pageState.saved;
                }
                else
                {
                    Gnome.ShowError();
                }
            }
            catch (AccessTokenNotAvailableException x)
            {
                AppState.IsTimedOut = true;
                AppState.NotifyStateChanged();
                await GlobalExtentions.TrackError(AppInsights, x, "Access token expired.");
            }
            catch (APIUnauthorizedException x)
            {
                AppState.IsTimedOut = true;
                AppState.NotifyStateChanged();
                await GlobalExtentions.TrackError(AppInsights, x, "Access token expired.");
            }
            catch (Exception)
            {
                Gnome.ShowError();
            }
            StateHasChanged();
        }

        /// <summary>
        /// async void, the same as SubmitAddress, so it re-renders itself at the end.
        /// </summary>
        public async void SubmitPolicyAddress()
        {
            ClientInfoPolicy policyfields = new ClientInfoPolicy()
            {
                AddressType = policyAddress.ClientAddressType.ToLower() == "ma" ? "pr" : "ma",
                ClientType = this.policyAddress.ClientType,
                PolicyId = this.policyAddress.PolicyId,
                InsuredName = this.policyAddress.InsuredName
            };

            try
            {
                bool success = await APIService.UpdatePolicyAddress(PolicyHolder.NORRIVANClientId, policyfields);

                if (success)
                {
                    this.currentPageState = pageState.policySaved;
                }
                else
                {
                    Gnome.ShowError();
                }
            }
            catch (AccessTokenNotAvailableException x)
            {
                AppState.IsTimedOut = true;
                AppState.NotifyStateChanged();
                await GlobalExtentions.TrackError(AppInsights, x, "Access token expired.");
            }
            catch (APIUnauthorizedException x)
            {
                AppState.IsTimedOut = true;
                AppState.NotifyStateChanged();
                await GlobalExtentions.TrackError(AppInsights, x, "Access token expired.");
            }
            catch (Exception)
            {
                Gnome.ShowError();
            }

            StateHasChanged();
        }

        public void GoBack()
        {
            this.currentPageState = pageState.initial;
        }

        public void GoToAddressSummary()
        {
            this.currentPageState = pageState.initial;
            // Not awaited: the view switches to initial at once, and GetData re-renders when its
            // calls finish.
            GetData();
        }

        /// <summary>
        /// Joins the non-empty lines with ", ". For example, ["1 Main St", "", "Springfield"] gives
        /// "1 Main St, Springfield". The length check trims the trailing ", " and leaves an empty
        /// result when no line has text.
        /// </summary>
        protected string addyConcat(List<string> address)
        {
            var concatedAddress = "";

            foreach (var addressLine in address.Where(addy => !string.IsNullOrEmpty(addy)))
            {
                concatedAddress += addressLine + ", ";
            }

            if (concatedAddress.Length >= 2)
            {
                concatedAddress = concatedAddress.Substring(0, concatedAddress.Length - 2);
            }

            return concatedAddress;
        }

        /// <summary>
        /// Adds policy id and insured name fields to an address for policy address edits.
        /// </summary>
        public class PolicyAddress : Address
        {
            public string PolicyId = default!;
            public string InsuredName = default!;
        }
    }
}
