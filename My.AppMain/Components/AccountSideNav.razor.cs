/*
 * Builds the account-settings side menu directly with a RenderTreeBuilder rather than through
 * Razor markup. It renders nothing unless the current project is LMI and the user is logged in, so
 * in other cases the component produces an empty tree. Otherwise it opens a nav element holding a
 * list and adds each menu entry as a fixed block of raw markup. A feature flag picks the Address
 * link target, and Paperless billing appears only for direct-bill users without annuities.
 */
namespace My.AppMain.Components;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using My.Shared.Infrastructure;

public class AccountSideNav : AccountSideNavBase
{
     #region Cascading Params and Injections
        [Inject]
        private IGlobalVariables GlobalVariables { get; set; } = null!;
    #endregion
    
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        // isLoggedIn, hasDirectBill, hasAnnuities and Features are not declared here and are
        // inherited from AccountSideNavBase, so this check reads whatever state the base class
        // holds when rendering runs.
        if (GlobalVariables.CurrentProject == WasmProject.LMI && isLoggedIn)
        {
            // The sequence numbers are fixed literals so the diffing sees the same number at the
            // same source position on every render. The two Address branches use 5 and 6 so that
            // switching the flag swaps the frame instead of patching it.
            __builder.OpenElement(0, "nav");
            __builder.AddAttribute(1, "class", "account-side-nav");
            __builder.AddAttribute(2, "aria-label", "Account settings menu");
            __builder.OpenElement(3, "ul");
            __builder.AddAttribute(4, "class", "nav flex-column");

            // With the flag on, Address links to the Blazor route address-info. With it off, the
            // link goes to the WebForms/s/AddressInfo path.
            if (Features.FlagEnabled("AddressInBlazor"))
            {
                __builder.AddMarkupContent(5, "<li class=\"nav-item\"><a class=\"nav-link\" href=\"address-info\"><img src=\"/images/postcard.svg\" class=\"left-nav-icon\">Address</a></li>");
            }
            else
            {
                __builder.AddMarkupContent(6, "<li class=\"nav-item\"><a class=\"nav-link\" href=\"WebForms/s/AddressInfo\"><img src=\"/images/postcard.svg\" class=\"left-nav-icon\">Address</a></li>");
            }
            
            __builder.AddMarkupContent(7, "<li class=\"nav-item\"><a class=\"nav-link\" href=\"update-contact-details\"><img src=\"/images/comments-alt.svg\" class=\"left-nav-icon\">Phone and Email</a></li>\n            ");
            __builder.AddMarkupContent(8, "<li class=\"nav-item\"><a class=\"nav-link\" href=\"contact-preferences\"><img src=\"/images/layers-alt.svg\" class=\"left-nav-icon\">Contact preferences</a></li>");
            
            // For example, a user with direct billing but also annuities gets no Paperless billing
            // item.
            if (hasDirectBill && !hasAnnuities)
            {
                __builder.AddMarkupContent(9, "<li class=\"nav-item\"><a class=\"nav-link\" href=\"paperless-billing\"><img src=\"/images/file-minus.svg\" class=\"left-nav-icon\">Paperless billing</a></li>");
            }

            __builder.AddMarkupContent(10, "<li class=\"nav-item\"><a class=\"nav-link\" href=\"change-password\"><img src=\"/images/lock-alt.svg\" class=\"left-nav-icon\">Password</a></li>\n            ");
            __builder.AddMarkupContent(11, "<li class=\"nav-item\"><a class=\"nav-link\" href=\"privacy\"><img src=\"/images/keyhole-circle.svg\" class=\"left-nav-icon\">Privacy preferences</a></li>");

            // Both closes are needed to balance the nav and ul opened above, or the render tree is
            // malformed.
            __builder.CloseElement(); //ul 
            __builder.CloseElement(); //nav
        }
    }
}
