/*
 * Loads one annuity policy for display, then fetches its policy details, dividend information and
 * people (beneficiary) information one after another. These are combined into a single
 * AnnutyDetail that the page binds to. If the access token is missing or the API returns
 * unauthorized, the shared app state is flagged as timed out. Other errors are logged and the
 * error banner is shown. The finally block always clears isLoading and re-renders.
 */
using BlazorApplicationInsights.Interfaces;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using My.Shared.Infrastructure;
using My.AppMain.Infrastructure;
using My.AppMain.Interfaces;
using My.AppMain.Services;
using My.AppMain.Components;

namespace My.AppMain.Pages
{
    public class AnnuityDetailBase : ComponentBase
    {
        [Inject] protected IGlobalVariables GlobalVariables { get; set; } = default!;
        [Inject] private IAPIService APIService { get; set; } = default!;
        [Inject] private IApplicationInsights AppInsights { get; set; } = default!;
        [Inject] private IAppState AppState { get; set; } = default!;
        protected FeatureFlags Features = new();
        protected PageGnome Gnome { get; set; } = default!;
        [Parameter] public string PolicyID { get; set; } = default!;
        public PolicyDetails PolicyDetail {  get; set; } = new();
        public PeopleInformation GetPeopleInformation { get; set; } = default!;
        public DividendInformation DividendInformation { get; set; } = default!;
        /// <summary>
        /// Starts with empty parts so the markup can bind before the data arrives.
        /// </summary>
        public AnnutyDetail annutyDetail { get; set; } = new AnnutyDetail();

       
        public bool isLoading = true;
        protected override async Task OnInitializedAsync()
        {
            isLoading = true;
            try
            {
                // The three calls run in order. If one fails, the later calls are skipped and
                // annutyDetail keeps its earlier empty value.
                PolicyDetail = await APIService.AnnuityPolicyDetail(PolicyID);
                DividendInformation = await APIService.GetDividendInformation(PolicyID);
                GetPeopleInformation = await APIService.GetPeopleInformation(PolicyID);
                annutyDetail = new AnnutyDetail { BeneficiaryDetail = GetPeopleInformation, PolicyDetail = PolicyDetail ,DividendInformation=DividendInformation};
                isLoading = false;
                StateHasChanged();
            }
            catch (AccessTokenNotAvailableException x)
            {
                // A missing token marks the app as timed out for listeners, and no error banner is
                // shown.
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
            catch (InvalidOperationException IOEx)
            {
                // InvalidOperationException gets its own logged message and is otherwise treated
                // the same as any other error.
                await GlobalExtentions.TrackError(AppInsights, IOEx, "An error occurred while getting Annuity Detail data.");
                Gnome.ShowError();

            }
            catch (Exception ex)
            {
                await GlobalExtentions.TrackError(AppInsights, ex, "An error occurred while fetching Annuity Detail data.");
                Gnome.ShowError();
            }
            finally
            {
                // Runs on every path, so the loading view is cleared even after a timeout.
                this.isLoading = false;
                StateHasChanged();
            }

        }
        public class AnnutyDetail
        {
            public PolicyDetails PolicyDetail { get; set; } = new();
            /// <summary>
            /// Beneficiaries starts as an empty list, not null, so a default instance can be
            /// enumerated.
            /// </summary>
            public PeopleInformation BeneficiaryDetail { get; set; } = new() { Beneficiaries = new() };
            public DividendInformation DividendInformation { get; set; } = new();
            public AnnutyDetail()
            {
            }
        }

    }
}
