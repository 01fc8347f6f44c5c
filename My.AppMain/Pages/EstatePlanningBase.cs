/*
 * Backs an estate-planning page that shows a fixed FAQ list and lets a signed-in policyholder open
 * an external estate-planning site after giving consent. OnParametersSetAsync resolves the user
 * and, for users outside the customer service role, looks up the linked CymeTiaUser, its stored
 * authorization and the site URL. The modal methods reset the consent flags and
 * ToggleAuthorizationStatus flips them. GoToEstateGuru saves authorization on first use, then
 * opens the URL in a new tab on web or through the mobile open-url route otherwise. Token failures
 * mark AppState as timed out, and each caught failure is sent to telemetry.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.JSInterop;
using My.AppMain.Models.Okta;
using My.AppMain.Components;
using My.AppMain.Infrastructure;
using My.AppMain.Services;
using My.AppMain.Interfaces;
using My.Shared.Models;
using BlazorApplicationInsights.Interfaces;
using My.AppMain.Models;
using BlazorApplicationInsights.Models.Events;

namespace My.AppMain.Pages
{
    public class EstatePlanningBase : ComponentBase
    {
        [Inject] protected IGlobalVariables GlobalVariables { get; set; }
        [Inject] protected IJSRuntime JSRuntime { get; set; }
        [Inject] protected IAPIService APIService { get; set; }
        [Inject] protected IApplicationInsights AppInsights { get; set; }
        [Inject] protected IDataCache DataCache { get; set; }
        [Inject] NavigationManager NavigationManager { get; set; }
        [Inject] protected IFormFactor FormFactor { get; set; }
        [Inject] IAppState AppState { get; set; }
        protected string deviceFormFactor => FormFactor.GetFormFactor();

        /// <summary>
        /// The backdrop flag, modalDisplay and modalClass together drive the modal's visibility.
        /// </summary>
        protected bool showBackdrop = false;
        /// <summary>
        /// User consent for the current modal session; reset on every open and close.
        /// </summary>
        protected bool isAuthChecked = false;
        protected bool isAuthCheckedError = false;
        /// <summary>
        /// Mirrors the stored authorization; when true, GoToEstateGuru proceeds without consent.
        /// </summary>
        protected bool isEGAuthorized = false;
        /// <summary>
        /// Set only when loading the user fails with an unexpected error.
        /// </summary>
        protected bool isGnomeError = false;

        protected string modalDisplay = "none;";
        protected string modalClass = string.Empty;

        [CascadingParameter] public Task<AuthenticationState> AuthState { get; set; }

        protected PageGnome Gnome { get; set; }
        protected string EstateGuruUrl { get; set; }
        protected OktaLoggedInUser OktaUser { get; set; }
        protected CymeTiaUser CymeTiaUser { get; set; }
        protected IAppUser PolicyHolder { get; set; }
        protected List<FAQItem> EstatePlanningFAQs { get; set; }

        protected override async Task OnInitializedAsync()
        {
            // The content is static. Answers are MarkupString, so the HTML in the third and fourth
            // items renders as markup rather than escaped text.
            EstatePlanningFAQs = new List<FAQItem>
            {
               new FAQItem() {
                   Id = 1,
                   Question = "What is a trust?",
                   Answer = new MarkupString(@"A trust is like a secure vault for your prized assets and intentions. It's a legal framework that ensures your belongings, from family heirlooms to education funds, are managed as you wish. Beyond safeguarding assets, trusts maintain family harmony by clearly defining asset distribution, preventing potential disputes. Essentially, a trust is a blueprint to protect your wishes and strengthen family ties.  It also has the advantage of avoiding probate court and potentially reducing estate taxes, as it provides instructions on what to do with your estate as if you were still alive.")
                },
               new FAQItem()
                {
                   Id = 2,
                   Question = "What is a will?",
                   Answer = new MarkupString(@"A will is like a map for your assets, showing who gets what after you’ve passed away. It's a clear legal document that lays out how your belongings and money should be shared. If you have special wishes, you can include them. Without a will, the courts might have to guess your intentions, which can take time and lead to unexpected results. So, it's essential to have a will to make sure things go as you plan unless you have a trust.  Note: a will still needs to go through probate before assets can be disbursed.")
                },
                new FAQItem() {
                   Id = 3,
                   Question = "What are your options?",
                   Answer = new MarkupString(@"<p><span class=""fw-bold"">Revocable Living Trust:</span> A plan enabling a trustee manager to distribute your assets to your beneficiaries, helping to avoid probate and reduce estate taxes. The cost for a trust is $699.</p>
                            <p><span class=""fw-bold"">Last Will and Testament:</span> A clear legal document detailing how your estate should be managed and shared after your passing.</p>

                            <p>Included in Every Plan (trust or will):</p>
                            <ul>
                                <li>Financial power of attorney</li>
                                <li>Healthcare power of attorney</li>
                            </ul>")
                },
                new FAQItem() {
                    Id = 4,
                    Question = "How does this work?",
                    Answer = new MarkupString(@"<p>Estate Guru’s online portal simplifies the journey. The process starts by asking you initial questions to determine which document might be a good fit for your estate planning needs, including whether a revocable living trust or simple will might suit you better. You always have the option to choose a simple will, even if a revocable trust is recommended.</p>

                            <p>Next, answering additional questions will help generate the documents. The entire process takes about 20 minutes.</p>")
                },
                new FAQItem() {
                    Id = 5,
                    Question = "What is the cost?",
                    Answer = new MarkupString("There is no cost to create a simple will. Additional will(s), including one for your spouse, may be purchased for $175. Establishing a trust costs $699.")
                }
            };
        }

        /// <summary>
        /// Checking sets consent and clears the error; unchecking sets the error. After ModalOpen
        /// both are false: a first call gives consent true and error false, and a second gives
        /// consent false and error true.
        /// </summary>
        public void ToggleAuthorizationStatus()
        {
            if (isAuthChecked == false)
            {
                isAuthChecked = true;
                isAuthCheckedError = false;
            }
            else
            {
                isAuthChecked = false;
                isAuthCheckedError = true;
            }
        }

        public async Task GoToEstateGuru()
        {
            // Customer service roles have no CymeTiaUser or EstateGuruUrl, so there is nothing to open.
            if (CymeTiaUser == null)
            {
                return;
            }

            // Proceeds if consent was just given or authorization is already stored; otherwise it
            // only raises the consent error.
            if (isAuthChecked || isEGAuthorized)
            {
                // Authorization is saved once. The URL opens whatever the save returns; a false
                // result only means the next attempt needs consent again.
                if (!isEGAuthorized)
                {
                    await SaveEGAuthorization();
                }

                if (deviceFormFactor == "Web")
                {
                    // Calls the browser's window.open with "_blank" for a new tab; ModalClose then
                    // hides the modal and resets consent.
                    await JSRuntime.InvokeVoidAsync("open", EstateGuruUrl, "_blank");
                    ModalClose();
                }
                else
                {
                    // Same ampersand escaping as the signing redirect, so the target's query
                    // survives; the return goes to /estate-planning.
                    string encodedTargetUrl = EstateGuruUrl.Replace("&", "%26");
                    NavigationManager.NavigateTo($"/open-url-mobile?targetUrl={encodedTargetUrl}&redirectUrl=/estate-planning", false);
                }

            }
            else
            {
                isAuthCheckedError = true;
            }
        }

        /// <summary>
        /// Runs on every parameter update, not just the first, so the user lookup repeats each
        /// time.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            try
            {
                var user = (await AuthState).User;
                // Set before the authentication check, so PolicyHolder is populated even for users
                // who are not signed in.
                PolicyHolder = user.ToPolicyHolder();

                if (user.Identity.IsAuthenticated)
                {
                    // A failed cast or a missing logged-in user falls to the general catch below.
                    OktaUser = (OktaLoggedInUser)user.ToLoggedInUser();
                    // Customer service roles skip the lookup, which leaves EstateGuruUrl and
                    // CymeTiaUser unset for them.
                    if (!OktaUser.LoggedInUser.InRoleCustomerService)
                    {
                        var guid = OktaUser.LoggedInUser.CymeTiaId;
                        // When the signed-in user has no CymeTiaId, the subject stored in the
                        // cached CymeTiaUser access token is used instead.
                        if (string.IsNullOrEmpty(guid))
                        {
                            guid = (await DataCache.GetAsync<CymeTiaUser>()).LsAccessToken.LSSubject;
                        }

                        // isEGAuthorized takes the stored flag, so users who authorized earlier
                        // skip the consent step.
                        CymeTiaUser = await APIService.GetCymeTiaUser(OktaUser.LoggedInUser.NORRIVANClientId, guid);
                        isEGAuthorized = CymeTiaUser.IsEGAuthorized;
                        EstateGuruUrl = $"{GlobalVariables.CymeTia.EstateGuruDomain}/oauth2/init?use=norrivan";
                    }
                }
            }

            catch (AccessTokenNotAvailableException ex)
            {
                AppState.IsTimedOut = true;
                AppState.NotifyStateChanged();
                // Timeouts show the timeout state instead of the page error but are still tracked.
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
                await GlobalExtentions.TrackError(AppInsights, ex, "Estate Planning failed");
                // isGnomeError lets the markup react to a failed load.
                Gnome.ShowError();
                isGnomeError = true;
            }
        }

        /// <summary>
        /// Consent and error flags reset on each open so an earlier session's state does not carry
        /// over; StateHasChanged forces a re-render.
        /// </summary>
        public void ModalOpen()
        {
            modalDisplay = "block";
            modalClass = "show";
            showBackdrop = true;
            isAuthCheckedError = false;
            isAuthChecked = false;
            StateHasChanged();
        }

        public void ModalClose()
        {
            modalDisplay = "none";
            modalClass = string.Empty;
            showBackdrop = false;
            isAuthCheckedError = false;
            isAuthChecked = false;
            StateHasChanged();
        }

        private async Task SaveEGAuthorization()
        {
            // The flag is set before saving so the saved record carries the authorization.
            // isEGAuthorized then follows the API result, while the object keeps true even if the
            // save returns false.
            CymeTiaUser.IsEGAuthorized = true;
            isEGAuthorized = await APIService.SaveCymeTiaUser(CymeTiaUser);
        }
    }
}
