/*
 * Turns short public paths into redirects when the page first loads. It reads the current path,
 * removes every slash, lowercases it and chooses a target. Feature flags choose between Blazor
 * pages and WebForms iframe paths. "WebForms/p/" paths open without a login, and "WebForms/s/"
 * paths go through the login page first, which then returns to them.
 */
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using My.AppMain.Infrastructure;
using My.AppMain.Models.Okta;
using My.AppMain.Services;
using System.Threading.Tasks;

namespace My.AppMain.Pages;
public class ShortLinksToIFrameBase : ComponentBase
{
  [Inject] private IAPIService APIService { get; set; }
  [Inject] protected NavigationManager NavigationManager { get; set; }
  [CascadingParameter] protected Task<AuthenticationState> AuthState { get; set; }
  protected bool IsAuthenticated { get; set; }
  protected FeatureFlags Features = new FeatureFlags();

  #region OnInitializedAsync

  /// <summary>
  /// Redirects once, when the page is first shown: a later parameter set (the auth state handed on
  /// while leaving) would read the address already navigated to.
  /// </summary>
  protected override async Task OnInitializedAsync()
  {
    // Flags are reloaded on every visit so each redirect reflects the current flag values.
    Features = await FeatureFlags.InitializeAsync(APIService);
    var newURI = string.Empty;

    Uri uri = new Uri(NavigationManager.Uri);
    // For example, "/Make-A-Payment" becomes "make-a-payment". Paths with more than one segment
    // are joined together, so they match no case here.
    string absPath = uri.AbsolutePath.Replace("/", "").ToLower();

    // A path that no case matches leaves newURI empty, and the page then navigates to that empty
    // address.
    switch (absPath)
    {
      case "pay":
        newURI = GetPublicIFrameLink("MakePayment");
        break;
      case "make-a-payment":
        newURI = GetLoginThenIFrameLink("SchedulePayment");
        break;
      case "my-addresses":
        if(Features.FlagEnabled("AddressInBlazor"))
        {
          newURI = "/address-info";
        }
        else
        {
          newURI = GetLoginThenIFrameLink("AddressInfo");
        }
        break;
      case "claim-form":
        if (Features.FlagEnabled("ClaimFormInBlazor"))
        {
          newURI = "/insurance-claim";
        } else
        {
          newURI = GetPublicIFrameLink("DeathClaim");
        }
        break;
    }

    NavigationManager.NavigateTo(newURI, false);
  }

  #endregion

  #region Get IFrame Links

  private string GetPublicIFrameLink(string pageRequested)
  {
    // The path has no leading slash, so it is resolved against the base address.
    return "WebForms/p/" + pageRequested;
  }

  private string GetLoginThenIFrameLink(string pageRequested)
  {
    // The return address is absolute, built from BaseUri followed by "WebForms/s/" and the page
    // name, and it is appended without encoding.
    return "/authentication/login?returnURL=" + NavigationManager.BaseUri + "WebForms/s/" + pageRequested;
  }

  private string GetPublicOrPrivateIFrameLink(string pageRequested)
  {
    return IsAuthenticated ? "WebForms/s/" + pageRequested : "WebForms/p/" + pageRequested;
  }

  #endregion
}
