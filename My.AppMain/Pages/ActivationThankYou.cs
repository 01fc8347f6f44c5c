/*
 * Renders the page shown after an activation attempt: the page header, then a page-container div.
 * The div holds one of three bodies, chosen from the base-class values success and
 * activationMessage. The first two bodies add the project name and the customer service phone and
 * email from GlobalVariables. The third renders activationMessage as markup. The three routes let
 * the URL carry none, one or both of the activationSuccess and detail segments.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using My.AppMain.Components;

namespace My.AppMain.Pages;

/// <summary>
/// Each template requires all of its own segments, so the three together make both trailing
/// segments optional.
/// </summary>
[Route("/ActivationThankYou")]
[Route("/ActivationThankYou" + "/{activationSuccess}")]
[Route("/ActivationThankYou" + "/{activationSuccess}" + "/{detail}")]
public class ActivationThankYou : ActivationThankYouBase
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageGnome>(0);
        builder.AddComponentParameter(1, "PageTitle", "Account Activation");
        // No Title fragment is passed here, only PageTitle and the capture that stores the header
        // in Gnome.
        builder.AddComponentReferenceCapture(2, component => Gnome = (PageGnome)component);
        builder.CloseComponent();
        builder.AddMarkupContent(3, "\n\n");

        // Read once and shared by the success branch and the generic-instructions branch; the
        // message branch does not use it.
        var contactInfo = GlobalVariables.ContactInfo;

        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "page-container");
        // Three outcomes: success, failure with no message (generic instructions), and failure
        // with a message shown as markup.
        if (success)
        {
            builder.AddMarkupContent(6, "<h1>Account Activation Success</h1>\n\t");

            builder.OpenElement(7, "p");
            builder.AddMarkupContent(8, "\n\t\tYou have successfully activated your account on ");
            builder.OpenElement(9, "span");
            builder.AddContent(10, GlobalVariables.CurrentProjectName);
            builder.CloseElement();
            builder.AddMarkupContent(11, ".\n\t");
            builder.CloseElement();

            builder.AddMarkupContent(12, "\n\t");
            // This link has no leading slash, so it resolves against the document base URI.
            builder.AddMarkupContent(13,
                "<p><a href=\"authentication/login\">Click here to continue using the site</a>. "
                + "You will be required to enter the Login and Password you selected during the registration process. \n\t</p>\n\t");

            builder.OpenElement(14, "p");
            builder.AddMarkupContent(15, "\n\t\tIf you have any questions, please contact customer service at ");
            builder.AddContent(16, contactInfo.CustomerServicePhone);
            builder.AddMarkupContent(17, "\n\t\tor email ");
            builder.OpenElement(18, "a");
            builder.AddAttribute(19, "href", "mailto:" + contactInfo.CustomerServiceEmail);
            builder.AddContent(20, contactInfo.CustomerServiceEmail);
            builder.CloseElement();
            builder.AddMarkupContent(21, ".\n\t");
            builder.CloseElement();
        }
        else if (string.IsNullOrEmpty(activationMessage))
        {
            // Sequence numbers continue from the success branch, starting at 22, so each branch
            // keeps distinct numbers for diffing.
            builder.OpenElement(22, "p");
            builder.OpenElement(23, "span");
            builder.AddAttribute(24, "class", "text");
            builder.AddMarkupContent(25, "\n\t\t\tThank you for visiting ");
            builder.OpenElement(26, "span");
            builder.AddContent(27, GlobalVariables.CurrentProjectName);
            builder.CloseElement();
            builder.AddMarkupContent(28,
                ".\n\t\t\tTo access the site for the first time, you must click on the activation code link that"
                + "\n\t\t\twas sent to you in the confirmation email when you registered. If you no longer have"
                + "\n\t\t\taccess to the confirmation email, please contact customer service"
                + "\n\t\t\tat ");
            builder.AddContent(29, contactInfo.CustomerServicePhone);
            builder.AddMarkupContent(30, " or email\n\t\t\t");
            builder.OpenElement(31, "a");
            builder.AddAttribute(32, "href", "mailto:" + contactInfo.CustomerServiceEmail);
            builder.AddContent(33, contactInfo.CustomerServiceEmail);
            builder.CloseElement();
            builder.AddMarkupContent(34, ".\n\t\t");
            builder.CloseElement();
            builder.CloseElement();
        }
        else
        {
            builder.OpenElement(35, "p");
            // The message is the page's own markup with tel: and mailto: links, so it is rendered
            // as HTML.
            builder.AddMarkupContent(36, activationMessage);
            builder.CloseElement();
        }
        // Closes the page-container div opened before the branch, so each branch must close its
        // own elements first.
        builder.CloseElement();
    }
}
