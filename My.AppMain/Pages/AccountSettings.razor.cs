/*
 * Renders the account settings page: a page header component whose instance is stored in Gnome,
 * then a row of icon links to the individual settings pages. The links are raw HTML strings built
 * by NavigationLink. The paperless billing link appears only when hasDirectBill is set and
 * hasAnnuities is not.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using My.AppMain.Components;

namespace My.AppMain.Pages;

[Route("/account-settings")]
public class AccountSettings : AccountSettingsBase
{
    /// <summary>
    /// Shared classes for every link. NavigationLink appends extraClass directly, so callers pass
    /// it with a leading space, as in " navigation-links-border-first".
    /// </summary>
    private const string LinkClass = "flex-even text-md-center px-3 py-3 py-md-5 px-sm-2 text-decoration-none text-primary";

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageGnome>(0);
        builder.AddComponentParameter(1, "PageTitle", "Account Settings");
        builder.AddAttribute(2, "Title", (RenderFragment)(title => title.AddContent(3, "My account")));
        builder.AddComponentReferenceCapture(4, component => Gnome = (PageGnome)component);
        builder.CloseComponent();
        builder.AddMarkupContent(5, "\n\n");

        builder.OpenElement(6, "div");
        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "d-flex");
        builder.OpenElement(9, "div");
        builder.AddAttribute(10, "class", "d-flex flex-column flex-md-row navigation-links-container rounded px-sm-0 fw-bold bg-white w-100");

        // Only this first link passes an empty extraClass, so it alone lacks the border class.
        builder.AddMarkupContent(11, NavigationLink("address-info", "", "postcard.svg", "Address") + "\n            ");
        builder.AddMarkupContent(12, NavigationLink("update-contact-details", " navigation-links-border-first", "comments-alt.svg", "Phone and Email") + "\n            ");
        builder.AddMarkupContent(13, NavigationLink("contact-preferences", " navigation-links-border-first", "layers-alt.svg", "Contact preferences"));
        // Sequence 14 is used only inside this branch, so the numbers around it stay fixed and the
        // renderer can diff the tree whether or not the link is present.
        if (hasDirectBill && !hasAnnuities)
        {
            builder.AddMarkupContent(14, NavigationLink("paperless-billing", " navigation-links-border-first", "file-minus.svg", "Paperless billing"));
        }
        builder.AddMarkupContent(15, NavigationLink("change-password", " navigation-links-border-first", "lock-alt.svg", "Password") + "\n            ");
        builder.AddMarkupContent(16, NavigationLink("privacy", " navigation-links-border-first", "keyhole-circle.svg", "Privacy preferences"));

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Values are interpolated without HTML encoding and the result goes to AddMarkupContent, so
    /// any markup in text is rendered as HTML. The href values have no leading slash and resolve
    /// against the document base URI.
    /// </summary>
    private static string NavigationLink(string href, string extraClass, string icon, string text) =>
        $"<a href=\"{href}\" class=\"{LinkClass}{extraClass}\"><span class=\"d-sm-inline d-md-block\"><img src=\"/images/{icon}\" class=\"left-nav-icon\"></span>\n"
        + $"                <span class=\"navigation-links-text d-sm-inline d-md-block\">{text}</span></a>";
}
