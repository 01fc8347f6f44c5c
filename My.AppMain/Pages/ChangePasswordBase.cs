/*
 * Handles the password change form for the signed-in user. It prefills the username from the
 * authentication state, sends the form to the API and, on success, moves to a Success step and
 * blanks the password fields. A rejected password is reported as a complexity failure, and access
 * token failures mark the shared app state as timed out.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using static My.AppMain.Pages.ChangePasswordBase;
using My.AppMain.Infrastructure;
using My.AppMain.Components;
using My.AppMain.Interfaces;
using My.AppMain.Models.Okta;
using My.AppMain.Services;
using My.Shared.Models;

namespace My.AppMain.Pages;

public class ChangePasswordBase : ComponentBase
{
    [CascadingParameter]
    public Task<AuthenticationState> AuthState { get; set; }

    [Inject]
    private IAPIService APIService { get; set; }

    [Inject]
    private NavigationManager NavigationManager { get; set; }
    [Inject]
    private IAppState AppState { get; set; }
    protected PageGnome Gnome { get; set; }

    protected ChangePasswordValidate ChangePassword { get; set; }

    protected IAppUser PolicyHolder { get; set; }

    protected enum ChangePasswordStep
    {
        MakeChange = 1,
        Success = 2
    }

    protected ChangePasswordStep CurrentStep { get; set; } = ChangePasswordStep.MakeChange;

    /// <summary>
    /// True when the last URL segment is exactly "TemporaryPasswordReset". For example,
    /// ".../account/TemporaryPasswordReset" gives true, but a trailing slash or a query string
    /// makes the last segment differ, which gives false.
    /// </summary>
    protected bool isTemporaryReset
    {
        get
        {
            var components = this.NavigationManager.Uri.Split('/');
            return components.Last() == "TemporaryPasswordReset";
        }
    }


    protected override async Task OnInitializedAsync()
    {
        PolicyHolder = (await AuthState).User.ToPolicyHolder();
        this.ChangePassword = new ChangePasswordValidate();
        // The username comes from the claims, not from user input.
        this.ChangePassword.Username = PolicyHolder.UserName;
    }

    protected async Task SubmitPasswordChange()
    {
        // Clear all error messages and show Gnome.
        Gnome.HideError();
        Gnome.StartWaiting();

        try
        {
            // Any exception skips the success step, so the fields keep their values.
            await this.APIService.ChangePassword(this.ChangePassword);

            CurrentStep = ChangePasswordStep.Success;
            ClearInputFields();

        }
        catch(Microsoft.AspNetCore.Components.WebAssembly.Authentication.AccessTokenNotAvailableException)
        {
            AppState.IsTimedOut = true;
            AppState.NotifyStateChanged();
        }
		catch (APIUnauthorizedException)
		{
			AppState.IsTimedOut = true;
			AppState.NotifyStateChanged();
		}
		catch (APINotAcceptableException)
        {
            // The not-acceptable response is always shown as a complexity failure.
            Gnome.ShowError("", "Your new password does not meet complexity requirements.");
        }
        catch (Exception)
        {
            Gnome.ShowError();
        }

        // This runs after every catch, since the last catch takes any exception.
        Gnome.StopWaiting();
    }

    /// <summary>
    /// Blanks all three password fields after a successful change.
    /// </summary>
    private void ClearInputFields()
    {
        this.ChangePassword.OldPassword = string.Empty;
        this.ChangePassword.NewPassword = string.Empty;
        this.ChangePassword.ConfirmPassword = string.Empty;
    }
}
