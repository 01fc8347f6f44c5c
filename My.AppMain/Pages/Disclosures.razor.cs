/*
 * Resolves a client id for the compensation disclosure page and records access events in Segment.
 * On initialization, a customer-service login without an impersonated user holding a client id
 * gets the QUADETO id and its own username. Otherwise the policyholder claim supplies the client
 * id and username. VerifyIdentity lets a visitor match a policy id and the last four digits of a
 * government id against the clients returned by a policy inquiry, and a match sets the shared
 * clientId. Failures show on AnonymousGnome and emit distinct Segment events.
 */
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components;
using My.AppMain.Services;
using My.AppMain.Models;
using My.AppMain.Models.Okta;
using My.AppMain.Interfaces;
using My.Shared.Infrastructure;
using My.AppMain.Infrastructure;
using My.AppMain.Components;
using BlazorApplicationInsights.Interfaces;

namespace My.AppMain.Pages 
{
    public class CompensationBase : ComponentBase
    {
        [CascadingParameter] public Task<AuthenticationState> AuthState { get; set; }

        [Inject] IAPIService APIService { get; set; }

        [Inject] protected IGlobalVariables GlobalVariables { get; set; }

        [Inject] protected NavigationManager NavigationManager { get; set; }

        [Inject] IAppState AppState { get; set; }

        [Inject] protected ISegment Segment { get; set; }

        protected IAppUser? PolicyHolder { get; set; }

        protected PageGnome? AnonymousGnome { get; set; }

        protected PageGnome? Gnome { get; set; }
        
        /// <summary>
        /// Null until resolved. It is set from claims on initialization or from a matched client in
        /// VerifyIdentity, and cleared again when verification throws.
        /// </summary>
        protected string? clientId { get; set; }

        [Inject] private IApplicationInsights AppInsights { get; set; }


        /// <summary>
        /// Form model whose PolicyId and SSNLastFour VerifyIdentity reads.
        /// </summary>
        protected ValidateIdentity validateIdentity = new ValidateIdentity();

        protected override async Task OnInitializedAsync()
        {
            var state = await AuthState;
            string emailAddress = "";

            //Determine if user is impersonated.  If so, we will use the QUADETO Client ID
            var oktaUser = state.User.ToLoggedInUser();
            if (oktaUser != null)
            {
                if (oktaUser.LoggedInUser != null && oktaUser.LoggedInUser.Exists == true)
                {
                    if (oktaUser.LoggedInUser.InRoleCustomerService == true)
                    {
                        // Exists != true also holds when Exists is null. This covers a
                        // customer-service login with no impersonated user, or with one lacking a
                        // client id.
                        if (oktaUser.ImpersonatedUser.Exists != true || 
                            oktaUser.ImpersonatedUser.HasNORRIVANClientId != true)
                        {
                            clientId = "QUADETO";
                            emailAddress = oktaUser.LoggedInUser.UserName;
                        }
                    }
                }
            }

            //If not impersonating a sub, we will pull client info from claim
            if (clientId == null)
            {
                PolicyHolder = state.User.ToPolicyHolder();
                if (PolicyHolder != null)
                {
                    clientId = PolicyHolder.NORRIVANClientId;
                    emailAddress = PolicyHolder.UserName;
                }
            }

            // Sends the authenticated event only when a client id was resolved.
            if (clientId != null)
            {
                await Segment.TrackEvent("Executive_Compensation_Authenticated", new SegmentTrackData(clientId, emailAddress, "", "Signed-in access"));
            }
        }

        protected async Task VerifyIdentity()
        {
            AnonymousGnome.HideError();
            AnonymousGnome.StartWaiting();
            try
            {
                var serviceList = await APIService.PolicyClientInquiry(validateIdentity.PolicyId);

                if (serviceList.Clients != null)
                {
                    // Compares the last four characters of each GovtId: "123456789" yields "6789".
                    // A GovtId that is null or shorter than four characters throws and ends in the
                    // generic catch.
                    var matchingClients = serviceList.Clients.Where(x => x.GovtId.Substring(x.GovtId.Length - 4) == validateIdentity.SSNLastFour);
                    if (matchingClients.Count() > 0)
                    {
                        // When several clients match, the first one's id is used.
                        clientId = matchingClients.First().ClientId;
                        

                        await Segment.TrackEvent("Executive_Compensation_Policy_Validated", 
                            new SegmentTrackData(clientId, 
                            "", 
                            validateIdentity.PolicyId, 
                            $"Matching client {matchingClients.First().FirstName} {matchingClients.First().LastName}"
                            )
                        );
                    }
                    else
                    {
                        // The visible message is the same for no match and for no clients; the
                        // Segment event names tell the two apart.
                        AnonymousGnome.ShowError("", $"Sorry but we can not verify your information. Please try again.");
                        await Segment.TrackEvent("Executive_Compensation_Validation_no_SSN", new SegmentTrackData(clientId, "", validateIdentity.PolicyId, "No matching client"));
                    }
                }
                else
                {
                    AnonymousGnome.ShowError("", $"Sorry but we can not verify your information. Please try again.");
                    await Segment.TrackEvent("Executive_Compensation_Failed_Validation", new SegmentTrackData(clientId, "", validateIdentity.PolicyId, "No clients returned"));
                }
            }
            catch (Microsoft.AspNetCore.Components.WebAssembly.Authentication.AccessTokenNotAvailableException atnax)
            {
                AppState.IsTimedOut = true;
                AppState.NotifyStateChanged();
                await AppInsights.TrackError(atnax, "Access token expired.");
            }
            catch (APIUnauthorizedException unauthx)
            {
                AppState.IsTimedOut = true;
                AppState.NotifyStateChanged();
                await AppInsights.TrackError(unauthx, "Access token expired.");
            }
            catch (Exception ex)
            {
                AnonymousGnome.ShowError(ex.Message, ex.InnerException?.Message);
                // Cleared before tracking, so the exception event carries a null client id and no
                // earlier match survives the failure.
                clientId = null;
                await AppInsights.TrackError(ex, $"Failure when trying to validate for Executive Compensation, Policy {validateIdentity.PolicyId}");
                await Segment.TrackEvent("Executive_Compensation_Raised_Exception", new SegmentTrackData(clientId, "", validateIdentity.PolicyId, ex.Message + " " + ex.InnerException?.Message));
            }

            // Ends the waiting state after a match, a failed match or a handled exception.
            AnonymousGnome.StopWaiting();
        }
    }
}
