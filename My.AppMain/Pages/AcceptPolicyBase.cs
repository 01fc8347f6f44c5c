using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using My.AppMain.Components;
using My.AppMain.Interfaces;
using My.AppMain.Services;
using My.Shared.Infrastructure;
using My.Shared.Models;

namespace My.AppMain.Pages
{
    /// <summary>
    /// Code-behind for the policy acceptance page. DocuSign returns the signer here with
    /// event=signing_complete, and sign-in sends a user whose signed policy still awaits acceptance
    /// here with event=policy_proceed. Yes accepts the policy and completes its e-delivery
    /// requirement; No asks for a decline reason, then logs out, or first shows the redate notice
    /// when the backend answers that the policy has to be redated.
    /// </summary>
    public class AcceptPolicyBase : ComponentBase
    {
        [Inject] protected IGlobalVariables GlobalVariables { get; set; }
        [Inject] private IAPIService APIService { get; set; }
        [Inject] protected NavigationManager NavigationManager { get; set; }
        [Inject] IAppState AppState { get; set; }

        [Parameter] public string PolicyId { get; set; }
        [Parameter] public string EnvelopeId { get; set; }
        [Parameter, SupplyParameterFromQuery(Name = "event")] public string SigningEvent { get; set; }

        protected PageGnome Gnome { get; set; }
        protected PolicyDetail PolicyDetailToProcess { get; set; } = new PolicyDetail();
        protected ExternalCodesData ExternalCodes { get; set; } = new ExternalCodesData { ExternalCodes = new List<ExternalCode>() };
        protected EdeliveryClientProcessingOption AcceptPolicyProcessingOption { get; set; } = new EdeliveryClientProcessingOption();
        protected bool showError;
        protected bool showDeclineModal;
        protected bool showRedateModal;
        protected bool showDeclineReason;
        private bool errorShown;

        protected override async Task OnInitializedAsync()
        {
            try
            {
                // Back from DocuSign: the backend checks the envelope was signed and moves the
                // delivery on to acceptance.
                if (SigningEvent == "signing_complete")
                {
                    await APIService.CompletedDocument(EnvelopeId, PolicyId);
                }

                PolicyDetailToProcess = await APIService.PolicyDetail(PolicyId);
                ExternalCodes = await APIService.GetExternalCodes("declinereason");
                AcceptPolicyProcessingOption.PolicyId = PolicyId;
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
                showError = true;
            }
        }

        /// <summary>
        /// Gnome is captured on the first render, after loading started, so a load failure is
        /// shown from here.
        /// </summary>
        protected override void OnAfterRender(bool firstRender)
        {
            if (showError && !errorShown)
            {
                errorShown = true;
                Gnome.ShowError();
                StateHasChanged();
            }
        }

        /// <summary>
        /// Yes saves the acceptance and completes the e-delivery requirement, then goes to the
        /// thank-you page; No opens the decline form.
        /// </summary>
        protected async Task ProcessPolicyBySelectedAction(bool accept)
        {
            Gnome.HideError();
            if (!accept)
            {
                showDeclineModal = true;
                return;
            }

            Gnome.StartWaiting();
            try
            {
                AcceptPolicyProcessingOption.OptedIn = true;
                if (await APIService.SaveAcceptPolicyChoice(AcceptPolicyProcessingOption) != null
                    && await APIService.UpdateEDLVYRequirement(new UpdateEDLVYRequirement { PolicyId = PolicyId, EnvelopeId = EnvelopeId }))
                {
                    NavigationManager.NavigateTo("/complete-thankyou");
                }
                else
                {
                    Gnome.ShowError();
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
            catch
            {
                Gnome.ShowError();
            }

            Gnome.StopWaiting();
        }

        protected void ShowReason(ExternalCode option)
        {
            AcceptPolicyProcessingOption.OptedValue = option.key;
            showDeclineReason = true;
        }

        /// <summary>
        /// Saves the decline. The backend answers REDATE when the chosen reason means the policy is
        /// redated and reissued; that notice is shown before logging out.
        /// </summary>
        protected async Task UpdateAcceptPolicyOption()
        {
            Gnome.HideError();
            Gnome.StartWaiting();
            try
            {
                AcceptPolicyProcessingOption.OptedIn = false;
                var result = await APIService.SaveAcceptPolicyChoice(AcceptPolicyProcessingOption);
                if (result == "REDATE")
                {
                    showDeclineModal = false;
                    showRedateModal = true;
                }
                else if (result != null)
                {
                    BeginSignOut();
                }
                else
                {
                    Gnome.ShowError();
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
            catch
            {
                Gnome.ShowError();
            }

            Gnome.StopWaiting();
        }

        protected void Cancel()
        {
            showDeclineModal = false;
            showDeclineReason = false;
        }

        protected void HandleRedate()
        {
            BeginSignOut();
        }

        private void BeginSignOut()
        {
            NavigationManager.NavigateToLogout("authentication/logout");
        }
    }
}
