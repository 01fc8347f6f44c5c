/*
 * Runs a multi-step payment page where a signed-in policy holder picks policies with an amount
 * due, chooses or manages a payment method, and then either pays one policy today through a
 * JavaScript payment widget or submits a scheduled payment or same-day per-policy payments through
 * the API service. OnAfterRenderAsync reads the query string and the user's role, then
 * GetPolicyDetails loads policies, wallet profiles and contact data and fills SPayment. SPayment
 * is the shared list that ItemChanged, ToggleSelectAll, GetAmountDue and the request builders all
 * read. The flags selectPolicies, SelectPaymentMethod, ConfirmPayment and ThanksScreen choose the
 * visible step; ToggleScreens and PaySelectPolicies switch them. The widget reports back through a
 * JS-invokable callback. For e-delivery policies a registration link is built and notes are
 * written once payment completes.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.JSInterop;
using My.AppMain.Components;
using My.AppMain.Infrastructure;
using My.AppMain.Interfaces;
using My.AppMain.Models.Okta;
using My.AppMain.Services;
using My.Shared;
using My.Shared.Infrastructure;
using My.Shared.Models;
using BlazorApplicationInsights.Interfaces;
using System.Globalization;
using System.Web;


namespace My.AppMain.Pages
{
    /// <summary>
    /// Component state is spread across fields and properties declared throughout the class. Most
    /// of them are public, and the handlers below read and write them in place rather than passing
    /// values between calls.
    /// </summary>
    public class SchedulePaymentBase : ComponentBase
    {
        /// <summary>
        /// Awaited once, on first render. Its claims give the logged-in user, the customer-service
        /// role check and the policy holder used for client ids and contact lookups.
        /// </summary>
        [CascadingParameter]
        public Task<AuthenticationState> AuthState { get; set; }
        [Inject] protected IGlobalVariables GlobalVariables { get; set; }
        [Inject] private IAPIService APIService { get; set; }
        [Inject] private IApplicationInsights AppInsights { get; set; }
        [Inject] private IDataCache DataCache { get; set; }

        /// <summary>
        /// Shared error and wait display. Handlers call ShowError on failure and HideError at the
        /// start of selection changes, and PaySelectPolicies calls StopWaiting when it finishes.
        /// </summary>
        protected PageGnome Gnome { get; set; }
        /// <summary>
        /// Only its PolicyID is read, as the policy value on the wallet-session tracking event.
        /// </summary>
        protected MakePaymentValidate CustomerDetails = new();
        protected SendEmailConfirmation sendEmailConfirmation;

        [Inject] protected ISegment Segment { get; set; }
        [Inject] protected IJSRuntime JS { get; set; }

        protected IAppUser PolicyHolder { get; set; }

        /// <summary>
        /// The imported module exposes makePayment and manageWallet. PaySelectPolicies and
        /// ManagePayment call these to open the payment widget inside the referenced element.
        /// </summary>
        private const string JAVASCRIPT_PATH = "./_content/My.AppMain/js/OneInc.r.js";
        private IJSObjectReference module;
        /// <summary>
        /// Handed to the JavaScript module so the widget can call the JSInvokable callback on this
        /// component instance.
        /// </summary>
        private DotNetObjectReference<SchedulePaymentBase> objectReference;
        /// <summary>
        /// Collects the payment-type-changed and unloaded events received from the widget.
        /// </summary>
        protected List<string> logEvents = new();
        protected ElementReference OneIncDiv;
        protected FeatureFlags Features;

        /// <summary>
        /// Creates the callback reference first, then imports the module. Both must exist before
        /// the widget can be opened.
        /// </summary>
        protected override async void OnInitialized()
        {
            objectReference = DotNetObjectReference.Create(this);
            module = await JS.InvokeAsync<IJSObjectReference>("import", JAVASCRIPT_PATH);
        }




        /// <summary>
        /// Loads the page once. A missing or "0" policyId shows every policy for the resolved
        /// client. A specific policyId loads the list and preselects that policy, but only for
        /// users outside the customer-service role.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {

            // Later renders, including those caused by StateHasChanged below, return here so the
            // API calls run only once per page instance.
            if (!firstRender)
                return;


            try
            {
                PageTitle = "Schedule-Payments";
                this.isLoading = true;
                var user = await AuthState;
                oktaUser = user.User.ToLoggedInUser();
                // True for any customer-service user. Such users are kept from paying or
                // scheduling on several paths below.
                QuadeToUser = oktaUser.LoggedInUser.InRoleCustomerService ? true : false;
                var paymentinfo = new SchedulepaymentInfo();
                var myUri = new Uri(NavigationManager.Uri);
                var parsedQueryString = HttpUtility.ParseQueryString(myUri.Query);
                // The query value replaces whatever the PolicyID parameter held. A missing key
                // gives null, which the next check treats like "0".
                PolicyID = parsedQueryString["policyId"];
                if (PolicyID == "0" || PolicyID == null)
                {
                    string path = new Uri(NavigationManager.Uri).Query;
                    // An epolId from an e-delivery link makes GetPolicyDetails mark that policy as
                    // checked and set IsEdelivery.
                    edeliveryPolicyId = HttpUtility.ParseQueryString(path).Get("epolId");

                    if (oktaUser != null && oktaUser.LoggedInUser != null && oktaUser.LoggedInUser.Exists && oktaUser.LoggedInUser.InRoleCustomerService)
                    {
                        // A customer-service user acts for an impersonated customer. Without one
                        // that carries a NORRIVAN client id, there is no client to load, so the
                        // user is redirected to the customer search.
                        if (!oktaUser.ImpersonatedUser.Exists || !oktaUser.ImpersonatedUser.HasNORRIVANClientId)
                        {
                            NavigationManager.NavigateTo("/find-customer");
                            isLoading = false;
                            return;
                        }
                        else
                        {
                            // Loads the impersonated client's policies. contactSummary is filled
                            // inside GetPolicyDetails, which is why there is no separate
                            // OwnerContact call here.
                            clientId = oktaUser.ImpersonatedUser.NORRIVANClientId;
                            PolicyHolder = user.User.ToPolicyHolder();
                            await GetPolicyDetails(clientId, oktaUser.ImpersonatedUser.UserName);
                            isLoading = false;
                            StateHasChanged();
                            return;
                        }
                    }
                    else
                    {
                        PolicyHolder = user.User.ToPolicyHolder();
                        clientId = QuadeToUser ? oktaUser.ImpersonatedUser.NORRIVANClientId : PolicyHolder.NORRIVANClientId;
                        // OwnerContact is requested here and again inside GetPolicyDetails. The
                        // later result is the one left in contactSummary.
                        contactSummary = await APIService.OwnerContact(clientId, PolicyHolder.UserName);
                        await GetPolicyDetails(clientId, PolicyHolder.UserName);
                        isLoading = false;
                        StateHasChanged();
                        return;
                    }
                }

                // With a specific policy requested, customer-service users get only an info
                // message. Nothing is loaded, so SPayment stays empty.
                if (QuadeToUser)
                {
                    Gnome.ShowError("Info: ", "Quadeto user can't make payment");
                }
                else
                {
                    PolicyHolder = user.User.ToPolicyHolder();
                    // This branch runs only when QuadeToUser is false, so the ternary always picks
                    // the policy holder's own client id.
                    clientId = QuadeToUser ? oktaUser.ImpersonatedUser.NORRIVANClientId : PolicyHolder.NORRIVANClientId;
                    contactSummary = await APIService.OwnerContact(clientId, PolicyHolder.UserName);
                    await GetPolicyDetails(clientId, PolicyHolder.UserName);
                    isLoading = false;
                    StateHasChanged();
                    return;
                }

            }
            catch (AccessTokenNotAvailableException exception)
            {
                // An expired or unavailable token marks the shared app state as timed out and
                // notifies its listeners, rather than showing the error banner.
                AppState.IsTimedOut = true;
                AppState.NotifyStateChanged();
                await AppInsights.TrackError(exception, "Access token expired.");
            }
            catch (APIUnauthorizedException apiEx)
            {
                AppState.IsTimedOut = true;
                AppState.NotifyStateChanged();
                await AppInsights.TrackError(apiEx, "Access token expired.");
            }
            catch (Exception ex)
            {
                // Other failures are logged with the client id, which is still null if the failure
                // came before it was set, and the generic error banner is shown.
                await AppInsights.TrackError(ex, $"An error occurred while processing payment for clientId :  {clientId}.");
                Gnome.ShowError();
            }
            finally
            {
                // Runs on every exit, including the early returns that already cleared the flag,
                // so the loading state never stays on after this method.
                isLoading = false;
            }
        }

        /// <summary>
        /// Fetches the policy list, wallet profiles and contact details, then appends one
        /// SchedulePayment per policy to SPayment. It fetches each policy's detail for its
        /// fee-waiver flag and fills TotalPayments with the payable entries. SPayment must be
        /// complete before the ItemChanged calls at the end, because ItemChanged searches that
        /// list.
        /// </summary>
        private async Task GetPolicyDetails(string clientId, string userName)
        {
            policySummaries = await APIService.PolicyList(clientId, true);
            norrivanClientId = clientId;
            profilesData = await APIService.CreditCardInfo(clientId);
            // True when any profile has zero funding entries. For example, profiles with 2 and 0
            // entries give true. PaySelectPolicies then sends FundingId "0", and ToggleScreens
            // later replaces it with the chosen method's FundId.
            hasEmptyOrNullFunding = profilesData.Profiles.Select(profile => profile.Funding).Any(funding => funding.Count <= 0);
            contactSummary = await APIService.OwnerContact(clientId, userName);

            // Seeds the request's email with the owner contact email. PaySelectPolicies keeps this
            // value when it fills the rest of the request.
            SchedulePolicyPay.Email = contactSummary.Email;

            foreach (var item in policySummaries)
            {
                // The policy named in the e-delivery link supplies the drawer and status later
                // sent with WriteIRNote.
                if (!string.IsNullOrWhiteSpace(edeliveryPolicyId) && edeliveryPolicyId == item.PolicyID)
                {
                    IsEdelivery = true;
                    edeliveryPolicyIrDrawer = item.ImageRightDrawer;
                    edeliveryPolicyStaus = item.StatusCode;
                }

                // Each row wraps one policy summary. Only the policy from the e-delivery link
                // starts out checked.
                var payments = new SchedulePayment
                {
                    IsChecked = (!string.IsNullOrWhiteSpace(edeliveryPolicyId) && edeliveryPolicyId == item.PolicyID) ? true : false,
                    policySummary = item
                };
                // Rows are appended in the order of the policy list, and the per-policy requests
                // below follow that order.
                SPayment.Add(payments);



            }

            // The detail requests are awaited one after another, so load time grows with the
            // number of policies.
            foreach (SchedulePayment schedulePayment in SPayment)
            {
                // One detail request per policy; each policy keeps its own fee waiver indicator.
                policyDetail = await APIService.PolicyDetail(schedulePayment.policySummary.PolicyID);

                schedulePayment.WavFeeInd = policyDetail.WavFeeInd;

                var schedule = schedulePayment;

                // Only rows with PaymentAllowed "Y" and a positive amount due count as payable.
                // For example, dues of 120, 0 and 45 where the 45 row has PaymentAllowed "N" leave
                // only the 120 row.
                if (schedule.policySummary.PaymentAllowed == "Y")
                {
                    if (schedule.policySummary.AmountDue > 0)
                    {
                        TotalPayments.Add(schedule);
                    }
                }
            }
            //When e-delivery link pased to payment page, select policy and enable next button.
            if (!string.IsNullOrWhiteSpace(edeliveryPolicyId) && !NoPaymentDue)
            {
                // NoPaymentDue is computed below, so at this point it does not reflect this load,
                // and any e-delivery id present selects its policy.
                ItemChanged(edeliveryPolicyId, true);
            }
            else if (TotalPayments.Count == 1 && PolicyID == "0") //Select the policy automatically if there is only one policy available for payments.
            {
                // Only with policyId "0" and exactly one payable row is that row selected
                // automatically. A missing policyId is null, not "0", so it skips this.
                ItemChanged(TotalPayments.Select(o => o.policySummary.PolicyID).First(), true);
            }

            // True only when no policy at all has a positive amount due.
            NoPaymentDue = !(policySummaries.Any(r => r.AmountDue > 0));        // Added to enable next button
            // Sums the amount due over every policy, including rows that are not payable and
            // negative amounts, not just the selected ones.
            TotalAmtDue = policySummaries.Sum(r => r.AmountDue);

            selectPolicies = true;
            //Only Policies with Amount due can be selected for payment 
            selectedDate = policySummaries.Any(o => o.AmountDue > 0) ? DateTime.Now : policySummaries.Select(o => o.PremiumDueDate).FirstOrDefault();

            // Any value other than "0" is selected, null included. ItemChanged ignores a null id
            // after hiding the error and re-rendering.
            if (PolicyID != "0")
            {
                ItemChanged(PolicyID, true);
                selectedDate = DateTime.Now;
            }
        }


        public bool isLoading;
        /// <summary>
        /// Date picked for payment. Dates after CurrentDt schedule a payment; the same day pays
        /// each policy immediately.
        /// </summary>
        public DateTime selectedDate = DateTime.Now;
        public string minDate;
        /// <summary>
        /// Upper bound for the date picker, as yyyy-MM-dd text. ToggleSelectAll and ItemChanged
        /// recompute it from premium due dates.
        /// </summary>
        public string maxDate;
        /// <summary>
        /// Set before any submit await. A scheduled payment that is rejected or throws clears it
        /// again; same-day failures leave it set.
        /// </summary>
        public bool disableSubmit;
        public bool selectAll;

        public PolicyBankData policyBankData;
        public WalletData profilesData;
        public SchedulepaymentInfo SelectedForPolicyPay;
        public List<PaymentDetailPolicies> paymentDetailsModel = new List<PaymentDetailPolicies>();
        /// <summary>
        /// Captured when the component is created and never refreshed. ToggleScreens compares
        /// selectedDate's date against it.
        /// </summary>
        public DateTime CurrentDt = DateTime.Now;
        public string comma = String.Empty;
        /// <summary>
        /// Switched to the plural form when more than one confirmation number is shown.
        /// </summary>
        public string confirmationMsg = "number is ";
        /// <summary>
        /// Filled by the same-day submit path with one entry per policy payment that returned a
        /// confirmation.
        /// </summary>
        public List<PaidConfirmation> PaymentConfirmation = new List<PaidConfirmation>();

        IOktaLoggedInUser oktaUser;


        /// <summary>
        /// Checking adds every unchecked row with a positive due to the selection. Unchecking
        /// clears all rows, the running amount and the selection list. Both paths reset the date to
        /// today, and Next is enabled only when the running amount is positive.
        /// </summary>
        public void ToggleSelectAll(bool isChecked)
        {
            Gnome.HideError();
            StateHasChanged();
            if (isChecked == true)
            {
                //Setting Amount due
                foreach (var itemPolicy in SPayment)
                {
                    if (itemPolicy.policySummary.AmountDue > 0 && !itemPolicy.IsChecked)
                    {
                        // Adds onto the current total, so rows already checked stay counted. For
                        // example, 50 already selected plus unchecked rows of 70 and 30 gives 150.
                        SelectedPoliciesAmountDue = SelectedPoliciesAmountDue + itemPolicy.policySummary.AmountDue;
                        IsDisabled = false;
                        itemPolicy.IsChecked = true;
                        selectedPolicies.Add(itemPolicy);
                    }
                }

                // Scans every row, not just the checked ones. CalculateTotalDays(dueDate, now) is
                // the number of days past due, so a premium due 35 days ago gives 35.
                if (SPayment.Select(item => new
                {
                    Item = item,
                    Days = CalculateTotalDays(item.policySummary.PremiumDueDate, DateTime.Now)
                }).Where(x => x.Days >= 30).ToList().Any())
                {
                    // Any policy at least 30 days past due limits the picker to today.
                    maxDate = DateTime.Now.ToString("yyyy-MM-dd");
                }
                else if (SPayment.Select(item => CalculateTotalDays(item.policySummary.PremiumDueDate, DateTime.Now)).ToList().Count > 0)
                {
                    // Otherwise the limit is 30 days after the earliest premium due date. For
                    // example, if the earliest is due 5 days from now, the latest pickable date is
                    // 35 days from now.
                    maxDate = SPayment.Min(o => o.policySummary.PremiumDueDate).AddDays(30).ToString("yyyy-MM-dd");
                }
                selectedDate = DateTime.Now.Date;


            }
            else
            {
                foreach (var itemPolicy in SPayment)
                {
                    itemPolicy.IsChecked = false;
                }
                SelectedPoliciesAmountDue = 0;
                maxDate = DateTime.Now.ToString("yyyy-MM-dd");
                IsDisabled = true;
                selectedPolicies = new List<SchedulePayment>();
                selectedDate = DateTime.Now.Date;
            }
            //Enable next button of selected policyID less than or equals to zero
            IsDisabled = SelectedPoliciesAmountDue > 0 ? false : true;
            StateHasChanged();
        }

        /// <summary>
        /// The fund id picked here is sent as FundingId on a scheduled payment and as FundAcctId on
        /// each same-day payment.
        /// </summary>
        public void OnPaymentMethodChanged(string fundID)
        {
            SelectedFundID = fundID;
        }
        /// <summary>
        /// Switches the visible step by name, recomputing the selected amount from the checked
        /// rows. On "SubmitPayment" it sends either one scheduled request or one payment per
        /// policy. Unknown names only re-render.
        /// </summary>
        public async void ToggleScreens(string screen)
        {
            Gnome.HideError();
            StateHasChanged();
            if (screen == "selectPolicies")
            {
                selectPolicies = true;
                SelectPaymentMethod = ConfirmPayment = false;
                SelectedPoliciesAmountDue = SPayment.Where(p => p.IsChecked).Sum(o => o.policySummary.AmountDue);//Setting the premium amount
            }
            else if (screen == "SelectPaymentMethod")
            {
                selectPolicies = false;
                SelectPaymentMethod = true;
                ConfirmPayment = false;
                SelectedPoliciesAmountDue = SPayment.Where(p => p.IsChecked).Sum(o => o.policySummary.AmountDue); //Settings the premium amount with convenience fees
                StateHasChanged();
            }
            else if (screen == "ConfirmPayment")
            {
                // Matches on LastfourDigit. The first method with that value wins, and the result
                // is null when nothing matches.
                SelectedForPolicyPay = schedulepaymentInfos.Where(IsSelectedPaymentMethod).FirstOrDefault();
                SelectedPoliciesAmountDue = SPayment.Where(p => p.IsChecked).Sum(o => o.policySummary.AmountDue); //Settings the premium amount with convenience fees

                selectPolicies = false;
                SelectPaymentMethod = false;
                // "0" comes from PaySelectPolicies when some profile has no funding. The chosen
                // method's FundId takes its place.
                if (SchedulePolicyPay.FundingId == "0")
                {
                    SchedulePolicyPay.FundingId = SelectedForPolicyPay.FundId;
                }
                ConfirmPayment = true;

                StateHasChanged();
            }
            else if (screen == "SubmitPayment")
            {


                // Submit is disabled before any await so the payment cannot be sent twice; only a
                // scheduled payment that failed enables it again.
                disableSubmit = true;
                StateHasChanged();

                try
                {

                    // A later date sends one scheduled request, and the same date pays each policy
                    // now. An earlier date sends nothing, and submit stays disabled.
                    if (selectedDate.Date > CurrentDt.Date)
                    {
                        PayingOnline = false;
                        SchedulePolicyPay.ScheduleDate = selectedDate.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
                        // The fee is included only when the payment is not e-delivery and the
                        // method is not a bank account. For example, for card dues of 100 (waived)
                        // and 50 (not waived), GetAmountDue(true) gives the currency text for
                        // 153.95.
                        var amount = (!IsEdelivery ? (SelectedForPolicyPay.BankAccType != "Bank" ? GetAmountDue(true) : GetAmountDue(false)) : GetAmountDue(false));

                        // The currency text is read back in the culture that wrote it, so the API
                        // gets a bare number, for example "$1,203.95" becomes "1203.95".
                        SchedulePolicyPay.TotalAmtDue = double.Parse(amount, NumberStyles.Currency, CultureInfo.CurrentCulture).ToString("F2", CultureInfo.GetCultureInfo("en-US"));
                        // Overwrites the FundingId set on the confirm step with the fund id last
                        // picked through OnPaymentMethodChanged.
                        SchedulePolicyPay.FundingId = SelectedFundID;
                        // A false result shows the error and enables submit again, so the user can
                        // retry the scheduled request.
                        if (await APIService.SchedulePayment(SchedulePolicyPay))
                        {
                            ThanksScreen = true;
                            ConfirmPayment = false;
                        }
                        else
                        {
                            Gnome.ShowError();
                            disableSubmit = false;
                        }
                    }
                    else
                    {
                        if (selectedDate.Date == CurrentDt.Date)
                        {
                            PayingOnline = false;
                            // Every per-policy order uses the enrollment id of the first wallet
                            // profile.
                            var profiles = profilesData.Profiles.Select(o => o.EnrollmentId);
                            var profileId = profiles.FirstOrDefault();
                            foreach (var item in paymentDetailsModel)
                            {
                                var policyNo = item.PolicyNumber;
                                var amt = item.Amount;
                                // The local Edelivery holds the matching row's WavFeeInd, not an
                                // e-delivery flag.
                                var Edelivery = SPayment.Where(r => r.policySummary.PolicyID == item.PolicyNumber).Select(r => r.WavFeeInd).FirstOrDefault();
                                // empId is the amount plus the policy's processing fee only for a
                                // non-bank method, outside e-delivery, with WavFeeInd "N". For
                                // example, 80 with a 3.95 fee gives 83.95.
                                var empId = (!IsEdelivery ? (SelectedForPolicyPay.BankAccType == "Bank" ? amt : (Edelivery == "N" ? amt + item.ProcessingFee : amt)) : amt);
                                // The displayed and emailed amount uses two decimals in en-US
                                // format, so a card payment with a fee shows the fee-inclusive
                                // total.
                                var totalAmt = (SelectedForPolicyPay.BankAccType == "Bank" ? amt.ToString("F2", CultureInfo.GetCultureInfo("en-US")) : empId.ToString("F2", CultureInfo.GetCultureInfo("en-US")));
                                // The Amount sent equals the policy amount on every branch,
                                // because empId equals amt whenever the method is a bank.
                                // CustomerFee carries the fee decision. For example, a card with
                                // 80 due and WavFeeInd "N" sends "80" with CustomerFee true.
                                var order = new SimpleMakePaymentRequest { BillingAccountId = policyNo, Amount = (SelectedForPolicyPay.BankAccType != "Bank") ? amt.ToString(CultureInfo.InvariantCulture) : empId.ToString(CultureInfo.InvariantCulture), FundAcctId = SelectedFundID, ProfileId = profileId, PayDate = (DateTime)selectedDate, CustomerFee = (!IsEdelivery ? (SelectedForPolicyPay.BankAccType == "Bank" ? false : (Edelivery == "N" ? true : false)) : false) };
                                var response = await APIService.SimpleMakePayment(order);
                                // An empty response adds no confirmation and shows no error, and
                                // the loop goes on to the next policy.
                                if (!string.IsNullOrEmpty(response))
                                {
                                    PaymentConfirmation.Add(new PaidConfirmation() { policyId = policyNo, ConfirmationNo = response, Amount = totalAmt });

                                    // After a successful payment on an e-delivery policy whose
                                    // status starts with P or equals C, the e-delivery fields are
                                    // pointed at this policy. WriteIRNote reads them, and the two
                                    // notes are written in order.
                                    if (item.Edelivery.ToUpper() == "Y" && (item.StatusCode.StartsWith("P") || item.StatusCode == "C"))
                                    {
                                        edeliveryPolicyId = item.PolicyNumber;
                                        edeliveryPolicyIrDrawer = item.ImageRightDrawer;
                                        edeliveryPolicyStaus = item.StatusCode;
                                        await WriteIRNote("EDELPAYMENT");
                                        await WriteIRNote("EDELCOMPLETE");
                                    }
                                }
                            }

                            // Confirmation emails go out only when a contact email exists.
                            // SendMultiPolicyEmail is async void, so the thanks screen does not
                            // wait for the sends.
                            if (!string.IsNullOrEmpty(contactSummary.Email))
                            {
                                SendMultiPolicyEmail(PaymentConfirmation);
                            }
                            // For example, two confirmations give "numbers are "; zero or one give
                            // "number is ".
                            confirmationMsg = (PaymentConfirmation.Count <= 1) ? "number is " : "numbers are ";
                            ThanksScreen = true;
                            ConfirmPayment = false;
                            StateHasChanged();
                        }

                    }

                }
                catch (AccessTokenNotAvailableException exception)
                {
                    // Token failures during submit mark the session as timed out. The submit
                    // button stays disabled in this case.
                    AppState.IsTimedOut = true;
                    AppState.NotifyStateChanged();
                    await AppInsights.TrackError(exception, "Access token expired.");
                }
                catch (APIUnauthorizedException apiEx)
                {
                    AppState.IsTimedOut = true;
                    AppState.NotifyStateChanged();
                    await AppInsights.TrackError(apiEx, "Access token expired.");
                }
                catch (Exception ex)
                {
                    await AppInsights.TrackError(ex, $"An error occurred while scheduling payment for clientId :  {clientId}.");
                    Gnome.ShowError();
                    // Only the scheduled path enables submit again after an error. The same-day
                    // path keeps it off.
                    if (selectedDate.Date > CurrentDt.Date)
                    {
                        disableSubmit = false;
                    }
                }


            }
            // Re-renders after every screen name, including names that matched no branch.
            StateHasChanged();

        }

        /// <summary>
        /// Formats any amount, zero included, as currency in the current culture. For example,
        /// 1203.95 becomes "$1,203.95" under en-US.
        /// </summary>
        public static string ConvertToCurrencyIfNotZero(double amount)
        {
            string formattedAmount = amount.ToString("C", CultureInfo.CurrentCulture);
            return formattedAmount;
        }

        /// <summary>
        /// Sets the checked state of the rows with this policy id and recomputes the selected
        /// amount from the payable checked rows. It updates selectedPolicies and the Next button,
        /// then limits the picker by how far the selected policies are past due. A null id only
        /// hides the error.
        /// </summary>
        public void ItemChanged(string item, bool isChecked)
        {
            Gnome.HideError();
            showNoPolicySelectedMessage = false;
            StateHasChanged();

            if (item != null)
            {
                //Mark "checked" for selected policyids  
                foreach (var selectedPolicy in SPayment.Where(o => o.policySummary.PolicyID == item))
                {
                    selectedPolicy.IsChecked = isChecked;//It is setting for intital PolicyID
                }

                // Only rows with PaymentAllowed "Y", a positive due and a check mark count. For
                // example, checked rows of 40 and -10 give 40.
                var totalDue = SPayment.Where(o => o.policySummary.PaymentAllowed == "Y" && o.policySummary.AmountDue > 0).Where(o => o.IsChecked).Sum(o => o.policySummary.AmountDue);

                var policies = SPayment.FirstOrDefault(o => o.policySummary.PolicyID == item);

                if (policies != null)
                {
                    if (isChecked == true)
                    {
                        selectedPolicies.Add(policies);

                        // A negative amount due, such as a credit of -20, keeps Next disabled.
                        // Zero or more enables it.
                        if (policies.policySummary.AmountDue >= 0)
                        {
                            SelectedPoliciesAmountDue = totalDue;
                            IsDisabled = false;
                        }
                        else
                        {
                            IsDisabled = true;
                        }
                    }
                    else
                    {
                        selectedPolicies.Remove(policies);
                        SelectedPoliciesAmountDue = totalDue;
                        // Unchecking any single policy also clears the select-all box.
                        selectAll = false;
                    }
                    StateHasChanged();

                    if (selectedPolicies.Count > 0)
                    {
                        List<int> pNode = new List<int>();
                        if (selectedPolicies.Count > 1)
                        {
                            foreach (var PolicyDueDate in selectedPolicies)
                            {
                                int totalDueDate = CalculateTotalDays(PolicyDueDate.policySummary.PremiumDueDate, DateTime.Now);
                                // More than 30 days past due on any selected policy limits the
                                // picker to today. Clearing pNode sends the code below to the
                                // today-only branch.
                                if (totalDueDate > 30)
                                {
                                    maxDate = DateTime.Now.ToString("yyyy-MM-dd"); //It will disable the date which is more than today's date
                                    selectedDate = DateTime.Now.Date;              //set default date
                                    StateHasChanged();
                                    pNode.Clear();
                                    break;
                                }
                                else
                                {
                                    pNode.Add(totalDueDate);
                                }

                            }
                            if (pNode.Count > 0)
                            {
                                selectedDate = DateTime.Now.Date;
                                // For example, selected premiums due 10 days ago and 5 days ahead
                                // give pNode [10, -5]. The earliest due date is the one 10 days
                                // ago, so the latest pickable date is 20 days from today.
                                maxDate = selectedPolicies.Min(o => o.policySummary.PremiumDueDate).AddDays(30).ToString("yyyy-MM-dd");
                            }
                            else
                            {
                                selectedDate = DateTime.Now.Date;
                                maxDate = DateTime.Now.ToString("yyyy-MM-dd");
                            }


                        }
                        else if (selectedPolicies.Count == 1)
                        {
                            var selectedPolicies1 = selectedPolicies.Select(o => o.policySummary.PremiumDueDate).FirstOrDefault();
                            var totalDueDate = CalculateTotalDays(selectedPolicies1, DateTime.Now);
                            // The single-policy case uses the same more-than-30-days rule: today
                            // only, or up to 30 days after its premium due date.
                            if (totalDueDate > 30)
                            {
                                selectedDate = DateTime.Now.Date;
                                maxDate = DateTime.Now.ToString("yyyy-MM-dd");
                            }
                            else if (totalDueDate <= 30)
                            {
                                selectedDate = DateTime.Now.Date;
                                maxDate = selectedPolicies1.AddDays(30).ToString("yyyy-MM-dd"); ;
                            }
                            StateHasChanged();
                        }

                    }
                    else
                    {
                        // With nothing selected, Next is disabled and the picker is limited to
                        // today.
                        IsDisabled = true;
                        selectedDate = DateTime.Now.Date;
                        maxDate = DateTime.Now.ToString("yyyy-MM-dd");
                    }

                    StateHasChanged();
                }
            }
        }

        /// <summary>
        /// Method is used to calculate total days
        /// </summary>
        /// <param name="startDate">From which date days are started</param>
        /// <param name="endDate">Date till</param>
        /// <returns></returns>
        public static int CalculateTotalDays(DateTime startDate, DateTime endDate)
        {
            // Time of day is dropped before subtracting. The result is positive when startDate is
            // earlier, so a start 3 days before the end gives 3, and a later start gives a
            // negative count.
            TimeSpan difference = endDate.Date - startDate.Date;
            return difference.Days; // Return the total number of days
        }

        /// <summary>
        /// Resets the e-delivery and single-payment flags, then rebuilds them from the checked
        /// rows. One policy paid today opens the widget. Any other choice builds per-policy details
        /// and moves to the payment method step. With nothing checked it only shows a message.
        /// </summary>
        public async void PaySelectPolicies()
        {
            IsEdelivery = false;
            IsSinglePayment = false;

            try
            {
                var selectedData = SPayment.Where(o => o.IsChecked).ToList();
                if (selectedData.Count > 0)
                {
                    List<string> PolicyList = new List<string>();

                    foreach (var item in SPayment)
                    {
                        if (item.IsChecked)
                        {
                            PolicyList.Add(item.policySummary.PolicyID);
                            // Ends as the last checked policy in list order. With a single policy
                            // checked, that is the policy GeneratePaymentRequests refers to.
                            PolicyIdToPay = item.policySummary.PolicyID;
                            // Checked policies marked for e-delivery with a status starting with P
                            // or equal to C set IsEdelivery. The first such policy fills the
                            // e-delivery fields unless a link already did, and its status is
                            // forced to "C".
                            if (item.policySummary.Edelivery.ToUpper() == "Y" && (item.policySummary.StatusCode.StartsWith("P") || item.policySummary.StatusCode == "C"))
                            {
                                IsEdelivery = true;

                                if (string.IsNullOrWhiteSpace(edeliveryPolicyId))
                                {
                                    edeliveryPolicyId = item.policySummary.PolicyID;
                                    edeliveryPolicyIrDrawer = item.policySummary.ImageRightDrawer;
                                    edeliveryPolicyStaus = "C";
                                }
                            }
                        }
                    }

                    if (IsEdelivery)
                    {
                        // Builds registrationLink before any payment path runs, using the policy
                        // holder's agent and contact data.
                        await GetRegistrationLink();
                    }

                    //1st condition is if selected checkbox element count is only one and that polcyid only should be allowed for oneInc payment
                    //2nd coondition is for checking same date for scheduling payment, if other date then next api call.

                    DateTime currentDate = DateTime.Now;

                    // Both dates are compared as yyyy-MM-dd text, so only the calendar day
                    // matters.
                    if (PolicyList.Count == 1 && selectedDate.ToString("yyyy-MM-dd") == currentDate.ToString("yyyy-MM-dd"))
                    {
                        if (QuadeToUser)
                        {
                            Gnome.ShowError("Info: ", "Quadeto user, can't schedule payment");
                        }
                        else
                        {

                            PayingOnline = true;

                            //Create Session.

                            await CreateWalletSession(profilesData.Profiles.FirstOrDefault().EnrollmentId);
                            // The session id comes from CreateWalletSession, which logs failures
                            // instead of throwing. A failed call leaves the previous session id in
                            // place.
                            oneIncData.customerId = profilesData.Profiles.FirstOrDefault().EnrollmentId;


                            // The widget request uses SelectedPoliciesAmountDue as both the
                            // minimum due and the balance.
                            paymentInfo = GeneratePaymentRequests(oneIncData);

                            // Opens the widget inside the referenced element. The payment result
                            // arrives later through the JSInvokable callback, not through this
                            // call.
                            await module.InvokeVoidAsync("makePayment", objectReference, OneIncDiv, paymentInfo);
                            if (IsEdelivery)
                            {
                                // E-delivery details for the holder's client are fetched after the
                                // widget opens.
                                eDeliveryDetails = await APIService.EDelivery(PolicyHolder.NORRIVANClientId, true);
                            }

                        }


                    }
                    else
                    {
                        PayingOnline = false;


                        if (QuadeToUser)
                        {
                            norrivanClientId = oktaUser.ImpersonatedUser.NORRIVANClientId;
                        }
                        else
                        {
                            norrivanClientId = PolicyHolder.NORRIVANClientId;
                        }

                        paymentDetailsModel = new List<PaymentDetailPolicies>();

                        foreach (var item in selectedData)
                        {

                            // Each detail request replaces the policyDetail field. A 3.95
                            // processing fee applies only outside e-delivery when the policy's
                            // WavFeeInd is "N".
                            policyDetail = await APIService.PolicyDetail(item.policySummary.PolicyID);
                            paymentDetailsModel.Add(new PaymentDetailPolicies
                            {
                                PolicyNumber = item.policySummary.PolicyID,
                                Amount = item.policySummary.AmountDue,
                                ProcessingFee = !IsEdelivery ? (policyDetail.WavFeeInd == "N" ? 3.95 : 0) : 0,
                                NameOfInsured = item.policySummary.InsuredName,
                                Edelivery = item.policySummary.Edelivery,
                                StatusCode = item.policySummary.StatusCode,
                                ImageRightDrawer = item.policySummary.ImageRightDrawer
                            });
                        }

                        // Rebuilds schedulepaymentInfos from the wallet and preselects its first
                        // entry.
                        GetBankDetails();

                        //information for schedule payment
                        SchedulePolicyPay.ClientId = norrivanClientId;
                        // With any profile lacking funding, "0" is sent so the confirm step fills
                        // it in. Otherwise the first profile's first funding id is used.
                        SchedulePolicyPay.FundingId = hasEmptyOrNullFunding ? "0" : profilesData.Profiles.Select(o => o.Funding.Select(r => r.FundingId).FirstOrDefault()).FirstOrDefault();
                        SchedulePolicyPay.EnrollmentId = profilesData.Profiles.Select(o => o.EnrollmentId).FirstOrDefault();
                        SchedulePolicyPay.Email = SchedulePolicyPay.Email;
                        // Uses the MM-dd-yyyy text of the picked date. A scheduled submit later
                        // replaces it with MM/dd/yyyy in the invariant culture.
                        SchedulePolicyPay.ScheduleDate = selectedDate.ToString("MM-dd-yyyy");
                        // Starts as the total over all policies. A scheduled submit replaces it
                        // with the selected amount as a bare number.
                        SchedulePolicyPay.TotalAmtDue = ConvertToCurrencyIfNotZero(TotalAmtDue);
                        // Invariant culture keeps a dot as the decimal separator, so 1203.5 is
                        // sent as "1203.5".
                        SchedulePolicyPay.PaymentAmts = paymentDetailsModel.Select(o => o.Amount.ToString(CultureInfo.InvariantCulture)).ToArray();
                        SchedulePolicyPay.PolicyIds = paymentDetailsModel.Select(o => o.PolicyNumber).ToArray();
                        // These bank fields and the CC account type are fixed values, whatever
                        // method is chosen on the next step.
                        SchedulePolicyPay.BankAccHolderName = "BankName";
                        SchedulePolicyPay.BankId = "Bank";
                        SchedulePolicyPay.BankBranchId = "99999";
                        // SelectedForPolicyPay is still null on a first pass; the method is
                        // chosen on the next screen.
                        SchedulePolicyPay.BankAccId = SelectedForPolicyPay?.LastfourDigit;
                        SchedulePolicyPay.BankAccType = "CC";
                        PayingOnline = false;
                        selectPolicies = false;
                        SelectPaymentMethod = true;

                        StateHasChanged();
                    }
                }
                else
                {
                    // Reached when no row is checked. The view is told to show the no-selection
                    // message.
                    showNoPolicySelectedMessage = true;
                }
            }
            catch (AccessTokenNotAvailableException exception)
            {
                AppState.IsTimedOut = true;
                AppState.NotifyStateChanged();
                await AppInsights.TrackError(exception, "Access token expired.");
            }
            catch (APIUnauthorizedException apiEx)
            {
                AppState.IsTimedOut = true;
                AppState.NotifyStateChanged();
                await AppInsights.TrackError(apiEx, "Access token expired.");
            }
            catch (Exception ex)
            {
                await AppInsights.TrackError(ex, $"An error occurred while processing Schedule for client id {norrivanClientId}.");
                Gnome.ShowError();
            }
            finally
            {
                // Runs on every exit, including handled errors and the widget path.
                Gnome.StopWaiting();
            }
        }


        /// <summary>
        /// Turns each wallet funding entry into a selectable method. Checking and Savings accounts
        /// become "Bank" entries whose LastfourDigit holds the bank account id. Every other entry
        /// becomes a card entry labelled with its card type only when that type is MasterCard or
        /// Visa.
        /// </summary>
        public void GetBankDetails()
        {
            schedulepaymentInfos = new List<SchedulepaymentInfo>();
            if (profilesData != null && profilesData.Profiles != null)
            {
                HashSet<string> bankAccountTypes = new HashSet<string> { "Checking", "Savings" };
                foreach (var profile in profilesData.Profiles)
                {
                    if (profile.Funding != null)
                    {
                        foreach (var funding in profile.Funding)
                        {
                            if (bankAccountTypes.Contains(funding.BankAccountType))
                            {

                                schedulepaymentInfos.Add(new SchedulepaymentInfo
                                {
                                    BankDetail = funding.BankName,
                                    EnrollmentId = funding.BankAccountId,
                                    FundId = funding.FundingId,
                                    BankName = funding.BankName,
                                    BankAccType = "Bank",
                                    LastfourDigit = funding.BankAccountId,
                                    AccountType = funding.BankAccountType
                                });
                            }
                            else
                            {
                                schedulepaymentInfos.Add(new SchedulepaymentInfo
                                {

                                    BankDetail = funding.CcType == "MasterCard" || funding.CcType == "Visa" ? funding.CcType : "",
                                    FundId = funding.FundingId,
                                    BankName = funding.BankName,
                                    BankAccType = funding.CcType,
                                    LastfourDigit = funding.CcLastFour,
                                    ExpireDt = funding.ExpirationDate
                                });
                            }
                        }
                    }
                }
            }

            if (schedulepaymentInfos.Count > 0)
            {
                // The first method is selected by default, which ToggleScreens and
                // HandleValidSubmit look up by LastfourDigit.
                selectedBankDetail = schedulepaymentInfos[0].LastfourDigit;
                SelectedFundID = schedulepaymentInfos[0].FundId;
            }
            StateHasChanged();
        }

        /// <summary>
        /// Method is to get the selected payment method
        /// </summary>
        public void HandleValidSubmit()
        {
            // Picks the first method whose LastfourDigit matches the current selection, or null
            // when none does.
            SelectedForPolicyPay = schedulepaymentInfos.Where(r => r.LastfourDigit == selectedBankDetail).FirstOrDefault();
        }

        #region OneInc Integration
        /// <summary>
        /// Builds the wallet request for the selected policies. The fee context comes from the
        /// policy being paid, which is the only one when it is called.
        /// </summary>
        public SchedulePay GeneratePaymentRequests(OneIncData data)
        {
            // The fee context depends on the paid policy's WavFeeInd. For example, outside
            // e-delivery "N" gives PaymentWithFee and "Y" gives PaymentWithoutFee. The holder name
            // comes from the first row in SPayment.
            return new SchedulePay
            {
                paymentCategory = "UserSelect",
                feeContext = IsEdelivery ? "PaymentWithoutFee" : (SPayment.Where(p => p.policySummary.PolicyID == PolicyIdToPay).Select(p => p.WavFeeInd).FirstOrDefault() == "Y" ? "PaymentWithoutFee" : "PaymentWithFee"),
                amountContext = "AmountDueOnly",
                minAmountDue = SelectedPoliciesAmountDue.ToString(CultureInfo.InvariantCulture),
                accountBalance = SelectedPoliciesAmountDue.ToString(CultureInfo.InvariantCulture),
                billingZip = "",
                billingAddressStreet = "",
                policyHolderName = SPayment.Select(p => p.policySummary.InsuredName).FirstOrDefault(),
                clientReferenceData1 = this.PolicyIdToPay,
                confirmationDisplay = true,
                customerId = data.customerId,
                accountGroupCode = "", //Set later in ADMIN.
                sessionId = data.sessionId
            };
        }

        /// <summary>
        /// Single-policy variant. It reads the policyDetail field, which holds whichever detail was
        /// fetched last, and refers to the query's PolicyID. Its amounts use the current culture's
        /// ToString.
        /// </summary>
        public SchedulePay GeneratePaymentRequest(OneIncData data)
        {
            return new SchedulePay
            {
                paymentCategory = "UserSelect",
                feeContext = IsEdelivery ? "PaymentWithoutFee" : (policyDetail.WavFeeInd == "Y" ? "PaymentWithoutFee" : "PaymentWithFee"),
                amountContext = "AmountDueOnly",
                minAmountDue = policyDetail.AmountDue.ToString(),
                accountBalance = policyDetail.FaceAmount.ToString(),
                billingZip = "",
                billingAddressStreet = "",
                policyHolderName = PolicyHolder.DisplayName,
                clientReferenceData1 = this.PolicyID,
                confirmationDisplay = true,
                customerId = data.customerId,
                accountGroupCode = "", //Set later in ADMIN.
                sessionId = data.sessionId
            };
        }


        /// <summary>
        /// Stores the new wallet session id for the widget request and sends an analytics event.
        /// Failures are logged and shown, not rethrown, so the caller carries on with the previous
        /// session id.
        /// </summary>
        protected async System.Threading.Tasks.Task CreateWalletSession(string enrollmentID)
        {
            try
            {
                var walletSession = await APIService.CreateWalletSession(enrollmentID);
                oneIncData.sessionId = walletSession.SessionId;
                await Segment.TrackEvent("Creating_WalletSession", new SegmentTrackData(null, null, CustomerDetails.PolicyID ?? "", $"SessionId : {walletSession.SessionId}"));
            }
            catch (AccessTokenNotAvailableException exception)
            {
                AppState.IsTimedOut = true;
                AppState.NotifyStateChanged();
                await AppInsights.TrackError(exception, "Access token expired.");
            }
            catch (APIUnauthorizedException apiEx)
            {
                AppState.IsTimedOut = true;
                AppState.NotifyStateChanged();
                await AppInsights.TrackError(apiEx, "Access token expired.");
            }
            catch (Exception ex)
            {
                await AppInsights.TrackError(ex, $"An error occurred while creating one inc session.");
                Gnome.ShowError();
            }
            StateHasChanged();
        }

        /// <summary>
        /// Events are matched by substring. "Payment Complete" moves to the thanks screen and sends
        /// the email. "Payment Type Changed" or "Unloaded" reloads the wallet so a changed method
        /// shows up.
        /// </summary>
        [JSInvokable]
        public async Task OneIncEventFired(string logEvent)
        {
            if (logEvent.ToString().Contains("Payment Complete"))
            {
                // Guards against a second completion event arriving while the first is still
                // awaiting. The flag is cleared once the screen update finishes, before the
                // e-delivery notes are written.
                if (isProcessing)
                {
                    return;// Return early if the flag is set
                }

                isProcessing = true;
                TotalPaidAmt = GetOneIncPaidData(logEvent);
                selectedDate = DateTime.Now.Date;
                // The screen change runs through InvokeAsync because the call arrives from
                // JavaScript interop, not from a component event.
                await InvokeAsync(() =>
                {
                    selectPolicies = false;
                    ConfirmPayment = false;
                    ThanksScreen = true;
                    PayingOnline = true;
                    IsSinglePayment = true;
                    if (!string.IsNullOrEmpty(contactSummary.Email))
                    {
                        // Uses the total parsed from the event, which includes the convenience
                        // fee. The send is async void and is not awaited.
                        SendEmailConfirmation(TotalPaidAmt);
                    }
                    StateHasChanged();
                });
                isProcessing = false;

                //Edelivery.
                if (IsEdelivery)
                {
                    await WriteIRNote("EDELPAYMENT");
                    await WriteIRNote("EDELCOMPLETE");
                }
            }
            else if (logEvent.ToString().Contains("Payment Type Changed") || logEvent.ToString().Contains("Unloaded"))
            {
                //clear cached wallet data so when back button will be clicked, updated payment method can be loaded.
                await DataCache.RemoveAsync<WalletData>();

                if (SelectPaymentMethod)
                {
                    // On the method step, the list is rebuilt. FundingId is filled from the first
                    // profile's SelectedFundingId only when it is null.
                    profilesData = await APIService.CreditCardInfo(clientId);

                    await InvokeAsync(() =>
                    {
                        GetBankDetails();
                        SchedulePolicyPay.FundingId = SchedulePolicyPay.FundingId == null ? profilesData.Profiles.Select(o => o.SelectedFundingId).FirstOrDefault() : SchedulePolicyPay.FundingId;
                        logEvents.Add(logEvent);
                    });
                    SelectPaymentMethod = true;
                    selectPolicies = false;
                    ConfirmPayment = false;
                    StateHasChanged();
                }
                else if (!ThanksScreen)
                {
                    // Before the thanks screen, the wallet is reloaded and the page returns to
                    // policy selection.
                    profilesData = await APIService.CreditCardInfo(clientId);

                    await InvokeAsync(() =>
                    {
                        GetBankDetails();
                        logEvents.Add(logEvent);
                    });
                    selectPolicies = true;
                    StateHasChanged();
                }
            }
        }

        /// <summary>
        /// Splits the event text on ", " and strips a fixed-length prefix from parts 1 to 4. For
        /// example, "Payment Complete, TransactionId: T1, PaymentAmount:100.00,
        /// ConvenienceFee:3.95, LastFour:1234" gives transaction T1 and the total "103.95". Fewer
        /// than five parts throws.
        /// </summary>
        public string GetOneIncPaidData(string logEvent)
        {
            string transactionIDPrefix = "TransactionId: ";
            string paymentAmountPrefix = "PaymentAmount:";
            string lastFourPrefix = "LastFour:";
            string ConvenienceFeePrefix = "ConvenienceFee:";
            var eventStr = logEvent.Split(", ");
            PaymentConfirmationTransId = eventStr[1].Substring(transactionIDPrefix.Length);
            paymentAmountPrefix = eventStr[2].Substring(paymentAmountPrefix.Length);
            ConvenienceFeePrefix = eventStr[3].Substring(ConvenienceFeePrefix.Length);
            selectedBankDetail = eventStr[4].Substring(lastFourPrefix.Length);
            // On the single-policy path the confirm screen may not have run, so nothing is selected yet.
            SelectedForPolicyPay ??= new SchedulepaymentInfo();
            SelectedForPolicyPay.LastfourDigit = selectedBankDetail;

            decimal paymentAmountDecimal = 0;
            decimal ConvenienceFeeDecimal = 0;
            // Amounts are read with a dot decimal separator. A part that fails to parse counts as
            // 0, so the total can omit it without an error.
            if (decimal.TryParse(paymentAmountPrefix, NumberStyles.Number, CultureInfo.InvariantCulture, out var paymentAmount))
            {
                paymentAmountDecimal = paymentAmount;
            }
            if (decimal.TryParse(ConvenienceFeePrefix, NumberStyles.Number, CultureInfo.InvariantCulture, out var ConvenienceFee))
            {
                ConvenienceFeeDecimal = ConvenienceFee;
            }

            return (paymentAmountDecimal + ConvenienceFeeDecimal).ToString();

        }

        /// <summary>
        /// Used on the confirm step to find the method whose LastfourDigit matches the current
        /// selection.
        /// </summary>
        private bool IsSelectedPaymentMethod(SchedulepaymentInfo r) => r.LastfourDigit == selectedBankDetail;

        /// <summary>
        /// Sums the checked rows and, when includeFee is true, adds 3.95 per row outside e-delivery
        /// unless WavFeeInd is "Y". A null flag counts as not waived. For example, 100 (Y) plus 50
        /// (N) gives "$153.95". The result is currency text that ToggleScreens parses back.
        /// </summary>
        public string GetAmountDue(bool includeFee)
        {
            Double amountDue = 0;

            foreach (var item in SPayment.Where(o => o.IsChecked).ToList())
            {
                var wavFee = 0.0;
                if (item.IsChecked)
                {
                    if (includeFee)
                        wavFee = IsEdelivery ? 0.0 : (item.WavFeeInd == "Y" ? 0.0 : 3.95);
                    amountDue += item.policySummary.AmountDue + wavFee;
                }
            }


            return ConvertToCurrencyIfNotZero(amountDue);
        }

        /// <summary>
        /// Sends one confirmation email for a widget payment. The policy id is the query value, or
        /// the first checked policy when that value is "0". Failures are logged only, with no error
        /// banner.
        /// </summary>
        public async void SendEmailConfirmation(string fees)
        {
            string selectedPolicyID = SPayment.Where(o => o.IsChecked).Select(o => o.policySummary.PolicyID).FirstOrDefault();
            try
            {
                await Segment.TrackEvent("Sending_payment_confirmation_email", new SegmentTrackData(null, null, PolicyID ?? "", null));
                SendEmailData sendEmailData = new SendEmailData();
                sendEmailData.CustomProperties = new List<CustomProperty>();
                sendEmailData.CustomProperties.AddRange(new List<CustomProperty>(){
                            new CustomProperty(){ Attribute = "confirmation_number", Value = PaymentConfirmationTransId },
                            new CustomProperty(){ Attribute = "amount_paid", Value = fees },
                            new CustomProperty(){ Attribute = "policy_id", Value = PolicyID == "0" ?selectedPolicyID : PolicyID},
                        });
                sendEmailData.PolicyId = PolicyID == "0" ? selectedPolicyID : PolicyID;
                sendEmailData.ClientId = "";
                sendEmailData.SendId = "";
                sendEmailData.ToEmail = contactSummary.Email;
                sendEmailData.EmailId = "";
                sendEmailData.FromEmail = "";

                await APIService.SendEmailMessage(sendEmailData);
                await Segment.TrackEvent("Payment_Confirmation_Email_Send", new SegmentTrackData(null, null, PolicyID ?? "", null));
            }
            catch (AccessTokenNotAvailableException exception)
            {
                AppState.IsTimedOut = true;
                AppState.NotifyStateChanged();
                await AppInsights.TrackError(exception, "Access token expired.");
            }
            catch (APIUnauthorizedException apiEx)
            {
                AppState.IsTimedOut = true;
                AppState.NotifyStateChanged();
                await AppInsights.TrackError(apiEx, "Access token expired.");
            }
            catch (Exception ex)
            {
                await AppInsights.TrackError(ex, "PaymentConfirmationEmail");
            }
        }

        /// <summary>
        /// Sends one email per confirmation, in order. The try surrounds the whole loop, so an
        /// exception stops the remaining emails.
        /// </summary>
        public async void SendMultiPolicyEmail(List<PaidConfirmation> paymentConfirmation)
        {
            try
            {
                foreach (var payment in paymentConfirmation)
                {
                    await Segment.TrackEvent("Sending_payment_confirmation_emails", new SegmentTrackData(null, null, payment.policyId ?? "", null));
                    SendEmailData sendEmailData = new SendEmailData();
                    sendEmailData.CustomProperties = new List<CustomProperty>();
                    sendEmailData.CustomProperties.AddRange(new List<CustomProperty>(){
                                new CustomProperty(){ Attribute = "confirmation_number", Value = payment.ConfirmationNo },
                                new CustomProperty(){ Attribute = "amount_paid", Value = payment.Amount },
                                new CustomProperty(){ Attribute = "policy_id", Value = payment.policyId},
                            });

                    sendEmailData.ClientId = "";
                    sendEmailData.SendId = "";
                    sendEmailData.ToEmail = contactSummary.Email;
                    sendEmailData.EmailId = "";
                    sendEmailData.FromEmail = "";
                    sendEmailData.PolicyId = payment.policyId;

                    await APIService.SendEmailMessage(sendEmailData);
                    await Segment.TrackEvent("Payment_Confirmation_Email_Send", new SegmentTrackData(null, null, payment.policyId ?? "", null));
                }

            }
            catch (AccessTokenNotAvailableException exception)
            {
                AppState.IsTimedOut = true;
                AppState.NotifyStateChanged();
                await AppInsights.TrackError(exception, "Access token expired.");
            }
            catch (Exception ex)
            {
                await AppInsights.TrackError(ex, "PaymentConfirmationEmails");
            }
        }

        /// <summary>
        /// Opens the widget's wallet manager with a fresh session for the first profile.
        /// Customer-service users only see a message. Only token failures are caught here, so other
        /// exceptions reach the caller.
        /// </summary>
        public async Task ManagePayment()
        {
            if (QuadeToUser)
            {
                Gnome.ShowError("Info: ", "Quadeto user, can't schedule payment");

            }
            else
            {
                try
                {
                    isLoading = true;
                    var walletSession = await APIService.CreateWalletSession(profilesData.Profiles.FirstOrDefault().EnrollmentId);

                    oneIncData.customerId = profilesData.Profiles.FirstOrDefault().EnrollmentId;
                    oneIncData.sessionId = walletSession.SessionId;
                    isLoading = false;
                    StateHasChanged();

                    await module.InvokeVoidAsync("manageWallet", objectReference, OneIncDiv, oneIncData);
                    StateHasChanged();
                }
                catch (AccessTokenNotAvailableException exception)
                {
                    AppState.IsTimedOut = true;
                    AppState.NotifyStateChanged();
                    await AppInsights.TrackError(exception, "Access token expired.");
                }
                catch (APIUnauthorizedException apiEx)
                {
                    AppState.IsTimedOut = true;
                    AppState.NotifyStateChanged();
                    await AppInsights.TrackError(apiEx, "Access token expired.");
                }
            }


        }
        /// <summary>
        /// Maps a bill type code to a display label. Any other code, null included, gives
        /// "Unknown".
        /// </summary>
        public string GetPaymentMethod(string billTypeCode)
        {
            switch (billTypeCode)
            {
                case "4":
                    return "Bank transfer";
                case "G":
                    return "PartnerPay";
                case "R":
                    return "Recurring credit card";
                case "1":
                    return "Direct bill";
                default:
                    return "Unknown";
            }
        }


        /// <summary>
        /// Rewrites six-character YYYYMM text as MM/YYYY. Empty input gives "", and any other
        /// length or non-numeric part gives "Invalid Date". The month is not range-checked, so "99"
        /// in the last two places is returned as 99/.
        /// </summary>
        public string FormatExpiryDate(string expireDt)
        {
            // Check if the input string is empty
            if (string.IsNullOrEmpty(expireDt))
            {
                return "";
            }

            // Check if the input string has a length of 6
            if (expireDt.Length != 6)
            {
                return "Invalid Date";
            }

            // Extract year and month components
            string yearPart = expireDt.Substring(0, 4); // Assuming the format is YYYYMM
            string monthPart = expireDt.Substring(4, 2); // Assuming the format is YYYYMM

            // Check if the parsing succeeds for both year and month components
            if (int.TryParse(yearPart, out int year) && int.TryParse(monthPart, out int month))
            {
                // Format the date as MM/YYYY
                return $"{monthPart}/{yearPart}";
            }
            else
            {
                return "Invalid Date";
            }
        }

        public double CalculateTotalProcessingFee()
        {
            // Zero for bank accounts and e-delivery, otherwise the sum of the per-policy fees. For
            // example, three policies with two unwaived fees give 7.90. SelectedForPolicyPay must
            // already be set.
            return ((SelectedForPolicyPay.BankAccType == "Bank") || IsEdelivery) ? 0 : paymentDetailsModel.Sum(item => item.ProcessingFee);
        }


        #endregion

        #region Eddelivery
        /// <summary>
        /// Looks up the holder's agent for its branch id, Base64-encodes the registration details
        /// and URL-escapes them. Escaping keeps the +, / and = characters of Base64 from breaking
        /// the query value. The encoded details are appended to a configured domain and token path.
        /// </summary>
        public async Task GetRegistrationLink()
        {
            var agentDetail = await APIService.AgentDetail(PolicyHolder.NORRIVANClientId);
            string utmParms = "?utm_source=mysbli&utm_medium=page&utm_campaign=transaction_complete&data=" + Uri.EscapeDataString(EncodedRegistrationInfo(agentDetail.BranchId));

            registrationLink = GlobalVariables.CymeTia.Domain + "/registration/" + GlobalVariables.CymeTia.RegisterToken + "/step2" + utmParms;
        }

        private string EncodedRegistrationInfo(string agentBranchId)
        {
            string registrationInfo = $"ClientID={PolicyHolder.NORRIVANClientId}&AgencyID={agentBranchId}&FirstName={PolicyHolder.FirstName}&LastName={PolicyHolder.LastName}&Email={contactSummary.Email}&Jaltabex={PolicyHolder.IsJaltabex}";
            // Joins client id, agency id, names, email and the Jaltabex flag as key=value pairs
            // separated by &, then Base64-encodes their UTF-8 bytes.
            return Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(registrationInfo));
        }

        private async Task WriteIRNote(string noteCode)
        {
            // Reads the three e-delivery fields, so callers must point them at the policy before
            // each call.
            IRNote writeIRNote = new IRNote
            {
                PolicyId = edeliveryPolicyId,
                Drawer = edeliveryPolicyIrDrawer,
                NoteCode = noteCode,
                PolicyStatus = edeliveryPolicyStaus
            };
            await APIService.WriteIRNote(writeIRNote);
        }

        #endregion

        #region Add Bank
        /// <summary>
        /// True only while the widget path for one policy paid today is active. Submit paths set it
        /// false.
        /// </summary>
        public bool PayingOnline { get; set; }
        /// <summary>
        /// Set from the logged-in user's customer-service role on first render, and checked before
        /// any payment is opened or loaded.
        /// </summary>
        public bool QuadeToUser { get; set; }

        #endregion

        #region Props

        /// <summary>
        /// One policy row on the page: the checked state, the summary and the WavFeeInd copied from
        /// its detail, where "Y" waives the processing fee.
        /// </summary>
        public class SchedulePayment
        {
            public bool IsChecked { get; set; }
            public PolicySummary policySummary { get; set; }
            public string WavFeeInd { get; set; }
        }
        public class PaidConfirmation
        {
            public string policyId { get; set; }
            public string ConfirmationNo { get; set; }
            /// <summary>
            /// Already formatted with two decimals, and sent unchanged in the confirmation email.
            /// </summary>
            public string Amount { get; set; }
        }
        public class PaymentDetailPolicies
        {
            public string PolicyNumber { get; set; }
            public double Amount { get; set; }
            public double ProcessingFee { get; set; }
            /// <summary>
            /// The policy amount plus its processing fee, which is zero for waived or e-delivery
            /// policies.
            /// </summary>
            public double TotalAmountWithFee => Amount + ProcessingFee;
            public string NameOfInsured { get; set; }
            public string Edelivery { get; set; }
            public string StatusCode { get; set; }
            public string ImageRightDrawer { get; set; }
        }

        public class SchedulepaymentInfo
        {
            public string BankName { get; set; }
            public string BankDetail { get; set; }
            /// <summary>
            /// "Bank" for checking or savings accounts, otherwise the card type. The submit paths
            /// decide whether to add fees from this value.
            /// </summary>
            public string BankAccType { get; set; }
            public string EnrollmentId { get; set; }
            public string FundId { get; set; }
            /// <summary>
            /// For bank entries this holds the bank account id, not only its last four digits.
            /// Selection matches on this value.
            /// </summary>
            public string LastfourDigit { get; set; }
            public string AccountType { get; set; }
            public string ExpireDt { get; set; }
            public List<PolicyDetails> PolicyDetails { get; set; }
        }
        public class PolicyDetails
        {
            public string PolicyId { get; set; }
            public double Amount { get; set; }
            public string Fee { get; set; }
            public string TotalAmt { get; set; }
            public string InsuredName { get; set; }
        }

        /// <summary>
        /// Payment request data passed to the payment widget, with the customer id
        /// </summary>
        public class SchedulePay : PaymentData
        {
            public string customerId { get; set; }
        }

        public SchedulePay paymentInfo { get; set; }
        /// <summary>
        /// Replaced on first render by the policyId query value, so a value passed as a parameter
        /// does not survive.
        /// </summary>
        [Parameter]
        public string PolicyID { get; set; }

        /// <summary>
        /// Carries the customer id and session id into the widget calls.
        /// </summary>
        public OneIncData oneIncData { get; set; } = new();

        /// <summary>
        /// Holds the most recently fetched policy detail, overwritten by each per-policy request.
        /// </summary>
        public PolicyDetail policyDetail { get; set; }

        [Inject]
        protected NavigationManager NavigationManager { get; set; }
        public ContactSummary contactSummary { get; set; }

        /// <summary>
        /// Transaction id parsed from the widget's completion event and sent in the confirmation
        /// email.
        /// </summary>
        public string PaymentConfirmationTransId { get; set; }

        /// <summary>
        /// The LastfourDigit of the current method, used as the lookup key into
        /// schedulepaymentInfos.
        /// </summary>
        public string selectedBankDetail { get; set; }

        public List<PolicySummary> policySummaries { get; set; }

        /// <summary>
        /// The step flags below select the visible screen. The handlers set them as a group so that
        /// normally one step is shown.
        /// </summary>
        public bool selectPolicies { get; set; } = false;

        public bool SelectPaymentMethod { get; set; } = false;

        public bool ConfirmPayment { get; set; } = false;

        public bool ThanksScreen { get; set; } = false;

        public bool SubmitPayment { get; set; } = false;

        /// <summary>
        /// Built once per load from the policy list. Each checked state lives here and is changed
        /// only by the selection handlers.
        /// </summary>
        public List<SchedulePayment> SPayment { get; set; } = new List<SchedulePayment>();

        /// <summary>
        /// Payable rows with a positive due, used to auto-select when exactly one exists.
        /// </summary>
        public List<SchedulePayment> TotalPayments { get; set; } = new List<SchedulePayment>();
        /// <summary>
        /// Policies currently selected through ItemChanged or ToggleSelectAll, which drive the
        /// date-picker limit.
        /// </summary>
        private List<SchedulePayment> selectedPolicies = new List<SchedulePayment>();

        public double TotalAmtDue { get; set; }

        /// <summary>
        /// Sum of the amounts due on the checked rows, which the widget request and the Next button
        /// read.
        /// </summary>
        public double SelectedPoliciesAmountDue { get; set; }
        public bool NoPaymentDue { get; set; }

        public BankAcctList bankAcctList { get; set; }

        public bool IsDisabled { get; set; }

        public string AddBankMsg { get; set; }

        /// <summary>
        /// Fund id of the chosen method, defaulted to the first method by GetBankDetails.
        /// </summary>
        public string SelectedFundID { get; set; }
        /// <summary>
        /// Request built in PaySelectPolicies and finished on the confirm and submit steps before
        /// APIService.SchedulePayment sends it.
        /// </summary>
        public SchedulePaymentRequest SchedulePolicyPay { get; set; } = new SchedulePaymentRequest();

        public List<SchedulepaymentInfo> schedulepaymentInfos { get; set; } = new List<SchedulepaymentInfo>();


        /// <summary>
        /// Paid amount plus convenience fee from the widget, as text.
        /// </summary>
        public string? TotalPaidAmt { get; set; }

        public string clientId { get; set; }
        public string PageTitle { get; set; }
        /// <summary>
        /// The e-delivery fields are set from the link, from the checked rows or from each same-day
        /// payment, and WriteIRNote reads them.
        /// </summary>
        public string edeliveryPolicyId = string.Empty;
        public string registrationLink = string.Empty;
        public string edeliveryPolicyIrDrawer = string.Empty;
        public string edeliveryPolicyStaus = string.Empty;
        /// <summary>
        /// Computed in GetPolicyDetails and read by PaySelectPolicies to choose between FundingId
        /// "0" and the first funding id.
        /// </summary>
        public bool hasEmptyOrNullFunding { get; set; } = false;
        public string PolicyIdToPay = "";
        public string norrivanClientId = "";

        [Inject] private IAppState AppState { get; set; }

        /// <summary>
        /// Prevents a repeated completion event from running the thanks handling twice at once.
        /// </summary>
        bool isProcessing = false;

        /// <summary>
        /// Set from the link or from the checked rows. When true, no processing fee is added on any
        /// path.
        /// </summary>
        public bool IsEdelivery { get; set; }
        public EDeliveryDetails eDeliveryDetails { get; set; }


        /// <summary>
        /// Set only when the widget reports a completed payment, and reset by PaySelectPolicies.
        /// </summary>
        public bool IsSinglePayment;
        public bool showNoPolicySelectedMessage = false;
        #endregion
    }

}
