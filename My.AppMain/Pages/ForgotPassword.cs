/*
 * Renders a five-step password-recovery page by hand with a RenderTreeBuilder: a page header, a
 * wizard strip of five steps, and then one section chosen by `currentStep`. Each section's submit
 * or click handler (ValidateIdentity, SendCode, VerifyCode, ResetPassword) comes from the base
 * class, and those handlers are what move `currentStep` forward. Steps 1 and 4 use EditForms with
 * data-annotation validation, while step 2 is a plain form of radio buttons and step 3 binds a
 * code input by hand. Two helpers emit repeated input fields and radio buttons inside their own
 * sequence regions.
 */
using System;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using My.AppMain.Components;
using My.Shared.Infrastructure;

namespace My.AppMain.Pages;

[Route("/ForgotPassword")]
[Route("/reset-password")]
public class ForgotPassword : ForgotPasswordBase
{
    /// <summary>
    /// Sequence numbers are fixed per call site so the renderer can diff trees between renders.
    /// Branches and loops reuse numbers on purpose, and the helpers number from zero inside a
    /// region.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The title fragment is rendered by PageGnome with its own builder, so its sequence 3 is
        // separate from the outer numbering.
        RenderFragment title = titleBuilder => titleBuilder.AddContent(3, "Forgot Password");

