/*
 * Runs a billing confirmation page for one policy. After the first render it loads the policy and
 * sends the user to a thank-you page when there is nothing to set up; otherwise it prepares the
 * billing mode choice, a prefilled bank account and the draw-day label. Save applies a changed
 * billing mode, then shows the direct-billing panel or ends on the thank-you page. SavePAC
 * validates the routing number, applies the mode, submits the bank account and clears the
 * requirement, and it needs bankData, which ValidateRoutingNumber fills before updateEFTBank reads
 * it. Access token failures mark the shared app state as timed out instead of showing an error.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using My.AppMain.Models.Okta;
using My.AppMain.Components;
using My.Shared.Models;
using My.AppMain.Infrastructure;
using Microsoft.AspNetCore.Components.Web;
using My.AppMain.Services;
using My.Shared.Infrastructure;
using System.Text.Json;
using System.ComponentModel.DataAnnotations;
using BlazorApplicationInsights.Interfaces;
using My.AppMain.Interfaces;

namespace My.AppMain.Pages;

public class BillingConfirmationBase : ComponentBase
{
    [CascadingParameter]
    public Task<AuthenticationState> AuthState { get; set; }

    [Inject]
    private IAPIService APIService { get; set; }

    [Inject]
    protected IGlobalVariables GlobalVariables { get; set; }

    [Inject]
    private IApplicationInsights AppInsights { get; set; }

    protected IAppUser PolicyHolder { get; set; }
    protected PageGnome Gnome { get; set; }
    protected FeatureFlags Features = new FeatureFlags();
    protected PolicyData PolicyDataToProcess { get; set; } = new PolicyData();
    [Inject]
    protected NavigationManager NavigationManager { get; set; }

    [Inject]
    private IAppState AppState { get; set; }
    #region Parameters

    [Parameter]
    public string PolicyId { get; set; }

    #endregion Parameters

    /// <summary>
    /// Form values for the account being set up. ProcessBillingConfirmation prefills them, the
    /// markup can edit them, and updateEFTBank sends them as the single new account.
    /// </summary>
    public PolicyBankData policyBankData = new PolicyBankData();
    /// <summary>
    /// Accounts already on file for the client. They are loaded only in the BillType "4" branch,
    /// and updateEFTBank submits nothing while the list is empty.
    /// </summary>
    public BankAcctList bankAcctList = new BankAcctList();
    protected ExternalCodesData ExternalCodesData { get; set; }
    /// <summary>
    /// Bank lookup result stored by ValidateRoutingNumber. updateEFTBank reads BankName from it, so
    /// validation must succeed before the bank update runs.
    /// </summary>
    public BankData bankData;
    public bool showBillingConfirmation = true;
    public bool showModeSelection = true;
    /// <summary>
    /// Starts as the policy's current BillMode. Save and SavePAC call UpdatePolicyBillMode only
    /// when this value differs from it.
    /// </summary>
    public string selectedMode;
    /// <summary>
    /// Withdraw day with an ordinal suffix added by ProcessBillingConfirmation, such as "21st". It
    /// is passed to the thank-you page as drawDay.
    /// </summary>
    public string lblDrawDay = string.Empty;
    public bool showPAC = false;
    public bool showDirect = false;
    public bool showBackButton = false;

    /// <summary>
    /// PolicyHolder supplies the client id and user name used in every later API request.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        PolicyHolder = (await AuthState).User.ToPolicyHolder();
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // The loading work runs once, on the first render only.
        if (firstRender)
        {
            // Clear all error messages and show Gnome.
            Gnome.HideError();
            Gnome.StartWaiting();

            try
            {
                // Feature flags are fetched before the policy, so a failure here goes to the same
                // catch blocks.
                Features = await FeatureFlags.InitializeAsync(APIService);

                if (!string.IsNullOrWhiteSpace(PolicyId))
                {
                    await ProcessBillingConfirmation();
                    // Re-renders so the fields set by ProcessBillingConfirmation show up after the
                    // first render.
                    StateHasChanged();
                }
                else
                {
                    showBillingConfirmation = false;
                    Gnome.ShowError("There was a problem processing your policy.", $"No policy number was specified.  Please refresh the page or contact us for assistance.");
                }
            }
            catch(APINotAcceptableException ex)
            {
                // The service's error body is taken from the inner exception message as JSON, and
                // its "content" property is read. If content is blank, no error is shown.
                JsonElement element = JsonDocument.Parse(ex.InnerException.Message).RootElement;
                string content = element.GetProperty("content").GetString();
                if (!string.IsNullOrWhiteSpace(content))
                {

                    string message = string.Empty;
                    if (content.Contains("CS90819001"))
                    {
                        message = "You do not have permission to view details for this policy.";
                    }
                    else if (content.Contains("CS99000001"))
                    {
                        message = $"Policy Access Control record (TZPAC) not found.";
                    }
                    // When neither code matches, the message is only this contact line. The text
                    // holds an HTML mailto link, so the error display has to render markup.
                    message += $" Please contact customer service at {GlobalVariables.ContactInfo.CustomerServicePhone} or email <a href = \"mailto:{GlobalVariables.ContactInfo.CustomerServiceEmail}\">{GlobalVariables.ContactInfo.CustomerServiceEmail}</a>.";
                    Gnome.ShowError("There was a problem processing your policy.", message);
                }
            }
            catch (AccessTokenNotAvailableException atnaEx)
            {
                // Other listeners to AppState are notified so they can react to the expired
                // session.
                AppState.IsTimedOut = true;
                AppState.NotifyStateChanged();
                await AppInsights.TrackError(atnaEx, $"Access token expired.");
            }
            catch( APIUnauthorizedException apiUA)
            {
                AppState.IsTimedOut = true;
                AppState.NotifyStateChanged();
                await AppInsights.TrackError(apiUA, $"Access token expired.");
            }
            catch (Exception ex)
            {
                await AppInsights.TrackError(ex, $"An error occurred while processing E-delivery Billing Confirmation for Policy id {PolicyId}.");
                Gnome.ShowError();
            }
            finally
            {
                // Runs on every path, so the waiting indicator is always stopped.
                Gnome.StopWaiting();
            }
        }
    }

    //Main method to process Billing confirmation details.
    private async Task ProcessBillingConfirmation()
    {
        // A response without a PolicyId hides the confirmation section; see the else branch at the
        // end of this method.
        PolicyDataToProcess = await this.APIService.GetPolicyData(this.PolicyId);
        if (!string.IsNullOrWhiteSpace(PolicyDataToProcess.PolicyId))
        {
            // A bank account holder already on the policy means there is nothing to confirm, so
            // the user leaves with noteCode B.
            if (!string.IsNullOrWhiteSpace(PolicyDataToProcess.PolicyBankInfo.AcctHolder))
            {
                NavigationManager.NavigateTo($"/complete-thankyou?noteCode=B");
                return;
            }

            decimal newAmt = 0;
            // Amounts that don't parse or are zero or negative end with noteCode P. For example,
            // "0.00" gives P and "abc" gives P, while "25.10" goes on.
            bool success = decimal.TryParse(PolicyDataToProcess.AmtDueUnformatted, out newAmt);
            if (!success || newAmt <= 0)
            {
                NavigationManager.NavigateTo($"/complete-thankyou?noteCode=P");
                return;
            }

            // When InItPremCCInd is "Y", the page continues only if GetUpsell returns true;
            // otherwise it goes to the plain thank-you page.
            if (PolicyDataToProcess.InItPremCCInd == "Y")
            {
                bool upsell = await this.APIService.GetUpsell(PolicyId);
                if (upsell == false)
                {
                    NavigationManager.NavigateTo($"/complete-thankyou");
                    return;
                }
            }

            selectedMode = PolicyDataToProcess.BillMode;
            // For every BillType other than "4", the first premium option with mode code "01" is
            // removed from the list the user chooses from.
            if (PolicyDataToProcess.BillType != "4")
            {
                var policyPremium = PolicyDataToProcess.PolicyPremiums.FirstOrDefault(m => m.PremModeCode == "01");
                if (!string.IsNullOrWhiteSpace(policyPremium.PremModeCode))
                {
                    PolicyDataToProcess.PolicyPremiums.Remove(policyPremium);
                }
                showPAC = false;
                showBackButton = false;
                if (!string.IsNullOrWhiteSpace(PolicyDataToProcess.PolicyBankInfo.AcctHolder))
                {
                    policyBankData.AcctHolder = PolicyDataToProcess.PolicyBankInfo.AcctHolder;
                    policyBankData.RoutingNumber = PolicyDataToProcess.PolicyBankInfo.BankBranch;
                    policyBankData.AcctNumber = PolicyDataToProcess.PolicyBankInfo.AcctNumber;
                    policyBankData.AcctType = PolicyDataToProcess.PolicyBankInfo.AcctType;
                }
            }
            else
            {
                // Otherwise the account-type codes and the client's existing bank accounts are
                // loaded, and the form is prefilled from the first account in BankingDetails.
                FillTypeDD();
                bankAcctList = await this.APIService.GetBankAcctList(PolicyHolder.NORRIVANClientId);
                if (bankAcctList.BankingDetails.Count > 0)
                {
                    policyBankData.AcctHolder = bankAcctList.BankingDetails.Select(bank => bank.ClientName).FirstOrDefault();
                    policyBankData.RoutingNumber = bankAcctList.BankingDetails.Select(bank => bank.RoutingNumber).FirstOrDefault();
                    policyBankData.AcctNumber = bankAcctList.BankingDetails.Select(bank => bank.AcctNumber).FirstOrDefault();
                    policyBankData.AcctType = bankAcctList.BankingDetails.Select(bank => bank.AcctTypeCode).FirstOrDefault();
                }
                showDirect = false;
                // The back button is enabled in this branch only.
                showBackButton = true;
            }

            lblDrawDay = PolicyDataToProcess.WithdrawDate;
            if (!string.IsNullOrWhiteSpace(lblDrawDay))
            {
                // The suffix depends on the last character of WithdrawDate, and 11, 12 and 13 are
                // special cases. For example, "21" gives "21st", "11" gives "11th", "3" gives
                // "3rd" and "15" gives "15th".
                switch (PolicyDataToProcess.WithdrawDate.Substring(PolicyDataToProcess.WithdrawDate.Length - 1, 1))
                {
                    case "1":
                        if (lblDrawDay == "11")
                        {
                            lblDrawDay = lblDrawDay + "th";
                            break;
                        }
                        lblDrawDay = lblDrawDay + "st";
                        break;
                    case "2":
                        if (lblDrawDay == "12")
                        {
                            lblDrawDay = lblDrawDay + "th";
                            break;
                        }
                        lblDrawDay = lblDrawDay + "nd";
                        break;
                    case "3":
                        if (lblDrawDay == "13")
                        {
                            lblDrawDay = lblDrawDay + "th";
                            break;
                        }
                        lblDrawDay = lblDrawDay + "rd";
                        break;
                    default:
                        lblDrawDay = lblDrawDay + "th";
                        break;
                }
            }
        }
        else
        {
            showBillingConfirmation = false;
        }
    }

    /// <summary>
    /// Goes back from the PAC panel to the mode selection panel.
    /// </summary>
    public void BackClick()
    {
        this.showModeSelection = true;
        showPAC = false;
        showBackButton = false;
    }

    /// <summary>
    /// Hides mode selection and shows the PAC panel with a back button.
    /// </summary>
    public void ContinueClick()
    {
        this.showModeSelection = false;
        showPAC = true;
        this.showBackButton = true;
    }

    /// <summary>
    /// Each step depends on the one before it. A failed routing check returns early (finally still
    /// stops the waiting indicator), then the bill mode is changed, then the bank is updated. Only
    /// a true result from updateEFTBank clears the DEFTA requirement and moves on.
    /// </summary>
    public async void SavePAC()
    {
        Gnome.HideError();
        Gnome.StartWaiting();

        try
        {
            bool result = await ValidateRoutingNumber();
            // The reason for a false result is already in policyBankData.CustomErrorMessage or in
            // the Gnome error.
            if (result == false) return;

            if (PolicyDataToProcess.BillMode != selectedMode)
            {
                UpdatePolicy data = new UpdatePolicy();
                data.PolicyId = PolicyId;
                data.BillMode = selectedMode;
                data.Timestamp = PolicyDataToProcess.Timestamp;
                data.IrDrawer = PolicyDataToProcess.IrDrawer;
                data.PortalUserId = PolicyHolder.UserName;

                await this.APIService.UpdatePolicyBillMode(data);
            }

            bool isUpdateDEFTA = await updateEFTBank();
            if (isUpdateDEFTA)
            {
                await this.APIService.UpdateDEFTARequirement(PolicyId);
                NavigationManager.NavigateTo($"/complete-thankyou?drawDay={lblDrawDay}");
            }
        }
        catch (AccessTokenNotAvailableException atnaEx)
        {
            AppState.IsTimedOut = true;
            AppState.NotifyStateChanged();
            await AppInsights.TrackError(atnaEx, $"Access token expired.");
        }
        catch (APIUnauthorizedException apiUaEx)
        {
            AppState.IsTimedOut = true;
            AppState.NotifyStateChanged();
            await AppInsights.TrackError(apiUaEx, $"Access token expired.");           
        }
        catch (APINotAcceptableException apiNaEx)
        {
            // A not-acceptable response here is handled as finished, the same way as the success
            // path: the requirement is cleared and the thank-you page is shown.
            await this.APIService.UpdateDEFTARequirement(PolicyId);
            NavigationManager.NavigateTo($"/complete-thankyou?drawDay={lblDrawDay}");
        }
        catch (Exception ex)
        {
            await AppInsights.TrackError(ex, $"An error occurred while updatating blling mode from {PolicyDataToProcess.BillingMode} to {selectedMode} or updating bank details for Policy id {PolicyId}.");
            Gnome.ShowError();
        }
        finally
        {
            Gnome.StopWaiting();
        }
    }

    /// <summary>
    /// Returns true only when the bank lookup succeeds. Every caught exception leaves the result
    /// false.
    /// </summary>
    private async Task<bool> ValidateRoutingNumber()
    {
        bool isRoutingNumberValid = false;

        // Clears any earlier message, so a retry that succeeds shows no stale error.
        policyBankData.CustomErrorMessage = string.Empty;
        try
        {
            // Routing numbers that start with "5" are rejected here, before any API call.
            if (policyBankData.RoutingNumber.StartsWith("5"))
            {
                policyBankData.CustomErrorMessage = "Routing numbers beginning with a 5 are for internal bank use only (e.g. deposit slips).  Please use the routing number from a check or obtain the routing number for your bank.";
                return isRoutingNumberValid;
            }
            bankData = await this.APIService.GetBankLookUp(policyBankData.RoutingNumber);
            isRoutingNumberValid = true;
        }
        catch (AccessTokenNotAvailableException atnaEx)
        {
            AppState.IsTimedOut = true;
            AppState.NotifyStateChanged();
            await AppInsights.TrackError(atnaEx, $"Access token expired.");
        }
        catch (APIUnauthorizedException apiUaEx)
        {
            AppState.IsTimedOut = true;
            AppState.NotifyStateChanged();
            await AppInsights.TrackError(apiUaEx, $"Access token expired.");            
        }
        catch (APINotAcceptableException naEx)
        {
            // The service's "content" text is shown to the user as the routing number error.
            JsonElement element = JsonDocument.Parse(naEx.InnerException.Message).RootElement;
            JsonElement message = element.GetProperty("content");
            string customErrorMessage = message.GetString();
            policyBankData.CustomErrorMessage = customErrorMessage;
        }
        catch (Exception ex)
        {
            await AppInsights.TrackError(ex, $"An error occurred while validating routing number {policyBankData.RoutingNumber} for Policy id {PolicyId}.");
            Gnome.ShowError();
        }

        // Re-renders so CustomErrorMessage or the Gnome error becomes visible.
        this.StateHasChanged();
        return isRoutingNumberValid;
    }

    /// <summary>
    /// Builds one request that lists the client's existing accounts, from BankingDetails and
    /// PolicyAccDetails, next to the single new account from policyBankData. It returns the API
    /// result, or false without calling anything when no existing accounts were loaded.
    /// </summary>
    private async Task<bool> updateEFTBank()
    {
        bool isUpdateDEFTA = false;
        if (bankAcctList.BankingDetails.Count > 0)
        {
            // The user's IP address is fetched and sent with the bank change.
            IpResponse ipObj = await this.APIService.GetIpAddress();
            UserBankDetail userBankDetail = new UserBankDetail();
            userBankDetail.PolicyId = PolicyId;

            userBankDetail.IPAddress = ipObj.IpAddress;
            userBankDetail.ClientId = PolicyHolder.NORRIVANClientId;
            userBankDetail.UserName = PolicyHolder.UserName;
            userBankDetail.ClientName = bankAcctList.CliName;
            userBankDetail.CurrCLIName = policyBankData.AcctHolder;
            userBankDetail.BankTS = bankAcctList.TransactionNumber;
            userBankDetail.CurrBankCLIID = PolicyHolder.NORRIVANClientId;
            userBankDetail.CurrCLIBankID = PolicyHolder.NORRIVANClientId;
            userBankDetail.BankNewCLIID = PolicyHolder.NORRIVANClientId;
            userBankDetail.CurrApoInd = "N";
            userBankDetail.CurrCLIType = "A";
            userBankDetail.ClientType = "A";
            userBankDetail.CurrBankName = this.bankData.BankName;

            // Only this policy is attached to the change.
            userBankDetail.BankPolID = [this.PolicyId];
            userBankDetail.CurrBankAccIdArr = bankAcctList.BankingDetails.Select(bank => bank.AcctNumber).ToArray();
            userBankDetail.CurrBankAcctTypeArr = bankAcctList.BankingDetails.Select(bank => bank.AcctTypeCode).ToArray();
            userBankDetail.CurrBankRoutingArr = bankAcctList.BankingDetails.Select(bank => bank.RoutingNumber).ToArray();
            userBankDetail.CurrBankAccNumArr = bankAcctList.BankingDetails.Select(bank => bank.SeqNumber).ToArray();
            userBankDetail.BankFutreIndArr = bankAcctList.PolicyAccDetails.Select(bank => bank.FutureInd).ToArray();
            userBankDetail.BankInsNameArr = bankAcctList.PolicyAccDetails.Select(bank => bank.InsuredName).ToArray();
            userBankDetail.BankPolCurrSeqArr = ["01"];
            userBankDetail.BankPolNewSeqArr = [];
            userBankDetail.BankPolStat = PolicyDataToProcess.PolicyStatus;
            userBankDetail.BankDrawer = PolicyDataToProcess.IrDrawer;
            // The new account fields are one-element arrays, lined up with the existing-account
            // arrays above.
            userBankDetail.NewBankAcctArr = [policyBankData.AcctNumber];
            userBankDetail.NewBankAcctTypeArr = [policyBankData.AcctType];
            userBankDetail.NewBankRoutingArr = [policyBankData.RoutingNumber];

            isUpdateDEFTA = await this.APIService.UpdateBank(userBankDetail);
        }

        return isUpdateDEFTA;
    }

    /// <summary>
    /// Applies a changed bill mode and then reads the policy again. Only an amount due that parses
    /// and is below zero, such as "-12.50", counts as nothing due and ends with noteCode P. An
    /// amount of "0.00", or a failed update or re-read, still shows the direct-billing panel.
    /// </summary>
    public async void Save()
    {
        Gnome.HideError();
        Gnome.StartWaiting();

        try
        {
            bool paymentDue = true;

            if (PolicyDataToProcess.BillMode != selectedMode)
            {
                UpdatePolicy data = new UpdatePolicy();
                data.PolicyId = PolicyId;
                data.BillMode = selectedMode;
                data.Timestamp = PolicyDataToProcess.Timestamp;
                data.IrDrawer = PolicyDataToProcess.IrDrawer;
                data.PortalUserId = PolicyHolder.UserName;

                bool billChange = await this.APIService.UpdatePolicyBillMode(data);

                if (billChange)
                {

                    var policyData = await this.APIService.GetPolicyData(PolicyId);

                    if (policyData is not null)
                    {
                        decimal amtDue = 0;
                        if (decimal.TryParse(policyData.AmtDueUnformatted, out amtDue) && amtDue < 0)
                        {
                            paymentDue = false;
                        }
                    }
                }
            }

            if (paymentDue)
            {
                showDirect = true;
                showModeSelection = false;
                // Needed because this async void handler runs outside the component's own awaited
                // lifecycle.
                StateHasChanged();
            }
            else
            {
                NavigationManager.NavigateTo($"/complete-thankyou?noteCode=P");
            }
        }
        catch (AccessTokenNotAvailableException atnaEx)
        {
            AppState.IsTimedOut = true;
            AppState.NotifyStateChanged();
            await AppInsights.TrackError(atnaEx, $"Access token expired.");
        }
        catch (APIUnauthorizedException apiUaEx)
        {
            AppState.IsTimedOut = true;
            AppState.NotifyStateChanged();
            await AppInsights.TrackError(apiUaEx, $"Access token expired.");
        }
        catch (Exception ex)
        {
            await AppInsights.TrackError(ex, $"An error occurred while updatating blling mode from {PolicyDataToProcess.BillingMode} to {selectedMode} for Policy id {PolicyId}.");
            Gnome.ShowError();
        }
        finally
        {
            Gnome.StopWaiting();
        }
    }

    /// <summary>
    /// Loads the account-type codes into ExternalCodesData for the account type dropdown.
    /// </summary>
    private async void FillTypeDD()
    {
        ExternalCodesData = await this.APIService.GetExternalCodes("accounttype");
    }
}
