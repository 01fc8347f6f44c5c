/*
 * Code-behind for a page that lists a policyholder's pending payments and lets them cancel one. On
 * init it reads the cascading auth state to get the policy holder and logged-in user, and disables
 * controls for customer-service users. After the first render it loads the payment list from the
 * API, keeps only headers with status "A" or "Q", and re-renders. ConfirmCancelPayment stores the
 * chosen id and opens the modal, and CancelPayment sends the cancel request and drops that payment
 * locally on success. Token failures set AppState.IsTimedOut, while other errors are logged to
 * Application Insights and shown through Gnome.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using My.AppMain.Components;
using My.AppMain.Interfaces;
using My.AppMain.Models.Okta;
using My.AppMain.Services;
using My.Shared.Infrastructure;
using My.Shared.Models;
using System.Linq;
using System.Text.Json;

namespace My.AppMain.Pages
{
    public class PendingPaymentsBase : ComponentBase
    {
        [CascadingParameter]
        public Task<AuthenticationState> AuthState { get; set; }       
        [Inject]
        private IAPIService APIService { get; set; }  
        [Inject]
        protected IGlobalVariables GlobalVariables { get; set; }
        [Inject]
        private BlazorApplicationInsights.Interfaces.IApplicationInsights AppInsights { get; set; }
        [Inject]
        private IAppState AppState { get; set; }

        /// <summary>
        /// Set in OnInitializedAsync and only read there to decide IsDisabled.
        /// </summary>
        private IOktaLoggedInUser oktaUser;
        protected IAppUser? PolicyHolder { get; set; }
        protected PageGnome Gnome { get; set; }
        /// <summary>
        /// Starts as an empty PaymentInq so it is not null before the first API response arrives.
        /// </summary>
        public PaymentInq pendingPayments { get; set; } = new PaymentInq();
        /// <summary>
        /// Opened by ConfirmCancelPayment, closed by Cancel, and always closed again in
        /// CancelPayment's finally block.
        /// </summary>
        public bool showCancelPaymentModal = false ;       
        public bool SelectPaymentMethod { get; set; } = false;       
        /// <summary>
        /// Carries the payment id from ConfirmCancelPayment to CancelPayment; an empty value makes
        /// CancelPayment show an error instead of calling the API.
        /// </summary>
        public string selectedPaymentToCancel = string.Empty;
        public bool QuadeToUser { get; set; } = false;
        public bool IsDisabled { get; set; }
        protected override async Task OnInitializedAsync()
        {
            // Both awaits read the same cascading task, so PolicyHolder and oktaUser come from the
            // same authentication state.
            var authState = await AuthState;
            PolicyHolder = authState.User.ToPolicyHolder();
            var user = await AuthState;
            oktaUser = user.User.ToLoggedInUser();
            IsDisabled = oktaUser.LoggedInUser.InRoleCustomerService ? true : false;
        }
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // Later renders return at once, so the list is fetched only once per page instance.
            if (!firstRender)
                return;
                
            Gnome.HideError();
            Gnome.StartWaiting();
            try
            {
                if (!string.IsNullOrWhiteSpace(PolicyHolder.NORRIVANClientId))
                {
                    // This result is replaced straight away, because LoadPendingPayments calls the
                    // same endpoint again and keeps its own filtered result.
                    pendingPayments = await APIService.GetPaymentInqList(PolicyHolder.NORRIVANClientId);

                    // A re-render is requested only when headers came back; with a null or empty
                    // header list nothing else happens here.
                    if (await LoadPendingPayments())
                    {
                        StateHasChanged();
                    }
                }
                else
                {                      
                    // A blank or whitespace client id shows this error and no API call is made.
                    Gnome.ShowError("There was a problem processing your policy.", "Please refresh the page or contact us for assistance.");
                }
            }
            catch (APINotAcceptableException ex)
            {               
                // The contact line is HTML with a mailto link built from
                // GlobalVariables.ContactInfo.
                Gnome.ShowError("There was a problem processing your policy.", $" Please contact customer service at {GlobalVariables.ContactInfo.CustomerServicePhone} or email <a href = \"mailto:{GlobalVariables.ContactInfo.CustomerServiceEmail}\">{GlobalVariables.ContactInfo.CustomerServiceEmail}</a>.");
            }
            catch (AccessTokenNotAvailableException ex)
            {
                // Both token failures set the timed-out flag and notify listeners before logging,
                // and no Gnome error is shown for them.
                AppState.IsTimedOut = true;
                AppState.NotifyStateChanged();
                await AppInsights.TrackError(ex, "Access token expired.");
            }
            catch (APIUnauthorizedException ex)
            {
                AppState.IsTimedOut = true;
                AppState.NotifyStateChanged();
                await AppInsights.TrackError(ex, "Access token expired.");
            }
            catch (Exception ex)
            {               
                await AppInsights.TrackError(ex, $"An error occurred while retieving pending payment details for Client id : {PolicyHolder.NORRIVANClientId}.");
                Gnome.ShowError();
            }
            finally
            {
                // Runs on every path, so the waiting indicator is cleared even after an exception.
                Gnome.StopWaiting();
            }           
        }

        /// <summary>
        /// Returns true whenever the API sent a non-empty header list, even if filtering leaves
        /// nothing. Example: statuses A, X, Q become A, Q and return true; statuses X, X become an
        /// empty list and still return true; a null or empty list returns false.
        /// </summary>
        private async Task<bool> LoadPendingPayments()
        {
            var pendingPaymentsFound = false;
            pendingPayments = await APIService.GetPaymentInqList(PolicyHolder.NORRIVANClientId);
          
            if (pendingPayments.PaymentInqHeaderList != null && pendingPayments.PaymentInqHeaderList.Count > 0)
            {
                string[] validStatuses = { "A", "Q" };
                // Only the header list is filtered; the detail list is kept as returned.
                pendingPayments.PaymentInqHeaderList = pendingPayments.PaymentInqHeaderList.Where(item => validStatuses.Contains(item.Status)).ToList();
                pendingPaymentsFound = true;
            }            

            return pendingPaymentsFound;
        }  
        /// <summary>
        /// Closes the modal but leaves selectedPaymentToCancel set; the next ConfirmCancelPayment
        /// or CancelPayment replaces or clears it.
        /// </summary>
        protected void Cancel()
        {
            showCancelPaymentModal= false;
        }
        protected void ConfirmCancelPayment(string paymentId)
        {
            selectedPaymentToCancel = paymentId;
            showCancelPaymentModal = true;
        }
        protected async Task CancelPayment()
        {
            Gnome.HideError();
            Gnome.StartWaiting();

            try
            {
                if (!string.IsNullOrWhiteSpace(selectedPaymentToCancel))
                {
                    var cancelRequest = new CancelPaymentRequest
                    {
                        PaymentId = selectedPaymentToCancel,
                        ClientId = PolicyHolder.NORRIVANClientId,
                    };

                    // A false result leaves both lists untouched and shows no error.
                    var cancelSuccessful = await APIService.CancelPayment(cancelRequest);

                    if (cancelSuccessful)
                    {
                        // Header and detail rows are both removed by payment id, so the page shows
                        // the cancellation without reloading.
                        pendingPayments.PaymentInqHeaderList.RemoveAll(p => p.PaymentId == selectedPaymentToCancel);
                        pendingPayments.PaymentInqDetailList.RemoveAll(p => p.PaymentId == selectedPaymentToCancel);
                        StateHasChanged();
                    }
                }
                else
                {                    
                    Gnome.ShowError("There was a problem updating your payment information.", "No payment id was specified.  Please refresh the page or contact us for assistance.");
                }
            }
            catch (APINotAcceptableException ex)
            {
                // The inner exception message is read as JSON, and its "content" string becomes
                // the start of the message. If content is blank, only the contact text is shown.
                var parsed = JsonDocument.Parse(ex.InnerException.Message);
                string content = parsed.RootElement.GetProperty("content").GetString();
                string errorMessage = string.Empty;
                if (!string.IsNullOrWhiteSpace(content))
                {
                    errorMessage = content;
                }

                errorMessage = errorMessage + $" Please contact customer service at {GlobalVariables.ContactInfo.CustomerServicePhone} or email <a href = \"mailto:{GlobalVariables.ContactInfo.CustomerServiceEmail}\">{GlobalVariables.ContactInfo.CustomerServiceEmail}</a>.";
                                 
                Gnome.ShowError("There was a problem updating your payment information.", errorMessage);
            }
            catch (AccessTokenNotAvailableException ex)
            {
                AppState.IsTimedOut = true;
                AppState.NotifyStateChanged();
                await AppInsights.TrackError(ex, "Access token expired.");
            }
            catch (APIUnauthorizedException ex)
            {
                AppState.IsTimedOut = true;
                AppState.NotifyStateChanged();
                await AppInsights.TrackError(ex, "Access token expired.");
            }
            catch (Exception ex)
            {               
                await AppInsights.TrackError(ex, $"An error occurred while cancelling payment for payment id : {selectedPaymentToCancel} and Client id : {PolicyHolder.NORRIVANClientId}.");
                Gnome.ShowError();
            }
            finally
            {
                // Whatever the outcome, the modal closes and the selected id is cleared, so a
                // later CancelPayment cannot reuse it.
                showCancelPaymentModal = false;
                selectedPaymentToCancel = string.Empty;
                Gnome.StopWaiting();
            }
        }
    }
}