        builder.OpenComponent<PageGnome>(0);
        builder.AddComponentParameter(1, "PageTitle", "Forgot Password");
        builder.AddAttribute(2, "Title", title);
        // `Gnome` is assigned only after PageGnome is rendered, so it is still null during the
        // first BuildRenderTree call.
        builder.AddComponentReferenceCapture(4, component => Gnome = (PageGnome)component);
        builder.CloseComponent();
        builder.AddMarkupContent(5, "\n\n");

        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "page-container page-container--narrow");
        builder.AddMarkupContent(8, "<p class=\"fw-bold fs-2\">Validating Identity</p>\n    ");

        builder.OpenElement(9, "div");
        builder.AddAttribute(10, "class", "mb-2");
        builder.OpenComponent<Wizard>(11);
        builder.AddComponentParameter(12, "Id", "forgotWizard");
        // The wizard reports step changes as an int through StepChanged, which is defined outside
        // this class.
        builder.AddComponentParameter(13, "OnStepChanged", EventCallback.Factory.Create<int>(this, StepChanged));
        // BuildWizardSteps is static and reads no page state, so the wizard's child content is the
        // same on every render.
        builder.AddAttribute(14, "ChildContent", new RenderFragment(BuildWizardSteps));
        builder.AddComponentReferenceCapture(34, component => Wiz = (Wizard)component);
        builder.CloseComponent();
        builder.CloseElement();

        // Exactly one section renders per pass. If `currentStep` matches none of the five values,
        // only the heading inside the outer div appears.
        if (currentStep == RecoveryStep.Step1)
        {
            // The EditContext argument is ignored; the fields bind directly to `identityValidate`,
            // which is also the form's Model.
            RenderFragment<EditContext> identityFields = _ => form =>
            {
                form.OpenComponent<DataAnnotationsValidator>(40);
                form.CloseComponent();
                form.OpenElement(42, "div");
                form.AddAttribute(43, "class", "row g-1 g-sm-2 mb-3");
                AddInputField(form, 44, "col-12 col-md-6", "Username", "Username:",
                    identityValidate.UserName, value => identityValidate.UserName = value,
                    () => identityValidate.UserName, true);
                // The extra tuples are forwarded to InputText as parameters, and InputText passes
                // unmatched ones through to the rendered input element.
                AddInputField(form, 62, "col-12 col-md-6", "SSNLastFour", "Last four numbers of SSN:",
                    identityValidate.SSNLastFour, value => identityValidate.SSNLastFour = value,
                    () => identityValidate.SSNLastFour, true,
                    ("min", "0000"), ("max", "9999"), ("maxlength", "4"));
                AddInputField(form, 80, "col-12 col-md-6 pt-1", "Email", "Email address for your account:",
                    identityValidate.Email, value => identityValidate.Email = value,
                    () => identityValidate.Email, true);
                form.AddMarkupContent(92, "<div class=\"d-flex justify-content-start\"><button type=\"submit\" class=\"btn btn-secondary\">Continue</button></div>");
                form.CloseElement();
            };

            builder.AddMarkupContent(35, "<p>To reset your password, please provide the information below. This will allow us to validate your identity.</p>");
            builder.OpenComponent<EditForm>(36);
            // OnValidSubmit fires only after DataAnnotationsValidator accepts `identityValidate`,
            // so ValidateIdentity never sees a model that failed those checks.
            builder.AddComponentParameter(37, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, _ => ValidateIdentity()));
            builder.AddComponentParameter(38, "Model", identityValidate);
            builder.AddAttribute(39, "ChildContent", identityFields);
            builder.CloseComponent();
        }
        else if (currentStep == RecoveryStep.Step2)
        {
            // Step 2 uses a raw form element rather than an EditForm, so no validation runs before
            // SendCode.
            builder.OpenElement(93, "form");
            builder.AddAttribute(94, "onsubmit", EventCallback.Factory.Create<EventArgs>(this, _ => SendCode()));
            builder.OpenElement(95, "div");
            builder.AddAttribute(96, "class", "row g-1 g-sm-2 mb-3");
            builder.OpenElement(97, "div");
            builder.AddAttribute(98, "role", "radiogroup");
            builder.AddAttribute(99, "aria-label", "Two Factor Type Select Group");

            // Each TwoFaEnum value gets its own wrapper div. A value other than Email or SMS gets
            // an empty div with no radio.
            foreach (var option in Enum.GetValues<TwoFaEnum>())
            {
                builder.OpenElement(100, "div");
                builder.AddAttribute(101, "class", "col-12 form-check");
                if (option == TwoFaEnum.Email)
                {
                    // The Email option is never disabled.
                    AddTwoFactorRadio(builder, 102, option, false);
                    builder.OpenElement(111, "label");
                    builder.AddAttribute(112, "class", "form-check-label");
                    // The label's "for" value is built the same way as the radio id in
                    // AddTwoFactorRadio ("SendTo" + option), which lets a click on the label
                    // select the radio.
                    builder.AddAttribute(113, "for", "SendTo" + option);
                    builder.AddMarkupContent(114, "\n                                    Email my security code to ");
                    builder.AddContent(115, portal2FvDto.Email);
                    builder.CloseElement();
                }
                else if (option == TwoFaEnum.SMS)
                {
                    // For example, a null or "" CellPhone disables the SMS radio and shows the
                    // add-a-number hint instead of the number.
                    var noCellPhone = string.IsNullOrEmpty(portal2FvDto.CellPhone);
                    AddTwoFactorRadio(builder, 116, option, noCellPhone);
                    if (noCellPhone)
                    {
                        builder.OpenElement(125, "label");
                        builder.AddAttribute(126, "class", "form-check-label");
                        builder.AddAttribute(127, "for", "SendTo" + option);
                        builder.AddMarkupContent(128, "\n                                        No cell phone number found for your account. If you would like the option to receive text messages from\n                                        ");
                        builder.AddContent(129, GlobalVariables.CorporateIdentity.CompanyShortName);
                        builder.AddMarkupContent(130, "\n                                        , add a cell phone number using the 'My Account' link when you next log in.\n                                    ");
                        builder.CloseElement();
                    }
                    else
                    {
                        builder.OpenElement(131, "label");
                        builder.AddAttribute(132, "class", "form-check-label");
                        builder.AddAttribute(133, "for", "SendTo" + option);
                        builder.AddMarkupContent(134, "\n                                        Text me my security code to ");
                        builder.AddContent(135, portal2FvDto.CellPhone);
                        builder.CloseElement();
                    }
                }
                builder.CloseElement();
            }

            // This closes the radiogroup div, so the submit button sits inside the row div, which
            // is closed next, followed by the form.
            builder.CloseElement();
            builder.AddMarkupContent(137, "<div class=\"d-flex justify-content-start\"><button type=\"submit\" class=\"btn btn-secondary\">Send My Code</button></div>");
            builder.CloseElement();
            builder.CloseElement();
        }
        else if (currentStep == RecoveryStep.Step3)
        {
            builder.AddMarkupContent(138, "<p>\n            We've sent you an authentication code, which should arrive shortly. Please enter the code below, click the 'Confirm Code' button, and we'll take you to the password reset page.\n        </p>\n        ");
            builder.AddMarkupContent(139, "<p>\n            (Note: the authorization code will expire after 10 minutes. If your code has expired, use the 'Resend Code' button below to have a new code sent.)\n        </p>\n        ");
            builder.OpenElement(140, "div");
            builder.AddAttribute(141, "class", "row g-1 g-sm-2 mb-3");
            builder.AddMarkupContent(142, "<label for=\"Code\" class=\"form-label\">Enter your code:</label>\n            ");

            builder.OpenElement(143, "input");
            builder.AddAttribute(144, "type", "text");
            builder.AddAttribute(145, "class", "form-control");
            builder.AddAttribute(146, "placeholder", "000000");
            builder.AddAttribute(147, "aria-label", "Verification code");
            // The value is bound by hand: it is formatted for display, and the onchange binder
            // writes it back to `twoFactorVerificationCode`. The field updates when the input
            // changes and loses focus, not on every keystroke.
            builder.AddAttribute(148, "value", BindConverter.FormatValue(twoFactorVerificationCode));
            builder.AddAttribute(149, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => twoFactorVerificationCode = value, twoFactorVerificationCode));
            // This tells the renderer that the browser itself changes "value", so diffing against
            // the last rendered value does not overwrite what the user typed.
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();

            builder.OpenElement(151, "div");
            builder.AddAttribute(152, "class", "d-flex justify-content-start");
            builder.OpenElement(153, "button");
            builder.AddAttribute(154, "class", "btn btn-secondary me-1");
            // VerifyCode runs on a button click, not a form submit, so it reads whatever
            // `twoFactorVerificationCode` held after the last change event.
            builder.AddAttribute(155, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => VerifyCode()));
            builder.AddContent(156, "Confirm Code");
            builder.CloseElement();
            builder.OpenElement(158, "button");
            builder.AddAttribute(159, "class", "btn btn-outline-primary");
            // Resend calls the same SendCode as step 2's submit.
            builder.AddAttribute(160, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => SendCode()));
            builder.AddContent(161, "Resend Code");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }
        else if (currentStep == RecoveryStep.Step4)
        {
            // Both password fields pass showValidation false, so failed data-annotation rules
            // block submission without showing a per-field message.
            RenderFragment<EditContext> passwordFields = _ => form =>
            {
                form.OpenComponent<DataAnnotationsValidator>(168);
                form.CloseComponent();
                form.OpenElement(170, "div");
                form.AddAttribute(171, "class", "row g-1 g-sm-2 mb-3");
                AddInputField(form, 172, "col-6", "NewPassword", "New Password:",
                    passwordConfirmation.Password, value => passwordConfirmation.Password = value,
                    () => passwordConfirmation.Password, false,
                    ("type", "password"));
                // The empty col-6 fills the rest of the row, which pushes the confirm field onto
                // its own line.
                form.AddMarkupContent(182, "\n                <div class=\"col-6\"></div>\n                ");
                AddInputField(form, 183, "col-6", "ConfirmPassword", "Confirm New Password:",
                    passwordConfirmation.ConfirmPassword, value => passwordConfirmation.ConfirmPassword = value,
                    () => passwordConfirmation.ConfirmPassword, false,
                    ("type", "password"));
                form.AddMarkupContent(194, "<div class=\"d-flex justify-content-start\"><button type=\"submit\" class=\"btn btn-secondary\">Continue</button></div>");
                form.CloseElement();
            };

            builder.AddMarkupContent(162, "<p>\n            Thanks - your code was confirmed. Please fill-in a new password below.\n        </p>\n        ");
            builder.AddMarkupContent(163, "<p>\n            Passwords must be at least 8 characters long and must contain at least one upper case letter (A-Z), one lower case letter (a-z), and one number (0-9). Your password may not contain your first name, last name, username, or email address.\n\n        </p>\n        ");
            builder.OpenComponent<EditForm>(164);
            builder.AddComponentParameter(165, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, _ => ResetPassword()));
            builder.AddComponentParameter(166, "Model", passwordConfirmation);
            builder.AddAttribute(167, "ChildContent", passwordFields);
            builder.CloseComponent();
        }
        else if (currentStep == RecoveryStep.Step5)
        {
            builder.AddMarkupContent(195, "<p>\n            Your password has been successfully reset.\n        </p>\n        ");
            builder.AddMarkupContent(196, "<p>\n            Use the button below to go to the log-in page and sign in to your account with your new password.\n        </p>\n        ");
            // The login link is relative, so it resolves against the app's base path.
            builder.AddMarkupContent(197, "<a href=\"authentication/login\" class=\"btn btn-secondary\">Login</a>");
        }

        // This closes the page-container div opened before the wizard, and it is shared by all
        // five branches.
        builder.CloseElement();
    }

    /// <summary>
    /// Emits one WizardStep per recovery step, five in all, with DisplayText "Step n" and Ref
    /// "Stepn". For example, step 3 yields "Step 3" and "Step3". The loop reuses sequences 15 to 17
    /// on every pass.
    /// </summary>
    private static void BuildWizardSteps(RenderTreeBuilder builder)
    {
        for (var step = 1; step <= 5; step++)
        {
            builder.OpenComponent<WizardStep>(15);
            builder.AddComponentParameter(16, "DisplayText", $"Step {step}");
            builder.AddComponentParameter(17, "Ref", $"Step{step}");
            builder.CloseComponent();
        }
    }

    private void AddInputField(RenderTreeBuilder builder, int sequence, string columnClass, string id, string label,
        string value, Action<string> setValue, Expression<Func<string>> valueExpression, bool showValidation,
        params (string Name, object Value)[] attributes)
    {
        // The region scopes the internal sequence numbers 0 to 13, so the helper can be called at
        // 44, 62, 80 and elsewhere without its numbers clashing.
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", columnClass);
        // The label's "for" equals the InputText id passed as `id`, which pairs the label with its
        // input.
        builder.AddMarkupContent(2, $"<label for=\"{id}\" class=\"form-label\">{label}</label>\n                    ");
        builder.OpenComponent<InputText>(3);
        builder.AddComponentParameter(4, "class", "form-control");
        builder.AddComponentParameter(5, "id", id);
        foreach (var attribute in attributes)
        {
            // Every extra attribute shares sequence 6 because they all come from this single loop
            // call site.
            builder.AddComponentParameter(6, attribute.Name, attribute.Value);
        }
        builder.AddComponentParameter(7, "Value", value);
        // The callback is created with this page as the receiver, so a value change re-renders the
        // page along with the field.
        builder.AddComponentParameter(8, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
        builder.AddComponentParameter(9, "ValueExpression", valueExpression);
        builder.CloseComponent();
        if (showValidation)
        {
            // ValidationMessage reuses the same expression, so it shows only the messages for this
            // one field.
            builder.OpenComponent<ValidationMessage<string>>(10);
            builder.AddAttribute(11, "role", "alert");
            builder.AddAttribute(12, "class", "offset-sm-3 col-sm-8");
            builder.AddComponentParameter(13, "For", valueExpression);
            builder.CloseComponent();
        }
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Emits one radio input inside its own region; the caller adds the matching label afterward.
    /// </summary>
    private void AddTwoFactorRadio(RenderTreeBuilder builder, int sequence, TwoFaEnum option, bool disabled)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "input");
        builder.AddAttribute(1, "type", "radio");
        builder.AddAttribute(2, "class", "form-check-input");
        builder.AddAttribute(3, "id", "SendTo" + option);
        // The shared name "2FAType" groups all the radios so that only one can be selected at a
        // time.
        builder.AddAttribute(4, "name", "2FAType");
        builder.AddAttribute(5, "value", option);
        // TwoFATypeSet receives the radio's value through ChangeEventArgs when the radio is
        // chosen.
        builder.AddAttribute(6, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, TwoFATypeSet));
        // The radio is checked when its option equals `contactInfo`. When the boolean is false,
        // the renderer leaves the "checked" attribute off, as it does for "disabled" below.
        builder.AddAttribute(7, "checked", option == contactInfo);
        builder.AddAttribute(8, "disabled", disabled);
        builder.CloseElement();
        builder.CloseRegion();
    }
}
