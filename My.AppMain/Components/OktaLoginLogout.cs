/*
 * Renders the header's account area through AuthorizeView, which picks the Authorized or
 * NotAuthorized fragment from the current authentication state. Both fragments branch on
 * GlobalVariables.CurrentProject. Crystal gets an initials badge and a dropdown menu, while other
 * projects get a greeting with an optional impersonation note. Every logout control raises
 * BeginSignOut from the base class, and user details are read by calling ToLoggedInUser on the
 * principal each time a value is needed.
 */
using Microsoft.AspNetCore.Components.Authorization;
using My.AppMain.Models.Okta;
using My.Shared.Infrastructure;

namespace My.AppMain.Components;

public class OktaLoginLogout : OktaLoginLogoutBase
{
    /// <summary>
    /// Frame numbers run from 0 to 44 across both fragments, so each source position keeps a
    /// distinct sequence number for Blazor's diff.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<AuthorizeView>(0);
        // context is the authentication state that AuthorizeView passes in, and context.User is
        // the principal whose details fill the badge and greeting.
        __builder.AddAttribute(1, "Authorized", (Microsoft.AspNetCore.Components.RenderFragment<Microsoft.AspNetCore.Components.Authorization.AuthenticationState>)((AuthenticationState context) => (__builder2) => {
            if (GlobalVariables.CurrentProject == WasmProject.Crystal)
            {
                __builder2.OpenElement(2, "div");
                // A null or empty Company selects the personal badge. FirstName and LastName must
                // then be non-empty, because indexing [0] on an empty string throws. For example,
                // FirstName "Ada" and LastName "Lee" render as AL.
                if (string.IsNullOrEmpty(context.User.ToLoggedInUser().LoggedInUser.Company))
                {
                    __builder2.OpenElement(3, "div");
                    __builder2.AddAttribute(4, "class", "okta-initials-pill badge rounded-pill bg-secondary p-2 d-flex justify-content-center");
                    __builder2.OpenElement(5, "div");
                    __builder2.AddAttribute(6, "class", "align-content-center");
                    __builder2.AddContent(7, context.User.ToLoggedInUser().LoggedInUser.FirstName[0]);
                    __builder2.AddContent(8, context.User.ToLoggedInUser().LoggedInUser.LastName[0]);
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                }
                else
                {
                    // Company users get a one-letter badge from the first character of Company,
                    // which the check above guarantees is non-empty.
                    __builder2.OpenElement(9, "div");
                    __builder2.AddAttribute(10, "class", "okta-initials-pill badge rounded-pill bg-secondary p-2 d-flex justify-content-center");
                    __builder2.OpenElement(11, "div");
                    __builder2.AddAttribute(12, "class", "align-content-center");
                    __builder2.AddContent(13, context.User.ToLoggedInUser().LoggedInUser.Company[0]);
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                }

                __builder2.CloseElement();
                __builder2.OpenElement(14, "div");
                // d-none d-md-inline hides the dropdown below the medium breakpoint, while the
                // badge above has no such classes and stays visible at every width.
                __builder2.AddAttribute(15, "class", "dropdown d-none d-md-inline");
                // The toggle relies on data-bs-toggle, so Bootstrap's script opens the menu and no
                // C# handler is involved.
                __builder2.AddMarkupContent(16, "<a href=\"javascript:void(0);\" id=\"okta-dropdown\" class=\"btn btn-link dropdown-toggle norrivan-dropdown-toggle fw-bold text-decoration-none text-primary\" role=\"button\" data-bs-toggle=\"dropdown\" aria-expanded=\"false\"><span class=\"fw-normal\">My Account</span></a>\n                ");
                __builder2.OpenElement(17, "ul");
                __builder2.AddAttribute(18, "class", "dropdown-menu dropdown-menu-desktop rounded-3");
                // Find a customer is added only when InRoleCustomerService is set. Account
                // settings and Logout follow for every signed-in Crystal user.
                if (context.User.ToLoggedInUser().LoggedInUser.InRoleCustomerService)
                {
                    __builder2.AddMarkupContent(19, "<li><a href=\"find-customer\" class=\"text-nowrap small text-decoration-none fw-medium px-4 py-2 my-1 d-block w-100 hover-bold\"><i class=\"fa-solid fa-magnifying-glass me-2\"></i>Find a customer</a></li>");
                }

                __builder2.AddMarkupContent(20, "<li><a href=\"address-info\" class=\"text-nowrap small text-decoration-none fw-medium px-4 py-2 my-1 d-block w-100 hover-bold\"><i class=\"fa-solid fa-gear me-2\"></i>Account settings</a></li>\n                    ");
                __builder2.OpenElement(21, "li");
                __builder2.OpenElement(22, "a");
                __builder2.AddAttribute(23, "href", "javascript:void(0);");
                // This uses the same BeginSignOut callback as the logout button in the other
                // project branch. With this as the receiver, the component re-renders after the
                // handler finishes.
                __builder2.AddAttribute(24, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, BeginSignOut));
                __builder2.AddAttribute(25, "class", "text-nowrap small text-decoration-none fw-medium px-4 py-2 my-1 d-block w-100 hover-bold");
                __builder2.AddMarkupContent(26, "<i class=\"fa-solid fa-arrow-right-from-bracket me-2\"></i>Logout");
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
            }
            else
            {
                __builder2.OpenElement(27, "span");
                __builder2.AddAttribute(28, "class", "me-2");
                __builder2.AddContent(29, "Hello, ");
                __builder2.AddContent(30, context.User.ToLoggedInUser().LoggedInUser.DisplayName);
                __builder2.AddContent(31, "!");
                __builder2.CloseElement();
                // The impersonation note appears only when ImpersonatedUser has a non-empty
                // DisplayName.
                if (!string.IsNullOrEmpty(context.User.ToLoggedInUser().ImpersonatedUser.DisplayName))
                {
                    __builder2.OpenElement(32, "span");
                    __builder2.AddAttribute(33, "class", "me-2");
                    __builder2.AddContent(34, "(Impersonating ");
                    __builder2.AddContent(35, context.User.ToLoggedInUser().ImpersonatedUser.DisplayName);
                    __builder2.AddContent(36, ")");
                    __builder2.CloseElement();
                }

                // This anchor has no href, so it acts only through its onclick handler, and the
                // btn class gives it button styling.
                __builder2.OpenElement(37, "a");
                __builder2.AddAttribute(38, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, BeginSignOut));
                __builder2.AddAttribute(39, "class", "btn px-2 py-0");
                __builder2.AddContent(40, "Logout");
                __builder2.CloseElement();
            }
        }));
        // Signed-out visitors get static links only. Crystal offers a broker link and sends
        // customers to dashboard, while other projects send Login to my-policies.
        __builder.AddAttribute(41, "NotAuthorized", (Microsoft.AspNetCore.Components.RenderFragment<Microsoft.AspNetCore.Components.Authorization.AuthenticationState>)((context) => (__builder2) => {
            if (GlobalVariables.CurrentProject == WasmProject.Crystal)
            {
                __builder2.AddMarkupContent(42, "<span class=\"me-2\"><a href=\"https://www.brokers.example/\">For brokers</a></span>\n            ");
                __builder2.AddMarkupContent(43, "<a href=\"dashboard\" class=\"btn px-2 py-0 me-2\">Customer login</a>");
            }
            else
            {
                __builder2.AddMarkupContent(44, "<a href=\"my-policies\" class=\"btn px-2 py-0\">Login</a>");
            }
        }));
        __builder.CloseComponent();
    }
}
