/*
 * Builds the policy dashboard for the signed-in client. Initialization reads the authentication
 * state and loads feature flags, then sends a customer-service user with no usable impersonated
 * client to the find-customer page. When the current project is 0 it also loads document
 * availability and agent detail, and may build a base64-encoded registration link for a banner. It
 * then loads the policy list: if any summary lacks a policy id, NoPolicyExist is set; otherwise
 * the heading label is set and one dashboard detail per policy is fetched in parallel. Static
 * helpers turn codes, amounts, names, emails and phone numbers into HTML-encoded markup for the
 * page.
 */
using BlazorApplicationInsights.Interfaces;
using global::My.AppMain.Infrastructure;
using global::My.AppMain.Interfaces;
using global::My.AppMain.Models.Okta;
using global::My.AppMain.Services;
using global::My.Shared.Extensions;
using global::My.Shared.Infrastructure;
using global::My.Shared.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.JSInterop;
using System.Net;

namespace My.AppMain.Pages
{
    public class MyPoliciesBase : ComponentBase
    {
        protected IAppUser PolicyHolder { get; set; } = new AppUser();
        protected List<PolicySummary>? PolicySummaries { get; set; }
        #region customer service captured data
        [CascadingParameter]
        public Task<AuthenticationState>? AuthState { get; set; }
        #endregion
        [Inject]
        protected IGlobalVariables GlobalVariables { get; set; } = default!;
        [Inject]
        private IAPIService APIService { get; set; } = default!;
        [Inject]
        private IApplicationInsights AppInsights { get; set; } = default!;
        [Inject]
        private IAppState AppState { get; set; } = default!;
        /// <summary>
        /// Heading label; stays empty until GetPolicySummary sets it to "My Annuities" or "My
        /// Policies".
        /// </summary>
        protected string MyPolicies = "";
        protected ClientDocumentLS? ClientDocumentForLS { get; set; }
        /// <summary>
        /// True for users in the customer-service role; set during initialization.
        /// </summary>
        public bool QuadeToUser { get; set; } = false;
        protected FeatureFlags Features = new FeatureFlags();
        protected bool hasOnlyAnnuities = false;
        protected bool anyBillingRestricted = false;

