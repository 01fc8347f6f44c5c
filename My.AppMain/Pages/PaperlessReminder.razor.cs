/*
 * Renders the page where a customer chooses whether to get payment-due reminder emails and how
 * many days ahead they arrive. The page has two states. While successfulSave is false it shows an
 * EditForm with a yes/no radio group and a day-count dropdown, and submitting it calls the base
 * class's UpdateChoice. Once successfulSave is true it shows only a confirmation message, whose
 * wording depends on UserChoice. The page title switches between the same two states.
 */
using System;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using My.AppMain.Components;

namespace My.AppMain.Pages;

[Authorize]
[Route("/paperless-reminder")]
public class PaperlessReminder : PaperlessReminderBase
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageGnome>(0);
        builder.AddComponentParameter(1, "PageTitle", "Manage Reminder Settings");
        // The title has three outcomes. For example, if successfulSave is true and UserChoice is
        // false, it shows "Opt-Out Confirmation"; if successfulSave is false, it shows "Manage
        // Reminder Settings" whatever UserChoice is.
        builder.AddAttribute(2, "Title", (RenderFragment)(title => title.AddContent(3,
            successfulSave ? (UserChoice ? "Opt-In Confirmation" : "Opt-Out Confirmation") : "Manage Reminder Settings")));
        builder.AddComponentReferenceCapture(4, value => Gnome = (PageGnome)value);
        builder.CloseComponent();

        // After a successful save the method returns early, so the form is not rendered at all.
        // The customer sees only the confirmation until the component's state changes again.
        if (successfulSave)
        {
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "role", "alert");
            builder.AddMarkupContent(7, "<p>Thank you for updating your account information.</p>");
            // UserChoice true means the customer opted in to reminders, so the message tells them
            // to expect a confirmation email and gives contact details if it does not arrive.
            if (UserChoice)
            {
                builder.OpenElement(8, "p");
                builder.AddContent(9, "An email confirmation will be sent to the email address on record. If you do not receive an email, please contact customer service by calling us at ");
                builder.AddContent(10, GlobalVariables.ContactInfo.CustomerServicePhone);
                builder.AddContent(11, " or email ");
                builder.OpenElement(12, "a");
                // The mailto link is built by concatenating the configured customer-service email,
                // and the same address is shown as the link text.
                builder.AddAttribute(13, "href", "mailto:" + GlobalVariables.ContactInfo.CustomerServiceEmail);
                builder.AddContent(14, GlobalVariables.ContactInfo.CustomerServiceEmail);
                builder.CloseElement();
                builder.AddContent(15, ".");
                builder.CloseElement();
            }
            else
            {
                // The opt-out branch lists the phone number, hours, mailing address and email,
                // each read from GlobalVariables.ContactInfo.
                builder.AddMarkupContent(16, "<p>This notification is to confirm that you have chosen not to receive payment due reminder emails.</p>\n            ");
                builder.AddMarkupContent(17, "<p>For questions regarding your life insurance policy or annuity contract, please contact our Customer Service Call Center.</p>\n            ");
                builder.OpenElement(18, "p");
                builder.AddMarkupContent(19, "\n                Telephone: ");
                builder.AddContent(20, GlobalVariables.ContactInfo.CustomerServicePhone);
                builder.AddMarkupContent(21, "<br>\n                ");
                builder.AddContent(22, GlobalVariables.ContactInfo.CustomerServiceHours);
                builder.CloseElement();
                builder.AddMarkupContent(23, "\n            ");
                builder.OpenElement(24, "p");
                builder.AddContent(25, GlobalVariables.ContactInfo.DeliveryRequirementAddressLine1);
                builder.AddMarkupContent(26, "<br>\n                ");
                builder.AddContent(27, GlobalVariables.ContactInfo.DeliveryRequirementAddressCity);
                builder.AddContent(28, ", ");
                builder.AddContent(29, GlobalVariables.ContactInfo.DeliveryRequirementAddressState);
                builder.AddContent(30, " ");
                builder.AddContent(31, GlobalVariables.ContactInfo.DeliveryRequirementAddressZip);
                builder.AddMarkupContent(32, "<br>\n                ");
                builder.OpenElement(33, "a");
                builder.AddAttribute(34, "href", "mailto:" + GlobalVariables.ContactInfo.CustomerServiceEmail);
                builder.AddContent(35, GlobalVariables.ContactInfo.CustomerServiceEmail);
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();
            return;
        }

        builder.OpenComponent<EditForm>(36);
        builder.AddComponentParameter(37, "Model", paperlessreminderchoice);
        // OnValidSubmit calls UpdateChoice only when the form's EditContext validation reports no
        // messages.
        builder.AddComponentParameter(38, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, UpdateChoice));
        builder.AddAttribute(39, "ChildContent", (RenderFragment<EditContext>)(context => form =>
        {
            form.OpenElement(40, "div");
            form.AddMarkupContent(41, "<p>All of your policies will be updated when a change is made to these settings.</p>\n            ");
            form.OpenElement(42, "p");
            form.AddContent(43, "Your Email Address: ");
            // emailAddress is inserted as encoded text; if it is null, nothing appears after the
            // label.
            form.AddContent(44, emailAddress);
            form.CloseElement();
            form.AddMarkupContent(45, "\n\n            ");

            form.OpenElement(46, "strong");
            form.AddAttribute(47, "class", "text-primary");
            // The radio group is bound to UserChoice. Its two InputRadio children supply the
            // values true and false, so picking one sets UserChoice through ValueChanged.
            form.OpenComponent<InputRadioGroup<bool>>(48);
            form.AddComponentParameter(49, "Value", UserChoice);
            form.AddComponentParameter(50, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => UserChoice = value));
            form.AddComponentParameter(51, "ValueExpression", (Expression<Func<bool>>)(() => UserChoice));
            form.AddComponentParameter(52, "ChildContent", (RenderFragment)(group =>
            {
                group.OpenComponent<InputRadio<bool>>(53);
                group.AddComponentParameter(54, "Value", true);
                group.CloseComponent();
                group.AddMarkupContent(55, " Please send me a reminder that my bill is due within\n                    ");

                // The dropdown sits inside the radio group's content but has its own binding to
                // selectedDays. It keeps its value even when the "do not send" option is chosen.
                group.OpenComponent<InputSelect<string>>(56);
                group.AddComponentParameter(57, "Value", selectedDays);
                group.AddComponentParameter(58, "ValueChanged", EventCallback.Factory.Create<string>(this, value => selectedDays = value));
                group.AddComponentParameter(59, "ValueExpression", (Expression<Func<string>>)(() => selectedDays));
                group.AddComponentParameter(60, "ChildContent", (RenderFragment)(options =>
                {
                    // Each option reuses sequence numbers 61 to 63 on every loop pass, which is
                    // the normal pattern for loops in a render tree. Options have no @key, so they
                    // are matched by position, and an empty daysOptions gives a select with no
                    // options.
                    foreach (string d in daysOptions)
                    {
                        options.OpenElement(61, "option");
                        // The option's value and visible text are the same string, so selectedDays
                        // receives exactly the text shown.
                        options.AddAttribute(62, "value", d);
                        options.AddContent(63, d);
                        options.CloseElement();
                    }
                }));
                group.CloseComponent();
                group.AddMarkupContent(64, " days of policy due date.<br>\n                    ");

                group.OpenComponent<InputRadio<bool>>(65);
                group.AddComponentParameter(66, "class", "mt-3");
                group.AddComponentParameter(67, "Value", false);
                group.CloseComponent();
                group.AddMarkupContent(68, " Please do not send me email reminders.\n                ");
            }));
            form.CloseComponent();
            form.CloseElement();
            form.AddMarkupContent(69, "\n            <br>\n            ");

            form.OpenElement(70, "div");
            form.AddAttribute(71, "class", "mt-3");
            // When support staff are acting for the customer, QuadeToSubmit renders the submit
            // button in place of the plain one.
            if (PolicyHolder.IsImpersonated)
            {
                form.OpenComponent<QuadeToSubmit>(72);
                // QuadeToSubmit gets the same "Submit" label as the plain button, so the visible
                // text is the same in both modes.
                form.AddComponentParameter(73, "ButtonText", "Submit");
                form.CloseComponent();
            }
            else
            {
                form.AddMarkupContent(74, "<button type=\"submit\" class=\"btn btn-primary\">Submit</button>");
            }
            form.CloseElement();
            form.CloseElement();
        }));
        builder.CloseComponent();
    }
}
