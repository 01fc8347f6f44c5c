/*
 * Shows and saves the client's paperless choice. Initialization only reads the policy holder and
 * the customer-service role from the authentication state. The contact summary and processing
 * options load after the first render, and PaperlessSetting picks the paperless option out of
 * them. lastChoice holds the value last loaded or saved, so UpdateChoice sends a request only when
 * the bound choice differs from it. Token failures mark the shared app state as timed out; other
 * failures show the page error.
 */
using BlazorApplicationInsights.Interfaces;
using global::My.AppMain.Components;
using global::My.AppMain.Infrastructure;
using global::My.AppMain.Interfaces;
using global::My.AppMain.Models.Okta;
using global::My.AppMain.Services;
using global::My.Shared.Infrastructure;
using global::My.Shared.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.JSInterop;

namespace My.AppMain.Pages
{
    public class PaperlessBase : ComponentBase
    {
        [CascadingParameter]
        public Task<AuthenticationState>? AuthState { get; set; }

        [Inject]
        private IAPIService APIService { get; set; } = default!;
        [Inject]
        protected IGlobalVariables GlobalVariables { get; set; } = default!;
        [Inject]
        private IApplicationInsights AppInsights { get; set; } = default!;
        [Inject]
        private IAppState AppState { get; set; } = default!;
        protected IAppUser PolicyHolder { get; set; } = default!;
        protected PageGnome? Gnome { get; set; }
        public bool QuadeToUser { get; set; } = false;

        /// <summary>
        /// Set true only by a successful save; HideSuccess and each new save attempt clear it.
        /// </summary>
        protected bool successfulSave = false;
        protected ClientProcessingOption paperlesschoice { get; set; } = new ClientProcessingOption { OptedIn = false };
        protected PaperlessSetting paperlessSetting = new PaperlessSetting();
        protected ContactSummary? ContactSummary { get; set; } = null;
        /// <summary>
        /// Last value known to the server; UpdateChoice compares it with paperlesschoice.OptedIn to
        /// skip unchanged saves.
        /// </summary>
        protected bool lastChoice = false;
        #region
        protected override async Task OnInitializedAsync()
        {
            IOktaLoggedInUser oktaUser;
            var state = await AuthState!;
            PolicyHolder = state.User.ToPolicyHolder();
            oktaUser = state.User.ToLoggedInUser();
            QuadeToUser = oktaUser.LoggedInUser.InRoleCustomerService ? true : false;
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // Loading runs once, after the first render; Gnome is dereferenced here, so it must be
            // set by then.
            if(firstRender)
            {
                #region
                Gnome!.StartWaiting();
                try
                {
                    ContactSummary = await APIService.OwnerContact(PolicyHolder.NORRIVANClientId, PolicyHolder.UserName);
                    var processingOptions = await APIService.AllProcessingOptions(PolicyHolder.NORRIVANClientId);

                    paperlesschoice = paperlessSetting.GetPaperlessSetting(PolicyHolder.NORRIVANClientId, processingOptions);
                    // The loaded state becomes the baseline that UpdateChoice compares against.
                    lastChoice = paperlesschoice.OptedIn; //Store user choice

                    // Data loaded in OnAfterRenderAsync does not trigger a render by itself, so
                    // the page is re-rendered explicitly.
                    StateHasChanged();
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
                catch
                {
                    Gnome!.ShowError();
                }
                // Outside the try, so the wait indicator stops after success and after every
                // caught failure.
                Gnome!.StopWaiting();
                #endregion

            }
          
        }
        #endregion

        protected void HideSuccess()
        {
            successfulSave = false;
        }
        protected async Task UpdateChoice()
        {
            // When the choice matches the last saved one, no request is sent and no message
            // changes.
            if (lastChoice != paperlesschoice.OptedIn)
            {

                Gnome?.HideError();
                Gnome!.StartWaiting();
                successfulSave = false;
                #region
                try
                {
                    if (await APIService.ChangePaperlessSetting(paperlesschoice))
                    {
                        successfulSave = true;
                        // The baseline moves only on success, so after a failed save the next
                        // attempt still counts as a change.
                        lastChoice = paperlesschoice.OptedIn; //Store user choice
                    }
                    else
                    {
                        successfulSave = false;
                        Gnome!.ShowError();
                        // A false result carries no exception, so null is logged with the message.
                        await AppInsights.TrackError(null, "Paperless billing settings not updated");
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
                catch (Exception ex)
                {
                    successfulSave = false;
                    Gnome!.ShowError();
                    await AppInsights.TrackError(ex, "Paperless billing settings not updated");
                }
                #endregion
                Gnome!.StopWaiting();
            }
        }
    }
}
