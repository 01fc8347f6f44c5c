/*
 * Backs an e-delivery page where a policyholder signs a delivered policy and can accept or decline
 * upsell coverage options. OnInitializedAsync first loads the e-delivery record and the policy
 * list in parallel, matches the policy to sign and builds the URL to return to after signing. It
 * then loads upsell options and policy detail in a second phase whose failures are tolerated.
 * RedirectToSigning sends the prepared EDeliveryView to get a signing URL, while ChooseKeep and
 * ChooseUpsell post an UpsellSelection built from upsellOptions. Token and authorization failures
 * set AppState.IsTimedOut and notify listeners instead of showing an error.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using My.AppMain.Models.Okta;
using My.AppMain.Components;
using My.AppMain.Infrastructure;
using My.AppMain.Models;
using My.AppMain.Services;
using My.AppMain.Interfaces;
using My.Shared.Infrastructure;
using My.Shared.Models;

namespace My.AppMain.Pages
{
    public class DeliveryBase : ComponentBase
    {
        [CascadingParameter] public Task<AuthenticationState> AuthState { get; set; }
        [Inject] protected IGlobalVariables GlobalVariables { get; set; }
        [Inject] private IAPIService APIService { get; set; }
        [Inject] protected NavigationManager NavigationManager { get; set; }
        [Inject] protected IDataCache DataCache { get; set; }
        [Inject] protected IFormFactor FormFactor { get; set; }
        [Inject] IAppState AppState { get; set; }
        /// <summary>
        /// Read on every access; each comparison with "Web" picks between direct browser navigation
        /// and the mobile open-url route.
        /// </summary>
        protected string deviceFormFactor => FormFactor.GetFormFactor();

        /// <summary>
        /// Not injected or assigned in this class; both error display and the waiting indicator go
        /// through it.
        /// </summary>
        protected PageGnome Gnome { get; set; }
        /// <summary>
        /// Starts as an empty AppUser so the property has an object before OnInitializedAsync
        /// replaces it from the user's claims.
        /// </summary>
        protected IAppUser PolicyHolder { get; set; } = new AppUser();
        protected List<PolicySummary> PolicySummaries { get; set; }
        protected List<UpsellOption> upsellOptions { get; set; }
        protected PolicySummary policyToSign { get; set; }
        protected PolicyDetail policyToSignDetails { get; set; }
        protected EDeliveryDetails eDeliveryDetails { get; set; }

        /// <summary>
        /// Starts empty and is replaced only when initialization succeeds; RedirectToSigning sends
        /// whatever it holds.
        /// </summary>
        protected EDeliveryView signThisPolicy = new EDeliveryView();
        protected FeatureFlags Features = new FeatureFlags();
        /// <summary>
        /// SetSelectedPremium sets this and the frequency; ChooseUpsell matches each option's
        /// FaceAmt against it by exact equality.
        /// </summary>
        protected double selectedUpsellAmount;
        protected string selectedUpsellFrequency;
        /// <summary>
        /// Becomes true only after a successful upsell submission.
        /// </summary>
        protected bool selectionMade;
        protected double selectedPremiumAmount;
        protected bool IsKeepExpanded { get; set; } = true;
        /// <summary>
        /// Keyed by section name; IsOptionExpanded reads it by face amount string. ToggleCollapse
        /// leaves at most one entry true after each call.
        /// </summary>
        protected Dictionary<string, bool> ExpandedOptions = new Dictionary<string, bool>();
        protected string pageTitle;

        /// <summary>
        /// Prepopulates page variable with data from API
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            // Resolved before the try block, so PolicyHolder comes from claims even if the API
            // calls below fail.
            var user = (await AuthState).User;
            PolicyHolder = user.ToPolicyHolder();

            try
            {

                // Loaded before the other calls because EdeliveryFlag decides the return path
                // built below.
                Features = await FeatureFlags.InitializeAsync(APIService);

                // Both calls depend only on the client id, so they run concurrently; each lambda
                // assigns its own field.
                var tasks = new List<Task>
                {
                    Task.Run(async () => eDeliveryDetails = await APIService.EDelivery(PolicyHolder.NORRIVANClientId)),
                    Task.Run(async () => PolicySummaries = await APIService.PolicyList(PolicyHolder.NORRIVANClientId))
                };

                await Task.WhenAll(tasks);

                // First throws InvalidOperationException when no summary has the e-delivery
                // PolicyID, including an empty list; the first catch turns that into an error
                // display and an early return.
                policyToSign = PolicySummaries.First(policy => policy.PolicyID == eDeliveryDetails.PolicyID);

                // With the flag on, PolicyID "P1" and EnvelopeID "E9" give BaseUri +
                // "accept-policy/P1/E9". With it off, they give the processing path with only "P1"
                // in the query.
                var afterSigEndpointPath = Features.FlagEnabled("EdeliveryFlag")
               ? $"accept-policy/{eDeliveryDetails.PolicyID}/{eDeliveryDetails.EnvelopeID}"
               : $"webforms/s/DeliveryProcessing?id={eDeliveryDetails.PolicyID}";
                string afterSignatureUrl = NavigationManager.BaseUri + afterSigEndpointPath;

                // Non-web form factors always return to the accept-policy route on SiteURL,
                // whatever the flag says.
                if (deviceFormFactor != "Web")
                {
                    afterSignatureUrl = this.GlobalVariables.SiteURL + $"/accept-policy/{eDeliveryDetails.PolicyID}/{eDeliveryDetails.EnvelopeID}";
                }

                signThisPolicy = new EDeliveryView
                {
                    PolicyID = eDeliveryDetails.PolicyID,
                    EnvelopeID = eDeliveryDetails.EnvelopeID,
                    PolicyStatus = policyToSign.Status,
                    Drawer = policyToSign.ImageRightDrawer,
                    AfterSignatureURL = afterSignatureUrl
                };
            }
            catch (InvalidOperationException)
            {
                // Returning skips the second phase, which needs policyToSign.
                Gnome.ShowError();
                return;
            }
            catch (AccessTokenNotAvailableException)
            {
                // Timeout handlers here do not return, so the second phase still runs. If
                // policyToSign was never set, its exception falls to that phase's general catch,
                // which leaves upsellOptions empty.
                AppState.IsTimedOut = true;
                AppState.NotifyStateChanged();
            }
            catch (APIUnauthorizedException)
            {
                AppState.IsTimedOut = true;
                AppState.NotifyStateChanged();
            }
            catch (Exception e)
            {
                Gnome.ShowError();
                return;
            }

            try
            {
                // Second phase: the upsell offers and full detail for the matched policy, fetched
                // concurrently.
                var tasks = new List<Task>
                {
                    Task.Run(async () => upsellOptions = await APIService.UpsellOptions(policyToSign.PolicyID)),
                    Task.Run(async () => policyToSignDetails = await APIService.PolicyDetail(policyToSign.PolicyID))
                };

                await Task.WhenAll(tasks);


                // Keeps only options with no answer yet. For example, codes null, "N" and "" leave
                // two options, because one already answered "N" or with a frequency letter drops
                // out.
                upsellOptions = upsellOptions.Where(policy => string.IsNullOrEmpty(policy.PolicyUpsellAcceptCode)).ToList();

                // pageTitle is set only when there is something to offer; otherwise it stays null.
                if (upsellOptions.Count > 0)
                {
                    pageTitle = "Congratulations!";
                }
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
            //If an exception is caught setting upsellOptions, then it's not vital to the page rendering
            catch (Exception e)
            {
                // An empty list lets the page render without offers, and ChooseKeep and
                // ChooseUpsell can still iterate it.
                upsellOptions = new List<UpsellOption>();
            }

        }

        /// <summary>
        /// Gets signature information for selected policy and provides redirect url to docusign
        /// </summary>
        protected async Task RedirectToSigning()
        {
            // Each catch falls through, so the StopWaiting call at the end runs after any handled
            // exception.
            Gnome.StartWaiting();

            try
            {
                string getSignatureUrl = await APIService.SignatureURL(signThisPolicy);
                Gnome.HideError();
                Gnome.StopWaiting();

                if (deviceFormFactor == "Web")
                {
                    NavigationManager.NavigateTo(getSignatureUrl, false);
                }
                else
                {
                    // Only ampersands are escaped, so the signing URL's own query stays inside one
                    // targetUrl parameter; "s?a=1&b=2" becomes "s?a=1%26b=2".
                    string encodedTargetUrl = getSignatureUrl.Replace("&", "%26");
                    NavigationManager.NavigateTo($"/open-url-mobile?targetUrl={encodedTargetUrl}&redirectUrl=/dashboard", false);
                }
            }
            catch (APIBadRequestException)
            {
                Gnome.ShowError();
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
            catch
            {
                Gnome.ShowError();
            }

            Gnome.StopWaiting();
        }

        /// <summary>
        /// Handles logic for accepting no upsells
        /// </summary>
        protected async void ChooseKeep()
        {
            Gnome.StartWaiting();
            // Every remaining option is marked declined, so the server gets an explicit answer for
            // each; this changes the options in upsellOptions themselves.
            upsellOptions.ForEach(o =>
            {
                o.PolicyUpsellAcceptCode = "N";
            });

            // Unlike ChooseUpsell, no status, drawer, payment mode or value is sent.
            UpsellSelection selection = new UpsellSelection
            {
                EnvelopeID = eDeliveryDetails.EnvelopeID,
                PolicyID = eDeliveryDetails.PolicyID,
                UpsellOptions = upsellOptions
            };

            try
            {
                var result = await APIService.UpsellSelection(selection);
                if (result)
                {
                    // This async void handler is not awaited by the renderer, so StateHasChanged
                    // is needed to show the cleared offers and title.
                    upsellOptions.Clear();
                    pageTitle = string.Empty;
                    StateHasChanged();
                }
                else
                {
                    Gnome.ShowError();
                }
            }
            catch (APINotAcceptableException e)
            {
                // The user sees the inner exception's message rather than a generic error.
                Gnome.ShowError("", e.InnerException.Message);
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
            catch
            {
                Gnome.ShowError();
            }

            Gnome.StopWaiting();
        }

        /// <summary>
        /// Handles logic for upselling
        /// </summary>
        protected async void ChooseUpsell()
        {
            Gnome.StartWaiting();
            // Precondition: SetSelectedPremium has set a non-empty frequency. An option matching
            // the chosen amount gets the frequency's first letter ("Monthly" gives "M"); every
            // other option gets "N".
            var selectedUpsellOptions = new List<UpsellOption>();
            foreach (var upsellOption in upsellOptions)
            {
                UpsellOption lup = upsellOption;
                if (lup.FaceAmt == selectedUpsellAmount) { lup.PolicyUpsellAcceptCode = selectedUpsellFrequency.Substring(0, 1); }
                else { lup.PolicyUpsellAcceptCode = "N"; }
                selectedUpsellOptions.Add(lup);
            }

            //Request param assignment
            UpsellSelection selection = new UpsellSelection
            {
                EnvelopeID = eDeliveryDetails.EnvelopeID,
                PolicyID = eDeliveryDetails.PolicyID,
                PolicyStatus = policyToSign.Status,
                Drawer = policyToSign.ImageRightDrawer,
                PaymentMode = selectedUpsellFrequency,
                NewValue = selectedUpsellAmount,
                UpsellOptions = selectedUpsellOptions
            };

            try
            {

                //UpsellSelection Request
                var result = await APIService.UpsellSelection(selection);
                if (result)
                {
                    // The offers list is kept; only the flag and title switch the page to its
                    // confirmation state.
                    selectionMade = true;
                    pageTitle = "We're working on your upgraded policy";
                    StateHasChanged();
                }
                else
                {
                    Gnome.ShowError();
                }
            }
            catch (APINotAcceptableException e)
            {
                Gnome.ShowError("", e.InnerException.Message);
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
            catch
            {
                Gnome.ShowError();
            }

            Gnome.StopWaiting();
        }

        protected void BeginSignOut()
        {
            NavigationManager.NavigateToLogout("authentication/logout");
        }

        protected void ToggleCollapse(string section)
        {
            // "keep" toggles its own flag; any other name toggles that section (a first toggle
            // opens it) and collapses keep. Example: with A open, toggling B sets B true, then the
            // loop sets A false.
            if (section == "keep")
            {
                IsKeepExpanded = !IsKeepExpanded;
            }
            else
            {
                if (ExpandedOptions.ContainsKey(section))
                {
                    ExpandedOptions[section] = !ExpandedOptions[section];
                }
                else
                {
                    ExpandedOptions[section] = true;
                }

                IsKeepExpanded = false;
            }

            // Loops over a copy of the keys so that writing values does not disturb the
            // enumeration.
            foreach (var key in ExpandedOptions.Keys.ToList())
            {
                if (key != section)
                {
                    ExpandedOptions[key] = false;
                }
            }
        }

        protected bool IsOptionExpanded(string faceAmt)
        {
            // A section that was never toggled counts as collapsed.
            return ExpandedOptions.ContainsKey(faceAmt) && ExpandedOptions[faceAmt];
        }

        protected void SetSelectedPremium(string premiumType, double premiumAmount, double coverageAmount)
        {
            // A new choice clears any earlier error; ChooseUpsell reads these three values.
            Gnome.HideError();
            selectedUpsellFrequency = premiumType;
            selectedPremiumAmount = premiumAmount;
            selectedUpsellAmount = coverageAmount;
        }
    }
}
