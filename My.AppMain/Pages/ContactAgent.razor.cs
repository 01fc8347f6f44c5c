/*
 * After the first render, reads the signed-in user and, unless that user holds the
 * customer-service role, loads the agent summaries for the user's client id into PolicySummaries
 * while the page gnome shows a waiting state. Token or authorization failures flag the shared app
 * state as timed out. Any other failure shows a generic error.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using My.AppMain.Components;
using My.AppMain.Interfaces;
using My.AppMain.Models.Okta;
using My.AppMain.Services;
using My.Shared.Infrastructure;
using System.Globalization;

namespace My.AppMain.Pages;


public class ContactAgentBase : ComponentBase
{
    protected PageGnome? Gnome { get; set; }

    [CascadingParameter] public Task<AuthenticationState> AuthState { get; set; }

    [Inject] IAPIService APIService { get; set; }

    [Inject] protected IGlobalVariables GlobalVariables { get; set; }

    [Inject] IAppState AppState { get; set; }

    protected List<PolicyAgentSummary>? PolicySummaries { get; set; }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            Gnome.HideError();
            Gnome.StartWaiting();

            var state = await AuthState;
            var user = state.User.ToPolicyHolder();
            // Customer-service users get a message instead of an API call, so PolicySummaries
            // stays null.
            if (user.InRoleCustomerService == true)
            {
                Gnome.ShowError("Sorry", "No Policyholder is currently impersonated");
            }
            else
            {
                try
                {
                    PolicySummaries = await APIService.PolicyAgentList(user.NORRIVANClientId);
                }
                catch (Microsoft.AspNetCore.Components.WebAssembly.Authentication.AccessTokenNotAvailableException)
                {
                    AppState.IsTimedOut = true;
                    AppState.NotifyStateChanged();
                }
                catch (APIUnauthorizedException)
                {
                    AppState.IsTimedOut = true;
                    AppState.NotifyStateChanged();
                }
                catch (Exception)
                {
                    Gnome.ShowError();
                }
            }

            Gnome.StopWaiting();
            // OnAfterRenderAsync does not re-render by itself, so this call is what displays the
            // loaded summaries or the error.
            StateHasChanged();
        }
    }
    protected string ToTitleCase(string textToConvert)
    {
        
        TextInfo textInfo = CultureInfo.CurrentCulture.TextInfo;
        // Lowercasing first matters because TextInfo.ToTitleCase leaves all-capital words
        // unchanged: "JOHN SMITH" becomes "john smith", then "John Smith". A null argument throws.
        return textInfo.ToTitleCase(textToConvert.ToLower());
    }   
}
