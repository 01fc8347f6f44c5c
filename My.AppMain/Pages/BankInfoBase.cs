/*
 * Loads a customer's payment setup and lets them change it: they can replace an EFT bank account
 * through a four-step wizard or pick which card or wallet funding pays each policy.
 * OnInitializedAsync resolves the signed-in user and sends service staff who have no impersonated
 * client to customer search. It then calls LoadBankData, which pulls bank accounts, wallet
 * profiles and policy summaries from IAPIService, drops lapsed policies and sets the has* flags
 * that choose which sections apply. The EFT path runs AddNewEFTBank, then ValidateBankInfo and
 * ValidateRoutingNumber, then SavePAC and updateEFTBank, with StepChanged moving the wizard along.
 * The card path opens the wallet modal through ManagePayment; the modal's unload and save events,
 * subscribed after the first render and removed in Dispose, reload wallet data, and SaveCCPayment
 * enrolls each active policy. A missing or rejected access token sets AppState.IsTimedOut instead
 * of rethrowing.
 */
using BlazorApplicationInsights.Interfaces;
using My.AppMain.Components;
using My.AppMain.Infrastructure;
using My.AppMain.Interfaces;
using My.AppMain.Models.Okta;
using My.AppMain.Services;
using My.Shared.Infrastructure;
using My.Shared.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace My.AppMain.Pages
{
    /// <summary>
    /// Public and protected members hold the page state that rendering reads. The hasEFT, hasDirect
    /// and hasCreditCard flags are set from policy data and cleared by several methods, and
    /// together they decide which payment section is in play.
    /// </summary>
    public class BankInfoBase : ComponentBase, IDisposable
    {
        /// <summary>
        /// Optional wizard component; StepChanged moves it only when it has been set.
        /// </summary>
        protected My.AppMain.Components.Wizard? Wiz;

        [CascadingParameter]
        public System.Threading.Tasks.Task<AuthenticationState>? AuthState { get; set; }
        [Inject] protected IGlobalVariables GlobalVariables { get; set; }
        [Inject] private IAPIService? APIService { get; set; }
        [Inject] private IApplicationInsights? AppInsights { get; set; }
        [Inject] private IDataCache? DataCache { get; set; }

        /// <summary>
        /// Result of the latest CompareCreditData run after the wallet modal closes; only
        /// OnOneIncUnloaded reads it.
        /// </summary>
        private bool OneIncDataChanged = false;

        protected List<string> logEvents = new();
        /// <summary>
        /// Page helper for error display, waiting state and the wizard step number. Validation and
        /// saving call it without a null check, so it has to be set before those run.
        /// </summary>
        protected PageGnome? Gnome { get; set; }

        [Inject] protected ISegment? Segment { get; set; }
        private const string JAVASCRIPT_PATH = "./_content/My.AppMain/js/OneInc.r.js";

        [Inject] protected IJSRuntime? JS { get; set; }
        public My.Shared.Models.WalletData? profilesData { get; set; }
        public My.Shared.Infrastructure.PolicyDetail? policyDetail { get; set; }

        /// <summary>
        /// Set by GetUserBillingType from each policy's bill-type code; the step and card methods
        /// also clear some of these flags.
        /// </summary>
        public bool hasEFT { get; set; }
        public bool hasDirect { get; set; }
        public bool hasPartnerPay { get; set; }

        public bool hasCreditCard { get; set; }

        [Inject] protected NavigationManager? NavigationManager { get; set; }

        public bool ReadOnly { get; set; }

        public string? PolicyId { get; set; }

        protected My.Shared.Infrastructure.ExternalCodesData? ExternalCodesData { get; set; }
        protected My.Shared.Models.PolicyData PolicyDataToProcess { get; set; } = new();
        protected My.Shared.Infrastructure.PolicyDetail? PolicyDetailToProcess { get; set; }

        protected bool EftSaveSuccess { get; set; } = false;

        /// <summary>
        /// Filled by ManagePayment with the enrollment id, session id and category, then passed to
        /// the wallet modal.
        /// </summary>
        public My.Shared.Models.OneIncData oneIncData { get; set; } = new();
        public My.Shared.Models.Funding? SelectedBankForFunding { get; set; }

        /// <summary>
        /// True when the wallet modal was opened for the CreditCard category; the modal event
        /// handlers use it to decide whether to enter card setup.
        /// </summary>
        public bool RCCOneInc { get; set; } = false;

        /// <summary>
        /// PayDay of the default funding entry. It is set only when some policy has bill-type code
        /// "R", and it stays null when no default entry exists.
        /// </summary>
        public int? payDate { get; set; }
        public bool SelectPaymentMethod { get; set; } = false;

        [Inject] protected IJSRuntime JSRuntime { get; set; }
        [Inject] private IAppState? AppState { get; set; }
        protected IAppUser? PolicyHolder { get; set; } = new AppUser();
        protected OnlineForm OnlineFormModal { get; set; }

        /// <summary>
        /// Component reference that must be filled by the first render, because OnAfterRender
        /// subscribes to its events then.
        /// </summary>
        protected OneIncModal OneIncModal;
        protected IAppUser? User;

        /// <summary>
        /// Result of the routing-number lookup; a non-empty BankName is what lets ValidateBankInfo
        /// advance to step 3.
        /// </summary>
        public My.Shared.Infrastructure.BankData bankData = new();
        public string selectedMode;
        private bool isRoutingNumberValid;
        public bool IsExpired;
        /// <summary>
        /// Ids of the non-lapsed policies. They filter wallet billing entries and limit which
        /// policies SaveCCPayment enrolls.
        /// </summary>
        public List<string> activePolicyList;

        public string ClientName { get; set; } = string.Empty;
        public bool IsDisabled { get; set; } = true;

        public List<PolicySummary> policySummaries { get; set; } = new();
        public My.Shared.Models.WalletEnrollment walletEnrollment { get; set; } = new();
        public My.Shared.Models.BankAcctList bankAcctList { get; set; } = new();
        public String? ClientId { get; set; }
        public BankingAccInfo? SelectedbankAcctList { get; set; }

        /// <summary>
        /// LoadBankData splits bank accounts by ClientType into three lists: "A" here, "B" and "C"
        /// in the next two. GetClientName reads the first name from each list.
        /// </summary>
        public List<BankingAccInfo> ownerEFTBankList = new();

        public List<BankingAccInfo> commonBilling1EFTBankList = new();

        public List<BankingAccInfo> commonBilling2EFTBankList = new();

        public String? ownerEFTBankClientName { get; set; }

        public String? commonBilling1EFTBankClientName { get; set; }
        public String? commonBilling2EFTBankClientName { get; set; }

        protected ProcessStep currentStep = ProcessStep.Step1;

        /// <summary>
        /// Policy ids in the bank account list's own order; updateEFTBank sends them as
        /// BankPolIDArr so they line up with the other per-policy arrays.
        /// </summary>
        public String[] policyIDs { get; set; }

        /// <summary>
        /// StepChanged casts its int straight to this enum, so the numbers must match the wizard
        /// steps. The member names are passed to Wizard.SetActiveStep.
        /// </summary>
        protected enum ProcessStep
        {
            Step1 = 1,
            Step2 = 2,
            Step3 = 3,
            Step4 = 4
        }

        /// <summary>
        /// Pairs a policy with the funding id chosen for it; OnFundingIdChanged edits FundID and
        /// SaveCCPayment reads it.
        /// </summary>
        public class PolicyPaymentInfo
        {
            public string PolicyId { get; set; }
            public string FundID { get; set; }
        }
        public My.Shared.Models.PolicyBankData policyBankData = new My.Shared.Models.PolicyBankData();

        /// <summary>
        /// Starts true and is cleared only after a successful load, so a timeout during loading
        /// leaves it true.
        /// </summary>
        public bool isLoading = true;
        public String selectedFundingId { get; set; }

        protected List<PolicyPaymentInfo> policyPaymentInfos = new List<PolicyPaymentInfo>();
        /// <summary>
        /// Baseline wallet data from the first load. LoadBankData sets it only while it is null,
        /// and CompareCreditData compares fresh data against it.
        /// </summary>
        protected My.Shared.Models.WalletData PreviousProfilesData { get; set; }

        /// <summary>
        /// Awaits the cascaded authentication state, so an enclosing authentication cascade must
        /// supply AuthState before this runs.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            isLoading = true;
            var authstate = await AuthState;
            var loginuser = authstate.User.ToLoggedInUser();
            PolicyHolder = authstate.User.ToPolicyHolder();
            this.QuadeToUser = loginuser.LoggedInUser.InRoleCustomerService ? true : false;
            if (loginuser != null && loginuser.LoggedInUser != null && loginuser.LoggedInUser.Exists && loginuser.LoggedInUser.InRoleCustomerService)
            {
                // Service staff must be acting for a customer with a client id; without one every
                // later call that uses NORRIVANClientId would have nothing to load, so they are
                // sent to the customer search instead.
                if (!loginuser.ImpersonatedUser.Exists || !loginuser.ImpersonatedUser.HasNORRIVANClientId)
                {
                    NavigationManager?.NavigateTo("/find-customer", false, false);
                    isLoading = false;
                    return;
                }
                // LoadBankData sets IsDisabled back to false as its first step, so this value
                // holds only until that call starts.
                IsDisabled = true;
                try
                {
                    await LoadBankData();
                    isLoading = false;
                    StateHasChanged();
                }
                catch (AccessTokenNotAvailableException ex)
                {
                    // The exception is not rethrown. The shared app state is marked as timed out
                    // and notified so listeners can react, and the error is logged.
                    AppState.IsTimedOut = true;
                    AppState.NotifyStateChanged();
                    await GlobalExtentions.TrackError(this.AppInsights, ex, "Access token expired.");
                }
                catch (APIUnauthorizedException ex)
                {
                    AppState.IsTimedOut = true;
                    AppState.NotifyStateChanged();
                    await GlobalExtentions.TrackError(this.AppInsights, ex, "Access token expired.");
                }
            }
            else
            {
                // Customers load their own data here, with the same load and timeout handling as
                // the staff branch.
                try
                {
                    await LoadBankData();
                    isLoading = false;
                    StateHasChanged();
                }
                catch (AccessTokenNotAvailableException ex)
                {
                    AppState.IsTimedOut = true;
                    AppState.NotifyStateChanged();
                    await GlobalExtentions.TrackError(this.AppInsights, ex, "Access token expired.");
                }
                catch (APIUnauthorizedException ex)
                {
                    AppState.IsTimedOut = true;
                    AppState.NotifyStateChanged();
                    await GlobalExtentions.TrackError(this.AppInsights, ex, "Access token expired.");
                }
            }
        }
        /// <summary>
        /// Handlers are attached once, on the first render, because OneIncModal is a component
        /// reference that is only filled once rendering has happened. Dispose removes the same
        /// three handlers.
        /// </summary>
        protected override void OnAfterRender(bool firstRender)
        {
            base.OnAfterRender(firstRender);
            if (firstRender)
            {
                OneIncModal.OneIncUnloadedEvent += OnOneIncUnloaded;
                OneIncModal.OneIncSaveCompleteEvent += OnOneIncSaveComplete;
                OneIncModal.OneIncErrorEvent += OnOneIncError;
            }
        }

        /// <summary>
        /// Reads the policy holder again from the current principal; LoadBankData uses it to get
        /// the client id for every API call.
        /// </summary>
        protected async Task SetUser()
        {
            PolicyHolder = (await AuthState).User.ToPolicyHolder();
        }
        /// <summary>
        /// Order matters here. The policy summaries and active list must exist before wallet
        /// billing is filtered, before policyPaymentInfos is built, and before GetUserBillingType
        /// sets the flags that gate the EFT, card and direct blocks at the end.
        /// </summary>
        private async Task LoadBankData()
        {
            this.IsDisabled = false;

            await this.SetUser();
            this.ClientId = PolicyHolder.NORRIVANClientId;

            // Only these two flags are reset. GetUserBillingType only ever sets flags to true, so
            // hasDirect and hasPartnerPay keep any earlier true value.
            this.hasEFT = false;
            this.hasCreditCard = false;

            this.bankAcctList = await APIService.GetBankAcctList(PolicyHolder.NORRIVANClientId);
            this.policyIDs = this.bankAcctList.PolicyAccDetails.Select(o => { return o.PolicyId; }).ToArray();

            // Filter bank accounts where ClientType is 'A'
            this.ownerEFTBankList = this.bankAcctList.BankingDetails.Where(bank => bank.ClientType == "A").ToList();

            // Filter bank accounts where ClientType is 'B'
            this.commonBilling1EFTBankList = this.bankAcctList.BankingDetails.Where(bank => bank.ClientType == "B").ToList();

            // Filter bank accounts where ClientType is 'C'
            this.commonBilling2EFTBankList = this.bankAcctList.BankingDetails.Where(bank => bank.ClientType == "C").ToList();

            GetClientName();
            //get RCC/ACH
            this.profilesData = await APIService.CreditCardInfo(PolicyHolder.NORRIVANClientId);

            // On the first load both fields point to the same object, so changes made through
            // profilesData, such as the Billing filter below, also show in the baseline until
            // profilesData is replaced.
            if (this.PreviousProfilesData == null)
            {
                this.PreviousProfilesData = this.profilesData;
            }
            this.policySummaries = await APIService.PolicyList(PolicyHolder.NORRIVANClientId,false);

            // A StatusCode of "B" counts as lapsed. Those policies are removed so they get no
            // payment rows and set no billing flags.
            this.hasLapsedPolicy = this.policySummaries.Any(policy => policy.StatusCode == "B");

            if (hasLapsedPolicy)
            {
                this.policySummaries = this.policySummaries.Where(policy => policy.StatusCode != "B").ToList();
            }

            this.activePolicyList = this.policySummaries.Select(o => { return new string(o.PolicyID.ToArray()); }).ToList();

            if (hasLapsedPolicy)
            {
                // This must run after activePolicyList is built, because the filter keeps only
                // billing entries whose id is in that list.
                this.UpdateProfilesDataWithActivePolicies();
            }

            // Each active policy takes its current funding id from the first profile's billing
            // entry whose BillingId equals the policy id, or null when no entry matches.
            if (this.profilesData?.Profiles?.FirstOrDefault()?.Billing != null)
            {
                foreach (var item in activePolicyList)
                {
                    this.policyPaymentInfos.Add(new PolicyPaymentInfo
                    {
                        PolicyId = item,
                        FundID = this.profilesData.Profiles.FirstOrDefault().Billing.Where(r => r.BillingId == item).Select(r => r.FundingId).FirstOrDefault()
                    });
                }
            }

            // Stays null when no active policy remains, for example when every policy is lapsed.
            this.PolicyId = this.policySummaries.FirstOrDefault()?.PolicyID;

            // With the lapsed policies already removed, only the active policies' bill-type codes
            // set the flags checked below.
            this.GetUserBillingType(this.policySummaries);

            // EFT setup loads the account-type codes, prefills the holder name and accepted
            // authorization, and starts the wizard at step 1. FillTypeDD is not awaited, so
            // ExternalCodesData is filled later, when its call finishes.
            if (this.hasEFT)
            {
                this.FillTypeDD();
                this.policyBankData.AcctHolder = this.PolicyHolder.FirstName;
                this.policyBankData.IsAuthorizationAccepted = true;
                this.currentStep = ProcessStep.Step1;
            }

            // The default funding entry becomes the selection and its PayDay becomes the pay date;
            // with no default entry, both stay null.
            if (this.hasCreditCard)
            {
                this.ManageCCPayment = true;
                this.SelectedBankForFunding = this.profilesData.Profiles.FirstOrDefault().Funding.Where(o => o.IsDefault).FirstOrDefault();
                var selectedFunding = this.profilesData.Profiles?.FirstOrDefault()?.Funding.FirstOrDefault(o => o.IsDefault) ?? null;
                this.payDate = selectedFunding?.PayDay;
                this.StateHasChanged();
            }

            // Each policy's detail is fetched in turn to get its bill mode. For example,
            // "Semi-Annual" is lowercased to "semi-annual" and stored as "semi-annually", and
            // "Annual" is stored as "annually"; any other mode is stored lowercased.
            if (this.hasDirect)
            {
                foreach (var policy in policySummaries)
                {
                    var policyDetail = await APIService.PolicyDetail(policy.PolicyID);
                    string BillModeDescription = policyDetail.BillModeDescription?.ToLower();
                    if (BillModeDescription == "annual")
                    {
                        BillModeDescription = "annually";
                    }
                    else if (BillModeDescription == "semi-annual")
                    {
                        BillModeDescription = "semi-annually";
                    }
                    BillModeDescriptions[policy.PolicyID] = BillModeDescription;
                }
            }
        }

        /// <summary>
        /// This function compares the stored Billing Mode and Funding Info which retrieved when header component is loaded for the first time and the current billing information.
        /// </summary>
        /// <returns>Boolean value indicating if the RCC data has been changed or not.</returns>
        protected async Task<bool> CompareCreditData()
        {

            bool recordChanged = false;
            // The cached wallet data is removed before the fetch, the same order ReloadPage uses.
            await this.DataCache.RemoveAsync<My.Shared.Models.WalletData>();
            this.profilesData = await APIService.CreditCardInfo(this.ClientId);

            // Missing data on either side counts as a change, so the caller reloads.
            if (this.PreviousProfilesData == null || this.profilesData == null)
            {
                return true;
            }

            var previousProfileData = this.PreviousProfilesData?.Profiles?.FirstOrDefault()?.Funding;
            var currentProfileData = this.profilesData?.Profiles?.FirstOrDefault()?.Funding;

            if (previousProfileData == null || currentProfileData == null)
            {
                return true;
            }

            // Any funding entry without PartnerRecord, old or new, counts as changed even when the
            // two lists match.
            if (currentProfileData.Any(o => !o.PartnerRecord) || previousProfileData.Any(o => !o.PartnerRecord))
            {
                recordChanged = true;
                return recordChanged;
            }

            // Gaining entries is a change: 2 before and 3 now returns true. With the same or fewer
            // entries, each old FundingId must still exist with the same PartnerRecord. For
            // example, old {A,B} and new {A,C} returns true because B is gone.
            if (previousProfileData.Count < currentProfileData.Count)
            {
                recordChanged = true;
                return recordChanged;
            }
            else
            {

                foreach (var singleFunding in previousProfileData)
                {
                    var temp = currentProfileData.FirstOrDefault(p => p.FundingId == singleFunding.FundingId);
                    if (temp == null || singleFunding.PartnerRecord != temp.PartnerRecord)
                    {
                        recordChanged = true;
                        break;
                    }
                }
            }
            return recordChanged;
        }
        /// <summary>
        /// Takes the ClientName of the first account in each ClientType list; an empty list leaves
        /// that name null.
        /// </summary>
        private void GetClientName()
        {
            var ownerEFTBank = ownerEFTBankList.FirstOrDefault();
            ownerEFTBankClientName = ownerEFTBank?.ClientName;

            var commonBilling1EFTBank = commonBilling1EFTBankList.FirstOrDefault();
            commonBilling1EFTBankClientName = commonBilling1EFTBank?.ClientName;

            var commonBilling2EFTBank = commonBilling2EFTBankList.FirstOrDefault();
            commonBilling2EFTBankClientName = commonBilling2EFTBank?.ClientName;
        }
        /// <summary>
        /// OnlineFormModal is a component reference, so it must have been rendered before this is
        /// called.
        /// </summary>
        protected void ShowOnlineFormPopup()
        {
            OnlineFormModal.ModalOpen();
        }
        /// <summary>
        /// Code "4" sets hasEFT, "G" sets hasPartnerPay, "R" sets hasCreditCard and "1" sets
        /// hasDirect, and a mix of policies can set several flags. Flags are never cleared here, so
        /// callers that hide a section reset the flag themselves.
        /// </summary>
        private void GetUserBillingType(List<My.Shared.Infrastructure.PolicySummary> policySummaries)
        {
            foreach (var policy in policySummaries)
            {
                if (policy.BillTypeCode == "4")
                {
                    hasEFT = true;

                }

                if (policy.BillTypeCode == "G")
                {
                    hasPartnerPay = true;
                }

                if (policy.BillTypeCode == "R")
                {
                    hasCreditCard = true;
                }

                if (policy.BillTypeCode == "1")
                {
                    hasDirect = true;
                }

            }
        }
        /// <summary>
        /// Stores the tab in browser localStorage and reloads the whole page, so all component
        /// state is rebuilt from OnInitializedAsync. Neither JavaScript call is awaited.
        /// </summary>
        public void ReloadEFTPage(int tab)
        {

            this.isLoading = true;
            // Save the selected tab to local storage
            JS.InvokeVoidAsync("localStorage.setItem", "selectedTab", tab.ToString());
            JS.InvokeVoidAsync("location.reload");
        }
        /// <summary>
        /// Moves to step 3 only when the lookup filled a bank name. ValidateRoutingNumber clears
        /// BankName first, so a rejected or failed lookup keeps the wizard on its current step.
        /// </summary>
        public async Task ValidateBankInfo()
        {
            await ValidateRoutingNumber();

            this.StateHasChanged();

            if (!string.IsNullOrEmpty(this.bankData?.BankName))
            {
                StepChanged(3);
            }
        }
        /// <summary>
        /// Steps back one at a time and never goes below Step1. Coming back to Step1 runs
        /// GetUserBillingType again, so flags cleared by steps 2 to 4 are set again.
        /// </summary>
        public void GoToPreviousStep()
        {
            if (this.currentStep > ProcessStep.Step1)
            {
                this.currentStep--;
                if (this.currentStep == ProcessStep.Step1)
                {
                    GetUserBillingType(this.policySummaries);
                }
                this.StateHasChanged();
            }
        }
        /// <summary>
        /// The chosen current account is kept because updateEFTBank later finds its slot by account
        /// number, type code and routing number.
        /// </summary>
        public void AddNewEFTBank(BankingAccInfo bankAcctList)
        {

            SelectedbankAcctList = bankAcctList;
            this.ClientName = SelectedbankAcctList.ClientName;

            StepChanged(2);
        }
        /// <summary>
        /// Steps 2 to 4 hide the direct and card sections, and step 1 sets the flags again from the
        /// policy list. Any int is cast to ProcessStep, so a number outside 1 to 4 skips the switch
        /// but still becomes currentStep. Gnome and Wiz are updated only when present.
        /// </summary>
        public void StepChanged(int stepNumber)
        {
            switch (stepNumber)
            {
                case 1:
                    //verify and set ClientType (already being set where they are instantiated), GetUserBillingType needs to be called in order for code to work
                    GetUserBillingType(this.policySummaries);
                    break;
                case 2:
                    this.hasDirect = false;
                    this.hasCreditCard = false;

                    this.StateHasChanged();
                    break;
                case 3:
                    this.hasDirect = false;
                    this.hasCreditCard = false;

                    this.StateHasChanged();
                    break;
                case 4:
                    this.hasDirect = false;
                    this.hasCreditCard = false;

                    this.StateHasChanged();
                    break;
            }

            this.currentStep = (ProcessStep)stepNumber;

            if (this.Gnome != null)
            {
                this.Gnome.WizardCurrentStep = stepNumber;
            }
            if (this.Wiz != null)
            {
                this.Wiz.SetActiveStep(((ProcessStep)stepNumber).ToString());
            }
        }
        /// <summary>
        /// The member name, not its number, is sent to the wallet modal as paymentCategory.
        /// </summary>
        public enum paymentCategories
        {
            UserSelect,
            CreditCard,
            ECheck
        }

        /// <summary>
        /// Opens a wallet session for the first profile's enrollment id, so profilesData needs at
        /// least one profile. isLoading is cleared and the page re-rendered before the modal call,
        /// so the page is not left waiting on the modal.
        /// </summary>
        protected async Task ManagePayment(paymentCategories paymentType)
        {
            try
            {
                this.isLoading = true;
                var session = await APIService.CreateWalletSession(this.profilesData.Profiles.FirstOrDefault().EnrollmentId);

                this.oneIncData.customerId = this.profilesData.Profiles.FirstOrDefault().EnrollmentId;
                this.oneIncData.sessionId = session.SessionId;
                this.RCCOneInc = paymentType == paymentCategories.CreditCard;
                this.oneIncData.paymentCategory = Enum.GetName(typeof(paymentCategories), paymentType);

                this.isLoading = false;
                this.StateHasChanged();
                await this.OneIncModal.ManageWallet(this.oneIncData);
            }
            catch (AccessTokenNotAvailableException ex)
            {
                AppState.IsTimedOut = true;
                AppState.NotifyStateChanged();
                await GlobalExtentions.TrackError(this.AppInsights, ex, "Access token expired.");
            }
            catch (APIUnauthorizedException ex)
            {
                AppState.IsTimedOut = true;
                AppState.NotifyStateChanged();
                await GlobalExtentions.TrackError(this.AppInsights, ex, "Access token expired.");
            }
        }
        /// <summary>
        /// Earlier error text and bank name are cleared first, so a stale bank name cannot move the
        /// wizard forward. Token failures and the not-acceptable response leave the returned flag
        /// false.
        /// </summary>
        private async Task<bool> ValidateRoutingNumber()
        {
            this.Gnome.HideError();
            this.policyBankData.CustomErrorMessage = string.Empty;
            if (this.bankData != null)
            {
                this.bankData.BankName = string.Empty;
            }
            this.isRoutingNumberValid = false;

            try
            {
                // Numbers starting with 5 are rejected before any lookup; RoutingNumber must be
                // non-null here.
                if (this.policyBankData.RoutingNumber.StartsWith("5"))
                {
                    this.policyBankData.CustomErrorMessage = $"Routing numbers beginning with a 5 are for internal bank use only (e.g. deposit slips).  Please use the routing number from a check or obtain the routing number for your bank.";
                    StateHasChanged();
                    return this.isRoutingNumberValid;
                }

                this.bankData = await APIService.GetBankLookUp(this.policyBankData.RoutingNumber);
                this.policyBankData.BankName = this.bankData.BankName;

                // When no account type has been picked, the first external code's value becomes
                // the default. This needs FillTypeDD to have finished loading the codes.
                if (string.IsNullOrEmpty(this.policyBankData.AcctType))
                {
                    this.policyBankData.AcctType = this.ExternalCodesData.ExternalCodes.FirstOrDefault().value;
                }

                if (string.IsNullOrEmpty(this.bankData.BankName))
                {
                    this.isRoutingNumberValid = false;
                    this.policyBankData.CustomErrorMessage = $"The bank routing number you have entered is invalid.  Please re-enter a valid bank routing number " +
                        $"or contact your bank to validate the number.";

                    StateHasChanged();
                }
                this.isRoutingNumberValid = true;

            }
            catch (AccessTokenNotAvailableException ex)
            {
                AppState.IsTimedOut = true;
                AppState.NotifyStateChanged();
                await GlobalExtentions.TrackError(this.AppInsights, ex, "Access token expired.");
            }
            catch (APIUnauthorizedException ex)
            {
                AppState.IsTimedOut = true;
                AppState.NotifyStateChanged();
                await GlobalExtentions.TrackError(this.AppInsights, ex, "Access token expired.");
            }
            catch (APINotAcceptableException ex)
            {
                // The inner exception message is parsed as JSON, and the string in its "content"
                // property becomes the error text shown to the user.
                var document = JsonDocument.Parse(ex.InnerException.Message);
                var root = document.RootElement;
                var contentProperty = root.GetProperty("content");
                string content = contentProperty.GetString();
                this.policyBankData.CustomErrorMessage = content;
            }
            catch (Exception ex)
            {
                // Other failures are logged with the routing number and policy id, and the
                // page-level error is shown.
                await GlobalExtentions.TrackError(this.AppInsights, ex, $"An error occurred while validating routing number {this.policyBankData.RoutingNumber} for Policy id {PolicyId}.");
                this.Gnome.ShowError();
            }

            StateHasChanged();

            return this.isRoutingNumberValid;
        }
        /// <summary>
        /// Exceptions are caught inside this handler. After saving, it refreshes the bank list and
        /// wallet data and moves to step 4 whether or not the save returned true; the outcome is
        /// kept in EftSaveSuccess. The finally block always stops the waiting state.
        /// </summary>
        public async void SavePAC()
        {
            this.Gnome.HideError();
            this.Gnome.StartWaiting();
            try
            {
                this.EftSaveSuccess = await this.updateEFTBank();
                this.bankAcctList = await APIService.GetBankAcctList(this.PolicyHolder.NORRIVANClientId);

                this.profilesData = await APIService.CreditCardInfo(this.PolicyHolder.NORRIVANClientId);
                // Fresh wallet data again holds billing entries for lapsed policies, so the
                // active-policy filter is applied again.
                if (hasLapsedPolicy)
                {
                    this.UpdateProfilesDataWithActivePolicies();
                }

                this.StepChanged(4);
                this.StateHasChanged();


            }
            catch (Exception ex)
            {
                await GlobalExtentions.TrackError(this.AppInsights, ex, "An error occurred while saving updateEFTBank for  " + this.PolicyId + ".");
                this.Gnome.ShowError();
            }
            finally
            {
                this.Gnome.StopWaiting();
            }
        }
        /// <summary>
        /// Builds one request of parallel arrays. Arrays taken from BankingDetails have one slot
        /// per current account, and arrays taken from PolicyAccDetails have one slot per policy.
        /// When there are no current accounts nothing is sent and false is returned.
        /// </summary>
        private async Task<bool> updateEFTBank()
        {
            var bankUpdated = false;
            try
            {
                // Turns the chosen display value back into its code key. If no code matches, this
                // throws, and the catch-all below reports it.
                string selectedAccType = ExternalCodesData.ExternalCodes.FirstOrDefault(x => x.value == policyBankData.AcctType).key;

                if (this.bankAcctList.BankingDetails.Count > 0)
                {
                    var ipAddressResp = await APIService.GetIpAddress();
                    var eftBank = new UserEFTBankDetail
                    {
                        PolicyId = this.PolicyId,
                        IPAddress = ipAddressResp.IpAddress,
                        ClientId = PolicyHolder.NORRIVANClientId,
                        UserName = PolicyHolder.UserName,
                        ClientName = this.bankAcctList.CliName,
                        ClientNameArr = this.bankAcctList.PolicyAccDetails.Select(clientName => clientName.ClientName).ToArray(),
                        CurrCLINameArr = this.bankAcctList.BankingDetails.Select(clientName => clientName.ClientName).ToArray(),
                        BankTS = this.bankAcctList.TransactionNumber,
                        CurrBankCLIIDArr = this.bankAcctList.BankingDetails.Select(client => client.ClientId).ToArray(),
                        CurrCLIBankIDArr = this.bankAcctList.BankingDetails.Select(client => client.PayorId).ToArray(),
                        BankNewCLIIDArr = this.bankAcctList.PolicyAccDetails.Select(client => client.NewClientId).ToArray(),
                        CurrApoIndArr = this.bankAcctList.BankingDetails.Select(ind => ind.CurrApoInd).ToArray(),
                        CurrCLITypeArr = this.bankAcctList.BankingDetails.Select(client => client.ClientType).ToArray(),
                        ClientTypeArr = this.bankAcctList.PolicyAccDetails.Select(clientType => clientType.ClientType).ToArray(),
                        CurrBankNameArr = this.bankAcctList.BankingDetails.Select(bank => bank.BankName).ToArray(),
                        BankPolIDArr = policyIDs,
                        CurrBankAccIdArr = this.bankAcctList.BankingDetails.Select(CurrentBank => CurrentBank.AcctNumber).ToArray(),
                        CurrBankAcctTypeArr = this.bankAcctList.BankingDetails.Select(CurrentBankType => CurrentBankType.AcctTypeCode).ToArray(),
                        CurrBankRoutingArr = this.bankAcctList.BankingDetails.Select(bank => bank.RoutingNumber).ToArray(),
                        CurrBankAccNumArr = this.bankAcctList.BankingDetails.Select(bank => bank.SeqNumber).ToArray(),
                        CurrPolCliIdArr = this.bankAcctList.PolicyAccDetails.Select(client => client.CurrPolCliId).ToArray(),
                        BankFutreIndArr = this.bankAcctList.PolicyAccDetails.Select(bank => bank.FutureInd).ToArray(),
                        BankInsNameArr = this.bankAcctList.PolicyAccDetails.Select(bank => bank.InsuredName).ToArray(),
                        BankPolCurrSeqArr = this.bankAcctList.PolicyAccDetails.Select(bank => bank.CurrentSeqNumber).ToArray(),
                        BankPolNewSeqArr = new string[this.bankAcctList.PolicyAccDetails.Select(client => client.ClientId).ToArray().Length],
                        BankPolStatArr = this.bankAcctList.PolicyAccDetails.Select(pol => pol.PolicyStatus).ToArray(),
                        BankDrawerArr = this.bankAcctList.PolicyAccDetails.Select(pol => pol.Drawer).ToArray(),
                        PolClientIdArr = this.bankAcctList.PolicyAccDetails.Select(pol => pol.ClientId).ToArray()

                    };
                    // Each current account becomes the key "account~type~routing", and the
                    // selected account's key picks the slot to replace. With accounts 111/22/333
                    // and 444/22/555 and the second one chosen, "444~22~555" gives index 1. Only
                    // the New arrays' slot 1 gets the entered values; slot 0 stays empty.
                    var length = eftBank.CurrBankAccIdArr.Length;
                    // Initialize arrays
                    string[] NewBankAcctArr = new string[length];
                    string[] NewBankAcctTypeArr = new string[length];
                    string[] NewBankRoutingArr = new string[length];

                    // Concatenate strings
                    string[] concatIDArr = new string[length];

                    for (int i = 0; i < length; i++)
                    {
                        concatIDArr[i] = eftBank.CurrBankAccIdArr[i] + "~" + eftBank.CurrBankAcctTypeArr[i] + "~" + eftBank.CurrBankRoutingArr[i];
                        NewBankAcctArr[i] = string.Empty;
                        NewBankAcctTypeArr[i] = string.Empty;
                        NewBankRoutingArr[i] = string.Empty;
                    }

                    string concatenatedValuesForGet = string.Empty;
                    concatenatedValuesForGet = SelectedbankAcctList.AcctNumber + "~" + SelectedbankAcctList.AcctTypeCode + "~" + SelectedbankAcctList.RoutingNumber;

                    int indexGet = Array.IndexOf(concatIDArr, concatenatedValuesForGet);
                    // When the selected account is not found, every new-value slot stays an empty
                    // string and the request is still sent.
                    if (indexGet >= 0)
                    {
                        NewBankAcctArr[indexGet] = policyBankData.AcctNumber;
                        NewBankAcctTypeArr[indexGet] = selectedAccType;
                        NewBankRoutingArr[indexGet] = policyBankData.RoutingNumber;
                    }

                    eftBank.NewBankAcctArr = NewBankAcctArr;
                    eftBank.NewBankAcctTypeArr = NewBankAcctTypeArr;
                    eftBank.NewBankRoutingArr = NewBankRoutingArr;


                    bankUpdated = await APIService.UpdateEFTBank(eftBank);


                }
            }
            catch (AccessTokenNotAvailableException ex)
            {
                AppState.IsTimedOut = true;
                AppState.NotifyStateChanged();
                await GlobalExtentions.TrackError(this.AppInsights, ex, "Access token expired.");
            }
            catch (APIUnauthorizedException ex)
            {
                AppState.IsTimedOut = true;
                AppState.NotifyStateChanged();
                await GlobalExtentions.TrackError(this.AppInsights, ex, "Access token expired.");
            }
            catch (APINotAcceptableException)
            {
                // A not-acceptable response yields false without logging or showing an error.
                bankUpdated = false;
            }
            catch (Exception ex)
            {
                await GlobalExtentions.TrackError(this.AppInsights, ex, "An error occurred while saving updateEFTBank for  " + this.PolicyId + ".");
                this.Gnome.ShowError("Error", ex.Message);
            }

            return bankUpdated;
        }
        /// <summary>
        /// The card methods always set ManageCCPayment and SetUpDefaultCC to opposite values:
        /// ChangeCard and ConfigureForCreditCard turn setup on, and GoBack and SaveCCPayment turn
        /// it off.
        /// </summary>
        public bool ManageCCPayment = false;
        public bool SetUpDefaultCC = false;

        /// <summary>
        /// Maps a policy id to its lowercased bill mode text. LoadBankData fills it only when
        /// hasDirect is set.
        /// </summary>
        protected Dictionary<string, string> BillModeDescriptions = new Dictionary<string, string>();

        /// <summary>
        /// Enters card-change mode and hides the EFT and direct sections. ReloadPage skips
        /// GetUserBillingType while SetUpDefaultCC is true, so these sections stay hidden across
        /// wallet reloads.
        /// </summary>
        public void ChangeCard()
        {
            this.SetUpDefaultCC = true;
            this.ManageCCPayment = false;
            this.hasDirect = false; //this is being set back to true when SaveCCPayment is called and the GetUserBillingType method called. Upon inspection it is only false without SaveCCPayment being called.
            this.hasEFT = false;
            this.StateHasChanged();
        }
        /// <summary>
        /// Leaves card-change mode without setting hasEFT or hasDirect again.
        /// </summary>
        public void GoBack()
        {
            this.SetUpDefaultCC = false;
            this.ManageCCPayment = true;
            this.StateHasChanged();
        }
        /// <summary>
        /// For each billing entry of the first profile, it takes the funding the user picked for
        /// that policy. Only billing ids in activePolicyList are enrolled, and each one gets its
        /// enrollment call followed by its billing update.
        /// </summary>
        public async void SaveCCPayment()
        {
            this.Gnome.HideError();
            try
            {
                var profile = this.profilesData.Profiles.FirstOrDefault();

                if (profile != null)
                {
                    foreach (var item in profile.Billing)
                    {
                        var selectedPolicyData = this.policyPaymentInfos.Where(o => o.PolicyId == item.BillingId).FirstOrDefault();

                        var selectedFunding = profile.Funding.Where(o => o.FundingId == selectedPolicyData.FundID).FirstOrDefault();

                        // A pick without PartnerRecord is replaced by the first funding entry that
                        // has PartnerRecord and a non-empty CcLastFour.
                        if (selectedFunding != null && !selectedFunding.PartnerRecord)
                        {
                            selectedFunding = profile.Funding.Where(o => o.PartnerRecord && o.CcLastFour.Length > 0).FirstOrDefault();
                        }

                        // The error is shown and this policy is skipped, so nothing is saved
                        // with a null funding.
                        if (selectedFunding == null)
                        {
                            this.Gnome.ShowError("We are unable to process this payment method change online. ","");
                            continue;
                        }



                        if (activePolicyList.Contains(item.BillingId))
                        {
                            await APIService.SaveCCEntrollment(new WalletEnrollment { BillingAccountId = item.BillingId, PayDay = item.ScheduleDay, ProfileId = profile.EnrollmentId, ClientId = profile.ClientId, Funding = selectedFunding });
                            await APIService.BillingUpdate(item.BillingId);
                        }
                    }
                }
                // Runs even when some policies were skipped: the wallet is read again, card-change
                // mode is left and the billing flags are set again.
                await this.ReloadPage();
                this.SetUpDefaultCC = false;
                this.ManageCCPayment = true;
                this.GetUserBillingType(this.policySummaries);
                this.StateHasChanged();
            }
            catch (AccessTokenNotAvailableException ex)
            {
                AppState.IsTimedOut = true;
                AppState.NotifyStateChanged();
                await GlobalExtentions.TrackError(this.AppInsights, ex, "Access token expired.");
            }
            catch (APIUnauthorizedException ex)
            {
                AppState.IsTimedOut = true;
                AppState.NotifyStateChanged();
                await GlobalExtentions.TrackError(this.AppInsights, ex, "Access token expired.");
            }
            catch (APINotAcceptableException ex)
            {
                // Shows the customer service phone and email from GlobalVariables, and logs the
                // error with the client id.
                var message = $"Please contact customer service at {this.GlobalVariables.ContactInfo.CustomerServicePhone} or email <a href = \"mailto:{this.GlobalVariables.ContactInfo.CustomerServiceEmail}\">{this.GlobalVariables.ContactInfo.CustomerServiceEmail}</a>.";
                this.Gnome.ShowError("We are unable to process this payment method change online. ", message);
                await GlobalExtentions.TrackError(this.AppInsights, ex, "SaveCC Payment." + this.ClientId);
            }
            catch (Exception ex)
            {
                await GlobalExtentions.TrackError(this.AppInsights, ex, "An error occurred while BankInfo SaveCCPayment for clientID : " + this.ClientId);
                Gnome.ShowError();
            }

            this.StateHasChanged();


        }
        /// <summary>
        /// Stores the dropdown value as that policy's funding so SaveCCPayment uses it, then sends
        /// a tracking event with the client id, policy id and new fund id.
        /// </summary>
        protected async Task OnFundingIdChanged(ChangeEventArgs e, String policyId)
        {
            this.selectedFundingId = e.Value.ToString();

            var policyPaymentInfo = policyPaymentInfos.Where(r => r.PolicyId == policyId).FirstOrDefault();
            if (policyPaymentInfo != null)
            {
                policyPaymentInfo.FundID = this.selectedFundingId;
            }

            await Segment.TrackEvent(
                "RCC Bank update",
                new SegmentTrackData(
                    null,
                    null,
                    $"ClientID : {this.PolicyHolder.NORRIVANClientId}, PolicyID : {policyId}, Selected New FundID : ",
                    e.Value.ToString()));
        }
        /// <summary>
        /// Removes the cached wallet data, reads it again, applies the active-policy filter again
        /// when a policy is lapsed, and recomputes hasValidWallet. Billing flags are set again only
        /// outside card-change mode.
        /// </summary>
        public async Task ReloadPage()
        {

            await this.DataCache.RemoveAsync<My.Shared.Models.WalletData>();
            this.profilesData = await APIService.CreditCardInfo(this.ClientId);

            if (hasLapsedPolicy)
            {
                this.UpdateProfilesDataWithActivePolicies();
            }
            this.HasValidWallet(this.profilesData);

            if (!SetUpDefaultCC)
            {
                this.GetUserBillingType(this.policySummaries);
            }

            this.StateHasChanged();
        }

        /// <summary>
        /// Each profile overwrites the result, so the last profile decides. For example, a first
        /// profile with a PartnerRecord entry followed by one without gives false. With no
        /// profiles, the previous value is returned.
        /// </summary>
        public bool HasValidWallet(My.Shared.Models.WalletData walletData)
        {
            foreach (var item in walletData.Profiles)
            {
                hasValidWallet = item.Funding.Any(o => o.PartnerRecord == true);
            }
            return hasValidWallet;
        }

        /// <summary>
        /// Loads the "accounttype" external codes that supply the default account type and the
        /// value-to-key mapping in updateEFTBank.
        /// </summary>
        private async void FillTypeDD()
        {
            this.ExternalCodesData = await APIService.GetExternalCodes("accounttype");
        }
        /// <summary>
        /// Null or empty input gives an empty string, and any length other than 6 throws. The first
        /// four characters go before the slash and the last two after it, so "123456" gives
        /// "1234/56".
        /// </summary>
        public string FormatDateString(string dateString)
        {
            if (string.IsNullOrEmpty(dateString))
            {
                return string.Empty;
            }

            if (dateString.Length != 6)
            {
                throw new ArgumentException("Input string must be in MMyyyy format");
            }

            string year = dateString.Substring(0, 4);
            string month = dateString.Substring(4, 2);


            return year + "/" + month;
        }

        /// <summary>
        /// The first four characters are read as the year and the last two as the month. Both that
        /// date and today are moved to the first day of their month, so a card whose month is the
        /// current month still returns true and last month's returns false.
        /// </summary>
        public bool GetCCStatus(string dateString)
        {
            if (dateString.Length != 6)
            {
                Gnome.ShowError("Input string must be in MMyyyy format.", dateString);
            }
            string yearString = dateString.Substring(0, 4);

            // Extract the month
            string monthString = dateString.Substring(4, 2);

            // Parse to int
            int month = 0;
            int year = 0;

            if (!int.TryParse(monthString, out month) || !int.TryParse(yearString, out year))
            {
                Gnome.ShowError("Invalid month or year in the input string.", dateString);
            }

            // Create a DateTime from the data's month and year
            DateTime dataYearMonth = new DateTime(year, month, 1);
            DateTime now = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);

            return dataYearMonth >= now;

        }
        /// <summary>
        /// Set in OnInitializedAsync from the logged-in user's customer service role.
        /// </summary>
        protected bool QuadeToUser = false;
        /// <summary>
        /// Set in LoadBankData. SavePAC and ReloadPage use it to decide whether fresh wallet data
        /// must be filtered again.
        /// </summary>
        private bool hasLapsedPolicy = false;
        protected bool hasValidWallet = false;

        public bool isChecked = false;
        /// <summary>
        /// Removes the three modal handlers added on the first render; OneIncModal must be non-null
        /// here.
        /// </summary>
        public void Dispose()
        {
            OneIncModal.OneIncUnloadedEvent -= OnOneIncUnloaded;
            OneIncModal.OneIncSaveCompleteEvent -= OnOneIncSaveComplete;
            OneIncModal.OneIncErrorEvent -= OnOneIncError;
        }
        /// <summary>
        /// Runs when the wallet modal closes. The work goes through InvokeAsync so it runs on the
        /// renderer's context, and this method returns without waiting for it. The page always
        /// reloads; card setup is entered only when the modal was opened for cards and the
        /// comparison found a change.
        /// </summary>
        private void OnOneIncUnloaded()
        {
            //Start comparing data in the backend to eliminate the need to wait for the result onscreen.
            this.InvokeAsync(async () =>
            {
                this.OneIncDataChanged = await this.CompareCreditData();

                //IF RCC OneInc
                if (this.RCCOneInc && this.OneIncDataChanged)
                {
                    await this.InvokeAsync(this.ReloadPage);
                    this.ConfigureForCreditCard();
                }
                else
                {
                    await this.InvokeAsync(this.ReloadPage);

                }
            });
        }

        /// <summary>
        /// The reload is queued but not awaited, so the card check below uses the flags as they
        /// stand when the event fires.
        /// </summary>
        private void OnOneIncSaveComplete(OneIncSaveCompleteResponse response)
        {
            this.InvokeAsync(this.ReloadPage);
            if (this.hasCreditCard && this.RCCOneInc)
            {
                this.ConfigureForCreditCard();
            }

        }

        /// <summary>
        /// Gives the same state as ChangeCard: card-change mode on, with the EFT and direct
        /// sections hidden.
        /// </summary>
        private void ConfigureForCreditCard()
        {

            this.SetUpDefaultCC = true;
            this.ManageCCPayment = false;
            this.hasEFT = false;
            this.hasDirect = false;
            this.StateHasChanged();

        }
        private void OnOneIncError(OneIncErrorResponse response)
        {
        }
        /// <summary>
        /// Replaces each profile's Billing with only the non-null entries whose BillingId is in
        /// activePolicyList. When PreviousProfilesData is still the same object, the baseline is
        /// filtered too.
        /// </summary>
        private void UpdateProfilesDataWithActivePolicies()
        {
            // Filter the Profiles data based on PolicyIds present in activePolicyList
            if (this.profilesData?.Profiles?.FirstOrDefault()?.Billing != null)
            {
                foreach (var profiles in this.profilesData.Profiles)
                {
                    profiles.Billing = profiles.Billing
                .Where(billing =>
                            billing != null && activePolicyList.Contains(billing.BillingId)
                    )
                .ToList();
                }
            }
        }
    }
}
