using System;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using BlazorApplicationInsights.Interfaces;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using My.AppMain.Components;
using My.AppMain.Infrastructure;
using My.AppMain.Interfaces;
using My.AppMain.Models.Okta;
using My.AppMain.Services;
using My.Shared.Models;

namespace My.AppMain.Pages;

/// <summary>
/// Used as an anchor for retrieving an "Access Token" from CymeTia.
/// </summary>
public class CymeTiaConnectionBase : ComponentBase
{
  [Parameter, SupplyParameterFromQuery] public string Code { get; set; }
  [CascadingParameter] public Task<AuthenticationState> AuthState { get; set; }

  #region Private Store Properties
  [Inject] private IAPIService? APIService { get; set; } = default;
  [Inject] protected IDataCache DataCache { get; set; } = default!;
  [Inject] protected NavigationManager Navigation { get; set; } = default!;
  [Inject] protected IGlobalVariables GlobalVariables { get; set; } = default!;
  [Inject] protected IEventMessagingService EventMessagingService { get; set; } = default!;
  [Inject] protected IApplicationInsights AppInsights { get; set; } = default!;
  [Inject] private IAppState AppState { get; set; } = default!;
  #endregion

  #region Public Store Properties
  protected string Message { get; set; }
  protected OktaLoggedInUser? OktaUser { get; set; }
  protected CymeTiaUser? CymeTiaUser { get; set; }
  #endregion

  #region Is User Connected
  /// <summary>
  /// Determines if the external CymeTia User is already connected.
  /// </summary>
  protected bool IsUserConnected { get; set; }

  /// <summary>
  /// Set once this page has linked the accounts, so later renders do not link them again.
  /// </summary>
  private bool IsLinkSaved { get; set; }
  #endregion
  #region Gnome Component
  protected PageGnome Gnome { get; set; }
  #endregion

  #region Calculated Properties
  /// <summary>
  /// Link to CymeTia which we use as our Advice Portal.
  /// </summary>
  protected string CymeTiaUrl { get; set; }
  #endregion

  #region OnInitializedAsync

  /// <summary>
  /// Component Init lifecycle method.
  /// </summary>
  protected override async Task OnInitializedAsync()
  {
    CymeTiaUrl = GlobalVariables.CymeTia.Domain + "/home";

    AuthenticationState authState = await AuthState;

    // Anonymous users skip all linking work, leaving CymeTiaUser null so OnAfterRenderAsync
    // does nothing.
    if (authState.User.Identity.IsAuthenticated)
    {
      try
      {
        OktaUser = (OktaLoggedInUser)authState.User.ToLoggedInUser();

        // An empty CymeTiaId means the account is not linked yet, so the query-string code is
        // exchanged for an access token; a present id counts as already connected.
        if (string.IsNullOrEmpty(OktaUser.LoggedInUser.CymeTiaId))
        {
          CymeTiaUser = await APIService.GetLsAccessToken(Code, OktaUser.LoggedInUser);
          CymeTiaUser.NorrivanUserName = OktaUser.LoggedInUser.UserName;
          CymeTiaUser.AgencyId = GlobalVariables.SAMConfiguration.AgencyID;
          CymeTiaUser.IsJaltabex = OktaUser.LoggedInUser.IsJaltabex;
          IsUserConnected = await APIService.IsCymeTiaUserConnected(CymeTiaUser);

          // Only unconnected users are cached; OnAfterRenderAsync then finishes the link for them.
          if (!IsUserConnected)
          {
            await DataCache.AddOrUpdateAsync(CymeTiaUser);
          }
        }
        else
        {
          IsUserConnected = true;
        }
      }
      catch (AccessTokenNotAvailableException ex)
      {
        // Both token failures mark the session as timed out instead of showing the page error, so
        // the app can prompt for sign-in again.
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
        await AppInsights.TrackError(ex, "CymeTia Connection OnInitializedAsync Failed");
        Gnome.ShowError();
      }
    }

    // This calls the synchronous base hook, not base.OnInitializedAsync.
    base.OnInitialized();
  }
  #endregion

  #region OnAfterRenderAsync

  /// <summary>
  /// Component Init complete lifecycle method.
  /// </summary>
  protected override async Task OnAfterRenderAsync(bool firstRender)
  {
    // Runs after every render while the user is loaded, unconnected and not yet linked here, so
    // a failure lets the whole sequence run again on the next render.
    if ((CymeTiaUser is not null) && !IsUserConnected && !IsLinkSaved)
    {
      try
      {
        // The three updates run in this order before the user is saved; a throw from any step
        // stops the rest and skips the save.
        await APIService.UpdateLsNorrivanId(CymeTiaUser);
        await APIService.UpdateLsEstateGuruUser(CymeTiaUser);
        await APIService.UpdateLsCymeTiaId(CymeTiaUser);

        await APIService.SaveCymeTiaUser(CymeTiaUser);
        ClaimsIdentity identity = (ClaimsIdentity)(await AuthState).User.Identity;
        // Any existing CymeTia id claim is removed first so the identity carries just one,
        // holding the new subject.
        var claim = identity.Claims.Where(x => x.Type.StartsWith(ClaimName.CymeTiaId)).FirstOrDefault();
        if (claim is not null)
        {
          identity.RemoveClaim(claim);
        }
        identity.AddClaim(new(ClaimName.CymeTiaId, CymeTiaUser.LsAccessToken.LSSubject));
        IsLinkSaved = true;

        //To show connection on portal top
        await EventMessagingService.CymeTiaAuthStateChanged();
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
        await AppInsights.TrackError(ex, "CymeTia Connection OnAfterRenderAsync Failed");
        Gnome.ShowError();
      }
    }

    await base.OnAfterRenderAsync(firstRender);
  }
  #endregion
}
