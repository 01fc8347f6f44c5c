/*
 * Renders the paperless-billing settings page as a hand-built Blazor render tree. The page layout
 * comes first, and inside it an EditForm lets the customer switch paperless billing on or off and
 * save that choice. The switch is bound to paperlesschoice.OptedIn, and each change re-renders the
 * page, so the label and the terms text below it flip right away, before anything is saved.
 * Submitting the form calls the base class's UpdateChoice. The successfulSave and QuadeToUser
 * flags decide whether the saved banner appears and whether the controls are disabled.
 */
using System;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using My.AppMain.Components;

namespace My.AppMain.Pages;

[Authorize]
[Route("/paperless-billing")]
public class Paperless : PaperlessBase
{
    /// <summary>
    /// Each sequence number must stay fixed for its position in this method, because Blazor's
    /// diffing matches old and new frames by these numbers, so they should not be renumbered by
    /// hand or reused in other branches.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageGnome>(0);
        builder.AddComponentParameter(1, "PageTitle", "Paperless Billing");
        builder.AddAttribute(2, "Title", (RenderFragment)(title => title.AddContent(3, "My account")));
        // Stores the rendered PageGnome instance in Gnome once it is created, so base-class code
        // can call into it after the first render; Gnome stays null until then.
        builder.AddComponentReferenceCapture(4, value => Gnome = (PageGnome)value);
        builder.CloseComponent();
        builder.AddMarkupContent(5, "\n");

        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "page-container");
        builder.OpenElement(8, "div");
        builder.AddAttribute(9, "class", "d-flex");

        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "d-none d-md-block");
        builder.OpenComponent<AccountSideNav>(12);
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(13, "\n\t\t");

        builder.OpenElement(14, "div");
        builder.AddAttribute(15, "class", "flex-grow-1");
        builder.OpenElement(16, "div");
        builder.AddAttribute(17, "class", "card");

        builder.OpenElement(18, "div");
        builder.AddAttribute(19, "class", "custom-card-header");
        builder.AddMarkupContent(20, "<h2>Paperless Billing</h2>\n\t\t\t\t\t");
        builder.OpenElement(21, "p");
        builder.AddMarkupContent(22, "\n\t\t\t\t\t\tPaperless billing lets you see the bills for all of your ");
        // The short company name is added with AddContent rather than as markup, so it is
        // HTML-encoded as text.
        builder.AddContent(23, GlobalVariables.CorporateIdentity.CompanyShortName);
        builder.AddMarkupContent(24, " policies online instead of in the mail. We'll email you each time a bill is ready to be viewed. It's faster, easier, and cuts down on clutter. And since it's paperless, you can help save trees!\n\t\t\t\t\t");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(25, "\n\t\t\t\t");

        // The form's model is paperlesschoice itself, so the switch below edits that object
        // directly through its two-way binding.
        builder.OpenComponent<EditForm>(26);
        builder.AddComponentParameter(27, "Model", paperlesschoice);
        // OnSubmit fires on every submit without checking the form's validation first, and the
        // lambda drops the EditContext and calls UpdateChoice with no arguments.
        builder.AddComponentParameter(28, "OnSubmit", EventCallback.Factory.Create<EditContext>(this, e => UpdateChoice()));
        // The EditContext parameter is not used inside the form's content; everything reads
        // paperlesschoice and the base-class fields directly.
        builder.AddAttribute(29, "ChildContent", (RenderFragment<EditContext>)(context => form =>
        {
            form.OpenElement(30, "div");
            form.AddAttribute(31, "class", "card-body");
            form.OpenElement(32, "div");
            form.AddAttribute(33, "class", "p-3");
            form.AddMarkupContent(34, "<p>\n\t\t\t\t\t\t\t\tPlease note: you must <strong>click the 'Update paperless settings' button</strong> at the bottom of this page to save your choice.\n\t\t\t\t\t\t\t</p>\n\t\t\t\t\t\t\t");
            form.AddMarkupContent(35, "<h3 class=\"mt-5\">Turn paperless billing ON or OFF</h3>\n\t\t\t\t\t\t\t");

            form.OpenElement(36, "div");
            form.AddAttribute(37, "class", "d-flex justify-content-between mb-5");
            form.OpenElement(38, "div");
            form.AddAttribute(39, "class", "form-check form-switch");
            form.OpenComponent<InputCheckbox>(40);
            // This id is matched by the label's "for" attribute further down, so clicking the
            // ON/OFF text also toggles the switch.
            form.AddComponentParameter(41, "id", "AcceptTerms");
            // When QuadeToUser is true the switch is rendered disabled, so support staff acting for
            // a customer cannot change the choice here.
            form.AddComponentParameter(42, "disabled", QuadeToUser);
            form.AddComponentParameter(43, "aria-label", "Turn paperless billing on or off.");
            form.AddComponentParameter(44, "class", "form-check-input");
            // Clicking the switch invokes the base class's HideSuccess handler, separately from
            // the value binding below.
            form.AddComponentParameter(45, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, HideSuccess));
            // Value, ValueChanged and ValueExpression together form the two-way binding that
            // @bind-Value would produce. ValueExpression lets the form's EditContext identify the
            // field as paperlesschoice.OptedIn.
            form.AddComponentParameter(46, "Value", paperlesschoice.OptedIn);
            // Because the callback is created with this component as its receiver, the page
            // re-renders after OptedIn changes, which updates the ON/OFF label and the text branch
            // below.
            form.AddComponentParameter(47, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => paperlesschoice.OptedIn = value));
            form.AddComponentParameter(48, "ValueExpression", (Expression<Func<bool>>)(() => paperlesschoice.OptedIn));
            form.CloseComponent();
            form.AddMarkupContent(49, "\n\n\t\t\t\t\t\t\t\t\t");
            form.OpenElement(50, "label");
            form.AddAttribute(51, "for", "AcceptTerms");
            form.AddAttribute(52, "class", "form-label");
            // The label text follows the current in-memory value rather than the saved one. For
            // example, if a customer who is OFF toggles the switch, the label reads ON even though
            // nothing has been submitted yet.
            if (paperlesschoice.OptedIn)
            {
                form.AddMarkupContent(53, "<span>ON</span>");
            }
            else
            {
                form.AddMarkupContent(54, "<span>OFF</span>");
            }
            form.CloseElement();
            form.CloseElement();
            form.CloseElement();

            // When opted in, the page shows the authorization statement, the customer's email
            // address and contact guidance. Otherwise it shows the paper-bill statement and a link
            // for checking the mailing address.
            if (paperlesschoice.OptedIn)
            {
                form.OpenElement(55, "p");
                form.OpenElement(56, "strong");
                form.AddContent(57, "I authorize ");
                form.AddContent(58, GlobalVariables.CorporateIdentity.CompanyShortName);
                form.AddContent(59, " to stop sending paper copies of my bill via US Mail.");
                form.CloseElement();
                form.CloseElement();
                form.AddMarkupContent(60, "\n\t\t\t\t\t\t\t\t");
                form.AddMarkupContent(61, "<p>\n\t\t\t\t\t\t\t\t\tBy selecting this option I understand that I will receive an email notification that my bill is viewable online 30 days prior to my billing due date. I understand that I will no longer be receiving a paper copy of my bill.\n\t\t\t\t\t\t\t\t</p>\n\t\t\t\t\t\t\t\t");
                form.OpenElement(62, "p");
                form.AddMarkupContent(63, "\n\t\t\t\t\t\t\t\t\tYour email address: ");
                form.OpenElement(64, "strong");
                // If ContactSummary is null, the null-conditional yields null and the strong
                // element renders empty instead of throwing.
                form.AddContent(65, ContactSummary?.Email);
                form.CloseElement();
                form.CloseElement();
                form.AddMarkupContent(66, "\n\t\t\t\t\t\t\t\t");
                form.AddMarkupContent(67, "<p>\n\t\t\t\t\t\t\t\t\tIf you opt in to paperless billing, some notices may still need to be sent via US Mail.\n\t\t\t\t\t\t\t\t\tThe option you select will start at the beginning of the next billing cycle.\n\t\t\t\t\t\t\t\t</p>\n\t\t\t\t\t\t\t\t");
                form.OpenElement(68, "p");
                form.AddMarkupContent(69, "\n\t\t\t\t\t\t\t\t\tPlease make sure we have your preferred email address on file. You must notify us if this address changes by ");
                form.AddMarkupContent(70, "<a href=\"/update-contact-details\">updating your contact information online</a> or by calling our Customer Service Call Center at ");
                // The customer service phone number is inserted twice in this branch, and both
                // times it is read from GlobalVariables.ContactInfo at render time.
                form.AddContent(71, GlobalVariables.ContactInfo.CustomerServicePhone);
                form.AddMarkupContent(72, ". If for any reason a notification that we have sent to you is returned to us, you will automatically be removed from paperless notifications and will resume paper notifications.\n\t\t\t\t\t\t\t\t");
                form.CloseElement();
                form.AddMarkupContent(73, "\n\t\t\t\t\t\t\t\t");
                form.OpenElement(74, "p");
                form.AddMarkupContent(75, "\n\t\t\t\t\t\t\t\t\tWhen you opt in to paperless billing, we will send you a confirmation to the e-mail address you have provided. Please contact us at ");
                form.AddContent(76, GlobalVariables.ContactInfo.CustomerServicePhone);
                form.AddMarkupContent(77, " if you do not receive a confirmation e-mail within 48 hours.\n\t\t\t\t\t\t\t\t");
                form.CloseElement();
            }
            else
            {
                form.AddMarkupContent(78, "<p><strong>I do NOT authorize NORRIVAN to deliver electronic copies of my bill. I choose to receive paper bills.</strong></p>\n\t\t\t\t\t\t\t\t");
                form.AddMarkupContent(79, "<p>\n\t\t\t\t\t\t\t\t\tBy selecting this option I understand that I will receive a paper copy of my Bill via US mail. Click on <a href=\"/my-addresses\">contact information</a> in order verify or update your mailing address.\n\t\t\t\t\t\t\t\t</p>");
            }
            // This confirmation sentence is rendered for both the opted-in and opted-out choices,
            // because it sits after the if/else.
            form.AddMarkupContent(80, "<div>\n\t\t\t\t\t\t\t\tBy clicking the <strong>“Update paperless settings” button below,</strong> I confirm that I have read and I understand the paperless settings as outlined above.\n\t\t\t\t\t\t\t</div>");
            form.CloseElement();
            form.CloseElement();

            // The success alert appears only while successfulSave is true, between the card body
            // and the footer.
            if (successfulSave)
            {
                form.AddMarkupContent(81, "<div class=\"alert alert-success d-flex align-items-center alert-custom-success pt-4\" role=\"alert\"><div class=\"icon pt-0\"><i class=\"fas fa-check-circle\"></i></div>\n\t\t\t\t\t\t\t<div><strong>Preferences saved</strong>\n\t\t\t\t\t\t\t\t<p>Your paperless billing settings have been updated.</p></div></div>");
            }

            // The footer holds the submit button. Its type="submit" is what makes a click trigger
            // the EditForm's OnSubmit.
            form.OpenElement(82, "div");
            form.AddAttribute(83, "class", "card-footer");
            form.OpenElement(84, "button");
            // Same QuadeToUser flag as the switch, so both the input and the submit button are
            // disabled together for support staff.
            form.AddAttribute(85, "disabled", QuadeToUser);
            form.AddAttribute(86, "type", "submit");
            form.AddAttribute(87, "class", "btn btn-primary");
            form.AddContent(88, "Update paperless settings");
            form.CloseElement();
            form.CloseElement();
        }));
        builder.CloseComponent();

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }
}
