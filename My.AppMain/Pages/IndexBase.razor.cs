/*
 * Sends a signed-in visitor on from the index page, to the dashboard in the Advisor project and to
 * the policies page in any other project, while a visitor with no logged-in user stays here. The
 * check runs in OnParametersSetAsync, so it repeats each time parameters are set, and a "j" key
 * press on the page goes to the admin menu.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Web;
using My.AppMain.Models.Okta;
using My.Shared.Infrastructure;

namespace My.AppMain.Pages;
public class IndexBase : ComponentBase
{
  [Inject] protected NavigationManager NavigationManager { get; set; }
  [Inject] public AuthenticationStateProvider AuthenticationStateProvider { get; set; }

  #region Private Injects
  [Inject] private Services.IAPIService? APIService { get; set; } = default;
  [Inject] protected IGlobalVariables GlobalVariables { get; set; } = default!;
  [Inject] protected Interfaces.IFormFactor FormFactor { get; set; } = default!;
  #endregion

  #region Calculated Properties
  /// <summary>
  /// Read from FormFactor on every access, so a change in the device form factor shows on the next
  /// render.
  /// </summary>
  protected string deviceFormFactor
  {
    get
    {
      return FormFactor.GetFormFactor();
    }
  }
  #endregion
  #region Protected Methods
  protected void OnKeyDown(KeyboardEventArgs e)
  {
    if (e.Key == "j")
    {
      NavigationManager.NavigateTo("/AdminMenu", false);
    }
  }
  #endregion

  #region Protected Overrides
  protected override async Task OnParametersSetAsync()
  {
    AuthenticationState auth_state = await AuthenticationStateProvider.GetAuthenticationStateAsync();
    IOktaLoggedInUser oktaUser = (IOktaLoggedInUser)auth_state.User.ToLoggedInUser();

    // A null LoggedInUser means no one is signed in, so no navigation happens and the index page
    // renders as normal.
    if (oktaUser.LoggedInUser is not null)
    {
      if (GlobalVariables.CurrentProject == WasmProject.Advisor)
      {
        NavigationManager.NavigateTo("/dashboard", false);
      }
      else
      {
        NavigationManager.NavigateTo("/my-policies", false);
      }
    }
  }
  #endregion
}
