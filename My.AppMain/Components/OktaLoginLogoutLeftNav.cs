/*
 * Renders the signed-in part of the left navigation: a greeting with the user's display name, a
 * note when another user is being impersonated, and a Logout link. All of it sits in the
 * Authorized fragment of AuthorizeView, so it appears only for an authenticated user. A click on
 * Logout runs the base class's BeginSignOut.
 */
using System.Web;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Web;
using My.AppMain.Models.Okta;

namespace My.AppMain.Components;

public class OktaLoginLogoutLeftNav : OktaLoginLogoutBase
{
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<Microsoft.AspNetCore.Components.Authorization.AuthorizeView>(0);
        // The fragment receives the current AuthenticationState as context. Each use calls
        // ToLoggedInUser on context.User to reach the logged-in and impersonated user records.
        __builder.AddAttribute(1, "Authorized", (Microsoft.AspNetCore.Components.RenderFragment<Microsoft.AspNetCore.Components.Authorization.AuthenticationState>)((context) => (__builder2) => {
            __builder2.OpenElement(2, "span");
            __builder2.AddAttribute(3, "class", "okta-login-logout d-flex");
            __builder2.OpenElement(4, "span");
            __builder2.AddAttribute(5, "class", "me-2 okta-login-logout-displayname flex-grow-1");
            __builder2.AddContent(6, "Hello, ");
            __builder2.AddContent(7, context.User.ToLoggedInUser().LoggedInUser.DisplayName);
            __builder2.AddContent(8, "!");
            __builder2.CloseElement();
            // A null or empty impersonated display name skips this span entirely, along with
            // sequence numbers 9 to 13, so the Logout link follows the greeting directly.
            if (!string.IsNullOrEmpty(context.User.ToLoggedInUser().ImpersonatedUser.DisplayName))
            {
                __builder2.OpenElement(9, "span");
                __builder2.AddAttribute(10, "class", "me-2");
                __builder2.AddContent(11, "(Impersonating ");
                __builder2.AddContent(12, context.User.ToLoggedInUser().ImpersonatedUser.DisplayName);
                __builder2.AddContent(13, ")");
                __builder2.CloseElement();
            }
            __builder2.OpenElement(14, "a");
            // EventCallback.Factory.Create binds BeginSignOut with this component as the receiver,
            // so the component re-renders after the handler completes.
            __builder2.AddAttribute(15, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, BeginSignOut));
            __builder2.AddAttribute(16, "class", "btn px-2 py-0 okta-login-logout-logout");
            __builder2.AddContent(17, "Logout");
            __builder2.CloseElement();
            __builder2.CloseElement();
        }
        ));
        __builder.CloseComponent();
    }
    #nullable disable
    [Microsoft.AspNetCore.Components.Inject]
    protected IGlobalVariables GlobalVariables { get; set; }
    #nullable restore
}