        protected string? CymeTiaRegistrationLink { get; set; }
        [Inject]
        protected ILocalStorageService LocalStorage { get; set; } = default!;
        [Inject]
        protected NavigationManager NavigationManager { get; set; } = default!;
        protected PageGnome? Gnome { get; set; }
        protected List<PolicyDashboardDetail> PolicyDetails { get; set; } = new List<PolicyDashboardDetail>();
        /// <summary>
        /// Set after the try statement whether it succeeded or hit a caught failure, but not on the
        /// find-customer redirect, which returns early.
        /// </summary>
        protected bool doneLoading = false;
        public bool NoPolicyExist = false;
        protected override async Task OnInitializedAsync()
        {
            var state = await AuthState!;
            IOktaLoggedInUser? oktaUser = state.User.ToLoggedInUser();
            PolicyHolder = state.User.ToPolicyHolder();

            // Feature flags are loaded from the API before the redirect decision, so they are
            // fetched even for users who are redirected.
            Features = await FeatureFlags.InitializeAsync(APIService);

            QuadeToUser = oktaUser.LoggedInUser.InRoleCustomerService ? true : false;

            // Redirects only an existing customer-service user whose impersonated user is missing
            // or lacks a client id; the return stops all further loading.
            if (oktaUser?.LoggedInUser?.Exists == true
                && oktaUser.LoggedInUser.InRoleCustomerService
                && (oktaUser?.ImpersonatedUser?.Exists == false || !oktaUser.ImpersonatedUser.HasNORRIVANClientId))
            {
                //This user exists in applicationUser as a Customer Service Specialist.
                NavigationManager.NavigateTo("/find-customer", false);
                return;
            }

            try
            {
                // Document availability, agent detail and the banner link are fetched only when
                // the current project is 0, the same condition CanPay requires.
                if (this.GlobalVariables.CurrentProject == 0)
                {
                    ClientDocumentForLS = await APIService.AvailableLSDocuments(PolicyHolder.NORRIVANClientId);

                    var agentDetail = await APIService.AgentDetail(PolicyHolder.NORRIVANClientId);
                    // showLSBanner reads ClientDocumentForLS, so the documents call above must
                    // finish first.
                    if (showLSBanner())
                    {
                        var OktaUser = state.User.ToLoggedInUser();

                        var client = await APIService.OwnerContact(PolicyHolder.NORRIVANClientId, PolicyHolder.UserName);
                        // Names come from the logged-in user, the agency from the agent detail and
                        // the email from the owner contact. The fields are joined without URL
                        // encoding, then the whole string is base64 encoded and escaped once as
                        // the data query value.
                        var clientlinkParams = $"ClientID={OktaUser.LoggedInUser.NORRIVANClientId}" +
                            $"&AgencyID={agentDetail.BranchId}" +
                            $"&FirstName={OktaUser.LoggedInUser.FirstName}" +
                            $"&LastName={OktaUser.LoggedInUser.LastName}" +
                            $"&Email={client.Email}" +
                            $"&Centrian=False";

                        var encodedParams = clientlinkParams.EncodeToBase64();
                        CymeTiaRegistrationLink = $"{GlobalVariables.CymeTia.Domain}/registration/{GlobalVariables.CymeTia.RegisterToken}/step2?utm_source=mysbli&utm_medium=banner&utm_campaign=banner1&data={Uri.EscapeDataString(encodedParams)}";
                    }

                }

                PolicySummaries = await APIService.PolicyList(PolicyHolder.NORRIVANClientId, true);
                // One summary with a null or empty PolicyID marks the client as having no policies
                // and skips every detail request; the loop stops at the first such entry.
                foreach (PolicySummary policySummary in PolicySummaries)
                {
                    if (string.IsNullOrEmpty(policySummary.PolicyID))
                    {
                        NoPolicyExist = true;
                        break;
                    }
                }

                if (!NoPolicyExist)
                {
                    await GetPolicySummary();
                }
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
            catch (InvalidOperationException ex)
            {
                // Logged with its own message and shows the page error, but unlike the general
                // catch it keeps ClientDocumentForLS.
                await AppInsights.TrackError(ex, "An error occurred while getting Policy dashboard data.");
                Gnome!.ShowError();
            }

            catch (Exception ex)
            {
                // Clearing the document data makes showLSBanner return false after a general
                // failure.
                ClientDocumentForLS = null;
                await AppInsights.TrackError(ex, "An error occurred while fetching Policy dashboard data.");
                Gnome!.ShowError();
            }
            doneLoading = true;
        }

        private async Task GetPolicySummary()
        {
            //Changing my policy label text
            hasOnlyAnnuities = false;
            // Any "A" summary with no "L" summary gives "My Annuities" and sets hasOnlyAnnuities;
            // both types together, or no "A" at all, give "My Policies".
            if (PolicySummaries.Any(p => p.PolicyType == "A"))
            {
                if (!PolicySummaries.Any(p => p.PolicyType == "L"))
                {
                    MyPolicies = "My Annuities";
                    hasOnlyAnnuities = true;
                }
                else
                    MyPolicies = "My Policies";
            }
            else
                MyPolicies = "My Policies";
            // Renders the label before the detail requests start.
            StateHasChanged();

            // All detail requests start together and are awaited as a group; PolicyDetails fills
            // in completion order, not list order, and one failed request makes WhenAll throw into
            // the caller's catch blocks.
            List<Task> policyDetailRequests = new List<Task>();
            foreach (var policyItem in PolicySummaries)
            {
                policyDetailRequests.Add(GetPolicyDetail(policyItem.PolicyID));
            }
            await Task.WhenAll(policyDetailRequests);
            StateHasChanged();
        }

        /// <summary>
        /// Takes the first letter of the first and last words; "Jane Q Doe" gives "JD". Empty words
        /// are skipped, and a name with no words gives an empty pill.
        /// </summary>
        protected static MarkupString ConvertToPill(string beneName)
        {
            var split = beneName.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (split.Length == 0)
            {
                return new MarkupString(string.Empty);
            }
            // The two letters are HTML encoded before becoming markup; a single word such as
            // "Cher" gives "CC".
            return new MarkupString(WebUtility.HtmlEncode(split[0].Substring(0, 1) + split[split.Length - 1].Substring(0, 1)));
        }
        /// <summary>
        /// Any code other than "4", "G" or "R", including null, is shown as "Direct Bill".
        /// </summary>
        protected static MarkupString TranslateBillTypeCode(string code)
        {
            if (code == "4")
            {
                return new MarkupString("Bank Transfer");
            }
            else if (code == "G")
            {
                return new MarkupString("Partner Direct Pay");
            }
            else if (code == "R")
            {
                return new MarkupString("Recurring Credit Card");
            }
            else
            {
                return new MarkupString("Direct Bill");
            }
        }

        /// <summary>
        /// Drops a ".00" fraction: "12.00" gives "12", "12.50" stays "12.50" and "12" stays "12".
        /// The output is always HTML encoded.
        /// </summary>
        protected static MarkupString DecimalCheck(string amt)
        {
            var split = amt.Split('.');
            if (split.Length == 1) { return new MarkupString(WebUtility.HtmlEncode(split[0])); }
            if (split[1] == "00")
            { return new MarkupString(WebUtility.HtmlEncode(split[0])); }
            return new MarkupString(WebUtility.HtmlEncode(amt));
        }

        /// <summary>
        /// Payment needs project 0, a positive amount due and a billing code that BillingRestricted
        /// does not match.
        /// </summary>
        protected bool CanPay(double AmountDue, string RestrictBill, string PaymentAllowed)
        {
            return GlobalVariables.CurrentProject == 0 && AmountDue > 0 && !BillingRestricted(RestrictBill);
        }

        /// <summary>
        /// Restricted for "O", "X" or "D"; any other value, including null, counts as unrestricted.
        /// </summary>
        protected static bool BillingRestricted(string RestrictBill)
        {

            return (RestrictBill == "O" || RestrictBill == "X" || RestrictBill == "D");
        }
        /// <summary>
        /// The same encoded text fills the mailto target and the link text, so markup in the
        /// address renders as text.
        /// </summary>
        protected static MarkupString FormatEmail(string email)
        {
            var encodedEmail = WebUtility.HtmlEncode(email);
            return new MarkupString($"<a href=\"mailto:{encodedEmail}\">{encodedEmail}</a>");
        }
        protected static MarkupString FormatPhone(string telephone)
        {
            var encodedTelephone = WebUtility.HtmlEncode(telephone);
            return new MarkupString($"<a href=\"tel:{encodedTelephone}\">{encodedTelephone}</a>");
        }

        /// <summary>
        /// Appends each detail as its response arrives; GetPolicySummary starts one call per
        /// policy.
        /// </summary>
        private async Task GetPolicyDetail(string policyID)
        {
            PolicyDetails.Add((await APIService.PolicyDashboardDetail(policyID)));
        }

        /// <summary>
        /// The banner needs the NewDocuments flag and at least one client document holding a policy
        /// document whose DocId contains "POLPK"; the single &amp; evaluates both sides.
        /// </summary>
        protected bool showLSBanner()
        {
            if (ClientDocumentForLS != null)
            {
                var banner = ClientDocumentForLS.ClientDocuments.Exists(d => d.PolicyDocuments.Any(pd => pd.DocId.Contains("POLPK")));
                return ClientDocumentForLS.NewDocuments & banner;
            }
            return false;
        }
    }
}
