/*
 * Renders the account page for contact preferences: a PageGnome header, the account side
 * navigation and an EditForm whose fields bind directly into ContactPreferenceViewModel.
 * BuildPreferencesForm supplies the form content: an optional email-reminder section, the
 * text-message consent section and a save footer, driven by showEmailPreferences, ContactSummary,
 * isUpdated and PolicyHolder.IsImpersonated. The bound checkboxes and the day selector update the
 * view model and selectedDays while the user edits. Submitting the form then calls UpdateChoice.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using My.AppMain.Components;
using System;
using System.Linq.Expressions;

namespace My.AppMain.Pages
{
    [Authorize]
    [Route("/contact-preferences")]
    public class ContactPreferences : ContactPreferencesBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageGnome>(0);
            builder.AddComponentParameter(1, "PageTitle", "Contact preferences");
            builder.AddAttribute(2, "Title", (RenderFragment)(title => title.AddContent(3, "My account")));
            // Gnome is assigned through the reference capture when the header component is
            // created.
            builder.AddComponentReferenceCapture(4, component => Gnome = (PageGnome)component);
            builder.CloseComponent();
            builder.AddMarkupContent(5, "\n");
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "page-container");
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "d-flex");
            builder.OpenElement(10, "div");
            // The side navigation is wrapped in d-none d-md-block, so it is hidden on small
            // screens and shown from the md breakpoint up.
            builder.AddAttribute(11, "class", "d-none d-md-block");
            builder.OpenComponent<AccountSideNav>(12);
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(13, " ");
            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "class", "flex-grow-1");
            builder.OpenElement(16, "div");
            builder.AddAttribute(17, "class", "card");
            builder.AddMarkupContent(18, "<div class=\"custom-card-header\"><h3>Contact preferences</h3> <p>Update your contact preferences by using the checkboxes below, then use the 'Save your preferences' button at the bottom of the page to keep your changes.</p></div> ");
            builder.OpenComponent<EditForm>(19);
            builder.AddComponentParameter(20, "Model", ContactPreferenceViewModel);
            // With OnSubmit rather than OnValidSubmit, EditForm does not validate by itself and
            // UpdateChoice runs on every submit; the EditContext argument is ignored.
            builder.AddComponentParameter(21, "OnSubmit", EventCallback.Factory.Create<EditContext>(this, _ => UpdateChoice()));
            // The child content ignores its EditContext and writes into the builder that EditForm
            // supplies. It is a separate frame list, so continuing the numbering from 23 in
            // BuildPreferencesForm is only a convention.
            builder.AddAttribute(22, "ChildContent", (RenderFragment<EditContext>)(context => form => BuildPreferencesForm(form)));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        private void BuildPreferencesForm(RenderTreeBuilder form)
        {
            form.OpenElement(23, "div");
            form.AddAttribute(24, "class", "card-body");

            // The whole email section, including its EFT note, renders only when
            // showEmailPreferences is true.
            if (showEmailPreferences)
            {
                form.OpenElement(25, "div");
                form.AddAttribute(26, "class", "p-3");
                form.AddMarkupContent(27, "<h2>Email preferences</h2> ");
                form.AddMarkupContent(28, "<p>These settings apply to all of your policies.</p> ");
                form.OpenElement(29, "div");
                form.AddAttribute(30, "class", "form-check");
                form.OpenComponent<InputCheckbox>(31);
                form.AddComponentParameter(32, "id", "AcceptEmail");
                form.AddComponentParameter(33, "aria-label", "I accept service related emails");
                form.AddComponentParameter(34, "class", "form-check-input");
                // oninput is not an InputCheckbox parameter, so it is captured as an extra
                // attribute on the rendered input and calls resetGnome on each change.
                form.AddComponentParameter(35, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, resetGnome));
                form.AddComponentParameter(36, "Value", ContactPreferenceViewModel.EmailProcessingOption.OptedIn);
                // Value, ValueChanged and ValueExpression together form a two-way binding:
                // ValueChanged writes the new state into the view model, and ValueExpression
                // identifies that property to the EditContext for field tracking.
                form.AddComponentParameter(37, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => ContactPreferenceViewModel.EmailProcessingOption.OptedIn = value));
                form.AddComponentParameter(38, "ValueExpression", (Expression<Func<bool>>)(() => ContactPreferenceViewModel.EmailProcessingOption.OptedIn));
                form.CloseComponent();
                form.AddMarkupContent(39, " ");
                form.OpenElement(40, "label");
                form.AddAttribute(41, "for", "AcceptEmail");
                form.AddAttribute(42, "class", "form-label");
                form.AddMarkupContent(43, "Send a billing reminder to ");
                // A null ContactSummary or Email leaves a blank in the sentence rather than
                // throwing.
                form.AddContent(44, ContactSummary?.Email);
                form.AddMarkupContent(45, " within ");
                form.OpenComponent<InputSelect<string>>(46);
                form.AddComponentParameter(47, "aria-label", "Number of days before due date to send a billing reminder email");
                form.AddComponentParameter(48, "Value", selectedDays);
                // The select shows selectedDays as its current value and writes the chosen option
                // string back to it. Each option's value and text are the same string from
                // daysOptions, so an option "5" would get the aria-label "5 days before due date".
                form.AddComponentParameter(49, "ValueChanged", EventCallback.Factory.Create<string>(this, value => selectedDays = value));
                form.AddComponentParameter(50, "ValueExpression", (Expression<Func<string>>)(() => selectedDays));
                form.AddComponentParameter(51, "ChildContent", (RenderFragment)(options =>
                {
                    foreach (string days in daysOptions)
                    {
                        options.OpenElement(52, "option");
                        options.AddAttribute(53, "value", days);
                        options.AddAttribute(54, "aria-label", days + " days before due date");
                        options.AddContent(55, days);
                        options.CloseElement();
                    }
                }));
                form.CloseComponent();
                form.AddMarkupContent(56, " days of due date.<br>");
                form.CloseElement();
                form.CloseElement();
                form.AddMarkupContent(57, " ");
                form.AddMarkupContent(58, "<p><strong>Please Note: </strong>email reminders are not sent for policies paid by EFT/automatic payments.</p> <br>");
                form.CloseElement();
            }

            form.OpenElement(59, "div");
            form.AddAttribute(60, "class", "p-3");
            form.AddMarkupContent(61, "<h2>Text preferences</h2>");

            // The missing-cell-phone alert appears only when ClientId is non-empty and CellPhone
            // is empty; a null ContactSummary shows no alert, because ClientId is then null.
            if (!string.IsNullOrEmpty(ContactSummary?.ClientId) && string.IsNullOrEmpty(ContactSummary?.CellPhone))
            {
                form.OpenElement(62, "div");
                form.AddAttribute(63, "class", "alert alert-danger-light d-flex align-items-center");
                form.AddAttribute(64, "role", "alert");
                form.AddMarkupContent(65, "<span class=\"ps-1 pt-1 pe-3 danger-exclamation-circle\"><i class=\"fas fa-exclamation-circle\"></i></span> ");
                form.OpenElement(66, "div");
                form.AddMarkupContent(67, "Currently there is no cell phone number associated with your account. If you'd like to be able to opt in to receive text messages from ");
                form.AddContent(68, GlobalVariables.CorporateIdentity.CompanyShortName);
                form.AddContent(69, ", you can ");
                form.AddMarkupContent(70, "<a href=\"/update-contact-details\">add a cell phone number here</a>. ");
                form.CloseElement();
                form.CloseElement();
            }

            form.OpenElement(71, "p");
            form.AddContent(72, "Checking or unchecking the box below will opt you in or out of text messages for the subjects listed. By checking the box, you are agreeing to receive text messages sent by or on behalf of the ");
            // The company short name comes from GlobalVariables.CorporateIdentity, so the consent
            // wording follows whatever identity is configured.
            form.AddContent(73, GlobalVariables.CorporateIdentity.CompanyShortName);
            form.AddContent(74, " Texting Program via automated technology, and to the ");
            form.OpenElement(75, "a");
            form.AddAttribute(76, "href", GlobalVariables.ToRootDomainHref("texting-terms"));
            form.AddContent(77, "NORRIVAN Texting Terms");
            form.CloseElement();
            form.AddContent(78, " and ");
            form.OpenElement(79, "a");
            form.AddAttribute(80, "href", GlobalVariables.ToRootDomainHref("privacy-policy"));
            form.AddContent(81, "Privacy Policy");
            form.CloseElement();
            form.AddContent(82, ". Consent is not a condition of purchase. Message frequency varies. Message and data rates may apply. ");
            form.CloseElement();
            form.AddMarkupContent(83, " ");

            form.OpenElement(84, "div");
            form.AddAttribute(85, "class", "form-check");
            form.OpenComponent<InputCheckbox>(86);
            form.AddComponentParameter(87, "id", "AcceptSMS");
            // With no cell phone, including when ContactSummary is null, the text checkbox is
            // rendered disabled and the SMS opt-in cannot be changed.
            form.AddComponentParameter(88, "disabled", string.IsNullOrEmpty(ContactSummary?.CellPhone));
            form.AddComponentParameter(89, "aria-label", "I accept Send service related text messages to my cell phone");
            form.AddComponentParameter(90, "class", "form-check-input");
            form.AddComponentParameter(91, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, resetGnome));
            form.AddComponentParameter(92, "Value", ContactPreferenceViewModel.SMSProcessingOption.CommunicationOptedIn);
            form.AddComponentParameter(93, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => ContactPreferenceViewModel.SMSProcessingOption.CommunicationOptedIn = value));
            form.AddComponentParameter(94, "ValueExpression", (Expression<Func<bool>>)(() => ContactPreferenceViewModel.SMSProcessingOption.CommunicationOptedIn));
            form.CloseComponent();
            form.AddMarkupContent(95, " ");
            form.OpenElement(96, "label");
            form.AddAttribute(97, "for", "AcceptSMS");
            form.AddAttribute(98, "class", "form-label");
            // The label shows the actual number when one exists and otherwise falls back to
            // generic wording. The non-empty check on ContactSummary?.CellPhone guarantees that
            // ContactSummary is not null inside the first branch, where it is dereferenced without
            // ?.
            if (!string.IsNullOrEmpty(ContactSummary?.CellPhone))
            {
                form.OpenElement(99, "span");
                form.AddContent(100, "Send service related text messages to ");
                form.AddContent(101, ContactSummary.CellPhone);
                form.CloseElement();
            }
            else
            {
                form.AddMarkupContent(102, "<span>Send service related text messages to my cell phone</span>");
            }
            form.CloseElement();
            form.AddMarkupContent(103, " ");
            form.OpenElement(104, "p");
            form.AddContent(105, "By checking the box above, you agree to receive policy status and billing text messages from ");
            // The same SMS sender from GlobalVariables.ContactInfo is used three times, so the
            // opt-in, STOP and HELP instructions all name one sender.
            form.AddContent(106, GlobalVariables.ContactInfo.SMSFromService);
            form.AddContent(107, ". Text STOP to ");
            form.AddContent(108, GlobalVariables.ContactInfo.SMSFromService);
            form.AddContent(109, " to cancel policy status and billing messages (you will be sent a confirmation message). Text HELP to ");
            form.AddContent(110, GlobalVariables.ContactInfo.SMSFromService);
            form.AddContent(111, " for help.");
            form.CloseElement();
            // These three closes end the form-check div, the text-preferences section and the card
            // body, so the success alert and the footer render after the card body inside the
            // form.
            form.CloseElement();
            form.CloseElement();
            form.CloseElement();

            // The saved confirmation stays visible for as long as isUpdated remains true.
            if (isUpdated)
            {
                form.AddMarkupContent(112, "<div class=\"alert alert-success d-flex align-items-center alert-custom-success pt-4\" role=\"alert\"><div class=\"icon pt-0\"><i class=\"fas fa-check-circle\"></i></div> <div><strong>Preferences saved</strong> <p>Your contact preferences have been updated.</p></div></div>");
            }

            form.OpenElement(113, "div");
            form.AddAttribute(114, "class", "card-footer");
            // Impersonated sessions get the QuadeToSubmit component instead of the plain submit
            // button, with the button text passed as a parameter.
            if (PolicyHolder.IsImpersonated)
            {
                form.OpenComponent<QuadeToSubmit>(115);
                form.AddComponentParameter(116, "ButtonText", "Save your preferences");
                form.CloseComponent();
            }
            else
            {
                form.OpenElement(117, "button");
                form.AddAttribute(118, "type", "submit");
                form.AddAttribute(119, "class", "btn btn-primary");
                // Passing null drops the disabled attribute entirely. Example: an empty CellPhone
                // with showEmailPreferences false gives "disabled"; a cell phone present or the
                // email section shown gives null, and the button stays enabled.
                form.AddAttribute(120, "disabled", string.IsNullOrEmpty(ContactSummary?.CellPhone) && !showEmailPreferences ? "disabled" : null);
                form.AddContent(121, "Save your preferences");
                form.CloseElement();
            }
            form.CloseElement();
        }
    }
}
