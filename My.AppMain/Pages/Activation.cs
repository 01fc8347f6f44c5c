/*
 * Renders the account activation page for users who satisfy the Policyholder policy. The page is
 * reachable by three routes, one of which carries an activation code. While ActivationSuccess is
 * null, it shows a placeholder. Otherwise it shows a confirmation with the project name and the
 * customer service contacts from GlobalVariables.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using My.AppMain.Components;

namespace My.AppMain.Pages;

[Authorize(Policy = "Policyholder")]
[Route("/Activation/{activationCode}")]
[Route("/Activation")]
[Route("/ActivateAccount.aspx")]
public class Activation : ActivationBase
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageGnome>(0);
        builder.AddComponentParameter(1, "PageTitle", "Account Activation");
        builder.AddAttribute(2, "Title", (RenderFragment)(title => title.AddContent(3, "Account Activation")));
        builder.AddComponentReferenceCapture(4, component => Gnome = (PageGnome)component);
        builder.CloseComponent();

        // Until ActivationSuccess has a value, only the header and an "Activating..." line are
        // rendered. The early return skips sequences 6 to 21.
        if (!ActivationSuccess.HasValue)
        {
            builder.AddMarkupContent(5, "<p class=\"fst-italic\">Activating...</p>");
            return;
        }

        builder.AddMarkupContent(6, "<h1>Account Activation Success</h1>\n\t");

        builder.OpenElement(7, "p");
        builder.AddMarkupContent(8, "\n\t\tYou have successfully activated your account on ");
        builder.OpenElement(9, "span");
        // AddContent encodes the project name as text, unlike the surrounding AddMarkupContent
        // calls.
        builder.AddContent(10, GlobalVariables.CurrentProjectName);
        builder.CloseElement();
        builder.AddMarkupContent(11, ".\n\t");
        builder.CloseElement();

        builder.AddMarkupContent(12, "\n\t");
        builder.AddMarkupContent(13, "<p><a href=\"/\">Click here to continue using the site</a>. \n\t</p>\n\t");

        var contactInfo = GlobalVariables.ContactInfo;
        builder.OpenElement(14, "p");
        builder.AddMarkupContent(15, "\n\t\tIf you have any questions, please contact customer service at ");
        builder.AddContent(16, contactInfo.CustomerServicePhone);
        builder.AddMarkupContent(17, "\n\t\tor email ");
        builder.OpenElement(18, "a");
        // The phone and email are added through AddContent and an attribute, so they are encoded
        // rather than parsed as markup. The href is "mailto:" joined directly to the address.
        builder.AddAttribute(19, "href", "mailto:" + contactInfo.CustomerServiceEmail);
        builder.AddContent(20, contactInfo.CustomerServiceEmail);
        builder.CloseElement();
        builder.AddMarkupContent(21, ".\n\t");
        builder.CloseElement();
    }
}
