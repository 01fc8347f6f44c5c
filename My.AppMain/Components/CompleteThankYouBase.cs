/*
 * Completes the thank-you step of paperless delivery. After the first render, it reads the cached
 * EDeliveryDetails for the policy id and reloads the policyholder's delivery details. If a policy
 * id exists, it loads that policy and writes a note for it. When no delivery is pending, it also
 * builds a CymeTia registration link that carries the owner's details in Base64. PolicyHolder, set
 * in OnInitializedAsync from the cascaded authentication state, supplies the client id. The Gnome
 * waiting indicator brackets the whole sequence, every failure is logged, and token problems also
 * flag a timeout.
 */
using BlazorApplicationInsights.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using My.AppMain.Infrastructure;
using My.AppMain.Interfaces;
using My.AppMain.Models.Okta;
using My.AppMain.Services;
using My.Shared.Extensions;
using My.Shared.Infrastructure;
using My.Shared.Models;
using System;
using System.Text;
using System.Threading.Tasks;


namespace My.AppMain.Components
{
    /// <summary>
    /// Final page of the paperless-delivery sign-up. It writes the completion note and builds the
    /// cymetia registration link.
    /// </summary>
    public class CompleteThankYouBase : ComponentBase
    {
        [Inject]protected IGlobalVariables GlobalVariables { get; set; } = default!;
        [Inject] private IAPIService APIService { get; set; } = default!;
        [Inject] private IApplicationInsights AppInsights { get; set; } = default!;
        [Inject] protected IAppState AppState { get; set; } = default!;
        [CascadingParameter]
        public Task<AuthenticationState> AuthState { get; set; } = default!;
        [Parameter,SupplyParameterFromQuery(Name = "noteCode")] public string NoteCode { get; set; } = default!;
        [Parameter,SupplyParameterFromQuery(Name = "drawDay")] public string DrawDay { get; set; } = default!;
        protected PageGnome Gnome { get; set; } = default!;
        public bool showPaymentInfo = false;
        protected PolicyDetail PolicyDetailToProcess { get; set; } = new PolicyDetail();
        protected EDeliveryDetails eDeliveryDetails { get; set; } = new EDeliveryDetails();
        public string paymentMessage = string.Empty;
        public string policyId = string.Empty;
        protected IAppUser PolicyHolder { get; set; } = default!;
        [Inject] private IDataCache DataCache { get; set; } = default!;

        public string linkSuffix = string.Empty;
        public string registrationLink = string.Empty;
        public string policystatus = "C";
        protected override async Task OnInitializedAsync()
        {
            AuthenticationState authState = await AuthState;
            PolicyHolder = authState.User.ToPolicyHolder();
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
                // The sequence runs once. Later renders, including the one StateHasChanged
                // requests below, skip it.
                if(!firstRender)
                {
                        return;
                }
            // Gnome is not assigned in this class. While it is null, these calls throw
            // NullReferenceException.
            Gnome.HideError();
            Gnome.StartWaiting();
            try
            {
                // If the cache returns null, reading PolicyID throws, and the general catch below
                // logs the error and shows it.
                var edelDetails = await DataCache.GetAsync<EDeliveryDetails>();
                policyId = edelDetails.PolicyID;
                eDeliveryDetails = await APIService.EDelivery(PolicyHolder.NORRIVANClientId, true);
                // The query value is tested only for presence. Any non-empty noteCode becomes
                // EDELCOMPLETE, and an absent or empty one becomes COMPLETEEDEL.
                NoteCode = !string.IsNullOrEmpty(NoteCode) ? "EDELCOMPLETE" : "COMPLETEEDEL";

                if (!string.IsNullOrEmpty(policyId))
                {
                    PolicyDetailToProcess = await APIService.PolicyDetail(policyId);
                    policystatus = PolicyDetailToProcess.Status;
                    // The note is written before the pending check, so it is recorded whether or
                    // not a registration link is built.
                    await WriteIRNote();
                    if (!eDeliveryDetails.HasPendingEdelivery)
                    {
                        var agentDetail = await APIService.AgentDetail(PolicyHolder.NORRIVANClientId);
                        var ownerContact = await APIService.OwnerContact(PolicyHolder.NORRIVANClientId, PolicyHolder.UserName);
                        // The payload from EncodedRegistrationInfo is Base64 text, which can
                        // contain plus, slash and equals signs. Uri.EscapeDataString
                        // percent-encodes those signs so they survive as the data query value.
                        linkSuffix = $"?utm_source=mysbli&utm_medium=page&utm_campaign=thank_you&data={Uri.EscapeDataString(this.EncodedRegistrationInfo(ownerContact.Email, agentDetail.BranchId))}";
                        registrationLink = $"{GlobalVariables.CymeTia.Domain}" + $"/registration/{GlobalVariables.CymeTia.RegisterToken}/step2{linkSuffix}";
                    }

                    // Any status that starts with P shows the subject-to-payment message. Other
                    // statuses leave paymentMessage empty.
                    if (PolicyDetailToProcess.Status.StartsWith("P"))
                    {
                        paymentMessage = "Your policy is in force subject to all payments and/or delivery requirements being received!";

                    }
                    // Payment info is shown only for bill type code 4 together with a non-empty
                    // drawDay query value.
                    if (PolicyDetailToProcess.BillTypeCode == "4" && !String.IsNullOrEmpty(DrawDay))
                    {
                        showPaymentInfo = true;
                    }
                    // Only this path asks this component to re-render with the loaded values.
                    StateHasChanged();

                }
            }
            catch(AccessTokenNotAvailableException ex)
            {
                AppState.IsTimedOut = true;
                AppState.NotifyStateChanged();
                await GlobalExtentions.TrackError(AppInsights, ex, "Access token expired.");
            }
            catch(APIUnauthorizedException aex)
            {
                AppState.IsTimedOut = true;
                AppState.NotifyStateChanged();
                await GlobalExtentions.TrackError(AppInsights, aex, "Access token expired.");
            }
            catch (Exception ex)
            {
                // The policy id identifies which policy failed. It is still empty if the failure
                // came from the cache read.
                await GlobalExtentions.TrackError(AppInsights, ex, $"An error occurred while showing thank you page in E-delivery process for Policy id {policyId}.");
                Gnome.ShowError();
            }
            finally
            {
                Gnome.StopWaiting();
            }
        }

        /// <summary>
        /// Joins ClientID, AgencyID, FirstName, LastName, Email and Jaltabex as key=value pairs
        /// separated by an ampersand. The result is then Base64-encoded from its UTF-8 bytes.
        /// </summary>
        private string EncodedRegistrationInfo(string email, string agentBranchId)
        {
            var encoded = $"ClientID={PolicyHolder.NORRIVANClientId}&AgencyID={agentBranchId}&FirstName={PolicyHolder.FirstName}&LastName={PolicyHolder.LastName}&Email={email}&Jaltabex={PolicyHolder.IsJaltabex}";

            return Convert.ToBase64String(Encoding.UTF8.GetBytes(encoded));
        }

        private async Task WriteIRNote()
        {           
            // The note takes its fields from the loaded policy and from the NoteCode chosen
            // earlier. It must therefore run after both are set.
            IRNote irNote = new IRNote
            {
                PolicyId = policyId,
                Drawer = PolicyDetailToProcess.ImageRightDrawer,
                NoteCode = NoteCode,
                PolicyStatus = PolicyDetailToProcess.Status
            };
            await APIService.WriteIRNote(irNote);
        }
    }
}
