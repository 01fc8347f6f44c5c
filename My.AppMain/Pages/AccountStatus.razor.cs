/*
 * Renders a fixed account-locked notice below the page header component.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using My.AppMain.Components;

namespace My.AppMain.Pages;

[Route("/AccountStatus/{portalStatus}")]
public class AccountStatus : AccountStatusBase
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageGnome>(0);
        builder.AddComponentParameter(1, "PageTitle", "Account Status");
        builder.AddAttribute(2, "Title", (RenderFragment)(title => title.AddContent(3, "Account Locked")));
        // Stores the rendered header instance in Gnome, which is declared outside this class.
        builder.AddComponentReferenceCapture(4, component => Gnome = (PageGnome)component);
        builder.CloseComponent();
        builder.AddMarkupContent(5, "\n\n");
        // The notice is a constant markup string, so its content never depends on the portalStatus
        // route value.
        builder.AddMarkupContent(6,
            "<div class=\"alert alert-danger\" role=\"alert\">\n"
            + "\tYou have made 3 unsuccessful attempts to log in to your account. For your security, your account is now locked. "
            + "Please use the <a href=\"/reset-password\">Forgot Password</a> page to reset your password.\n"
            + "</div>");
    }
}
