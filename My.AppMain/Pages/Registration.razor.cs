/*
 * Renders a three-step registration page as a hand-built Blazor render tree: identity check,
 * choice of username and password, then a confirmation message. BuildRenderTree always emits the
 * PageGnome header and the Wizard step strip, then renders only the step that matches currentStep.
 * Each form step is an EditForm bound to a model field (individualInfo, companyInfo or
 * credentialEntry), and its OnValidSubmit calls VerifyPolicyOwner or RegisterUser. The helpers
 * AddTextField, AddInputText and AddTermsAgreement wrap each field in its own region, so callers
 * spend one sequence number per field. GlobalVariables.CurrentProject switches the step labels and
 * the owner-type help header.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using My.AppMain.Components;
using My.Shared;
using My.Shared.Extensions;
using My.Shared.Infrastructure;
using My.Shared.Models;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace My.AppMain.Pages
{
    /// <summary>
    /// Both paths open this same page.
    /// </summary>
    [Route("/register")]
    [Route("/Registration")]
    public class Registration : RegistrationBase
    {
        /// <summary>
        /// Shared by all three forms and added inside each EditForm's ChildContent, so this submit
        /// button submits the enclosing form, which runs validation before OnValidSubmit fires.
        /// </summary>
        private const string ContinueButtonMarkup =
            "<div class=\"d-flex justify-content-end bg-primaryLight px-5 py-4\"><button type=\"submit\" class=\"btn btn-lg btn-secondary\">Continue</button></div>";

        /// <summary>
        /// Bootstrap popover attributes carry the help text; BuildIdentityStep renders this header
        /// only when the project is not AppMain.
        /// </summary>
        private const string OwnerTypeHelpHeader =
            "<header>To allow us to validate your identity, please provide the information below. " +
            "<button class=\"btn btn-outline-light btn-sm btn-icon\" role=\"button\" data-bs-container=\"body\" data-bs-toggle=\"popover\" data-bs-trigger=\"hover focus\" data-bs-placement=\"bottom\" data-bs-content=\"Select Individual Owner if an Individual Person is listed as the Owner on your Account. Select Joint Owner if there are two Persons listed on your Account. Select Company if a Business Organization is the Owner listed on your Account. Select Trust if a Trust name is the Owner listed on your Account.\"><img src=\"images/help-icon.png\" alt=\"help\"></button></header>";

        /// <summary>
        /// Descriptive text only; in this file the only username limit applied to the input is
        /// maxlength 12. It is concatenated into an HTML attribute by AddTextField, so it must not
        /// contain a double quote.
        /// </summary>
        private const string UsernameHelp =
            "Username must be between 8 and 12 characters long and any combination of letters, numbers, and these special characters: dash (-) and underscore (_).  A dot (.) may be used in the body of the username but not as an end character.  Blank spaces and email addresses cannot be used.";

        /// <summary>
        /// Also placed unescaped inside a data-bs-content attribute, so the same no-double-quote
        /// rule applies.
        /// </summary>
        private const string PasswordHelp =
            "Password must be at least 8 characters long and include at least one upper case alphabetic (A-Z), one lower case alphabetic (a-z), and one digit (0-9).  It is case-sensitive and cannot contain your first name, last name, username, or email address.";

        /// <summary>
        /// Sequence numbers 0–17 are fixed constants. Each step is wrapped in its own region (15,
        /// 16, 17), so the step builders can number from 0 independently. When currentStep changes,
        /// the diff removes one region and inserts another instead of patching mismatched elements.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageGnome>(0);
            builder.AddComponentParameter(1, "PageTitle", "Register Now");
            // An empty or null pageTitle falls back to "Registration".
            builder.AddComponentParameter(2, "Title", (RenderFragment)(title =>
                title.AddContent(0, string.IsNullOrEmpty(pageTitle) ? "Registration" : pageTitle)));
            // Gnome is assigned only after this render completes, so it is null during the first
            // BuildRenderTree pass.
            builder.AddComponentReferenceCapture(3, value => Gnome = (PageGnome)value);
            builder.CloseComponent();

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "page-container page-container--narrow mb-5");

            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "mb-2");
            builder.OpenComponent<Wizard>(8);
            builder.AddComponentParameter(9, "Id", "DemoWizard");
            // The Wizard reports the new step as an int; StepChanged runs with this component as
            // the receiver, so a re-render follows.
            builder.AddComponentParameter(10, "OnStepChanged", EventCallback.Factory.Create<int>(this, StepChanged));
            builder.AddComponentParameter(11, "ChildContent", (RenderFragment)BuildWizardSteps);
            // Like Gnome, Wiz is set only once the Wizard has rendered.
            builder.AddComponentReferenceCapture(12, value => Wiz = (Wizard)value);
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "border rounded");

            // Three independent checks; if currentStep matches none of them, the bordered div
            // renders empty.
            if (currentStep == ProcessStep.Step1)
            {
                builder.OpenRegion(15);
                BuildIdentityStep(builder);
                builder.CloseRegion();
            }

            if (currentStep == ProcessStep.Step2)
            {
                builder.OpenRegion(16);
                BuildCredentialsStep(builder);
                builder.CloseRegion();
            }

            if (currentStep == ProcessStep.Step3)
            {
                builder.OpenRegion(17);
                BuildConfirmationStep(builder);
                builder.CloseRegion();
            }

            builder.CloseElement();
            builder.CloseElement();
        }

        private void BuildWizardSteps(RenderTreeBuilder builder)
        {
            // The two label sets use different sequences (0–2 versus 3–5). If CurrentProject
            // differed between renders, the diff would replace the steps rather than reuse them.
            // Only AppMain steps get subtext.
            if (GlobalVariables.CurrentProject == WasmProject.AppMain)
            {
                AddWizardStep(builder, 0, "Step 1", "Your information", "Step1");
                AddWizardStep(builder, 1, "Step 2", "Choose account information", "Step2");
                AddWizardStep(builder, 2, "Step 3", "Activate Account", "Step3");
            }
            else
            {
                AddWizardStep(builder, 3, "Step - 1", null, "Step1");
                AddWizardStep(builder, 4, "Step - 2", null, "Step2");
                AddWizardStep(builder, 5, "Step - 3", null, "Step3");
            }
        }

        /// <summary>
        /// The region isolates the inner sequences 0–3, so this can be called repeatedly. When
        /// displaySubText is null, DisplaySubText is not supplied at all, so WizardStep keeps
        /// whatever value that parameter already has instead of receiving null.
        /// </summary>
        private static void AddWizardStep(RenderTreeBuilder builder, int sequence, string displayText, string displaySubText, string stepRef)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<WizardStep>(0);
            builder.AddComponentParameter(1, "DisplayText", displayText);
            if (displaySubText != null)
            {
                builder.AddComponentParameter(2, "DisplaySubText", displaySubText);
            }
            builder.AddComponentParameter(3, "Ref", stepRef);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        private void BuildIdentityStep(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "section");

            // Non-AppMain projects get the owner-type explanation with its popover.
            if (GlobalVariables.CurrentProject != WasmProject.AppMain)
            {
                builder.AddMarkupContent(1, OwnerTypeHelpHeader);
            }

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "role", "radiogroup");
            builder.AddAttribute(4, "class", "ps-4 pt-4");
            builder.AddAttribute(5, "aria-label", "Select the option which best describes you");
            builder.AddMarkupContent(6, "<div><label class=\"form-label\">Which best describes you?</label></div>");

            // One radio button is rendered per ClientTypeEnum value except Unspecified, in
            // declaration order. Adding an enum member adds a radio button automatically. The loop
            // reuses sequences 7–21 on every pass, which is the usual pattern for Blazor loops.
            foreach (ClientTypeEnum option in Enum.GetValues(typeof(ClientTypeEnum)))
            {
                if (option == ClientTypeEnum.Unspecified) continue;
                // Gives ids such as "rdoIndividual", which the label's for attribute below points
                // at.
                var optionId = "rdo" + option;

                builder.OpenElement(7, "div");
                builder.AddAttribute(8, "class", "form-check form-check-inline");

                builder.OpenElement(9, "input");
                builder.AddAttribute(10, "class", "form-check-input");
                builder.AddAttribute(11, "id", optionId);
                builder.AddAttribute(12, "name", "ClientType");
                // The enum is boxed, and Blazor renders it with ToString, so the value attribute
                // holds the member name that the browser reports back in ChangeEventArgs.
                builder.AddAttribute(13, "value", (object)option);
                builder.AddAttribute(14, "type", "radio");
                // Fires on each selection; ClientTypeSet receives the raw event args. Changing
                // clientType re-renders and swaps the form shown below.
                builder.AddAttribute(15, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, args => ClientTypeSet(args)));
                // Blazor writes a boolean attribute only when it is true, so only the radio
                // matching clientType is checked; with Unspecified, none are.
                builder.AddAttribute(16, "checked", option == clientType);
                builder.AddAttribute(17, "tabindex", "0");
                builder.CloseElement();

                builder.OpenElement(18, "label");
                builder.AddAttribute(19, "class", "form-check-label");
                builder.AddAttribute(20, "for", optionId);
                builder.AddContent(21, Extensions.GetDisplayName(option));
                builder.CloseElement();

                builder.CloseElement();
            }

            builder.CloseElement();

            // Individual binds to individualInfo, while Company, Trust and Joint share
            // companyInfo. Any other value, such as Unspecified, renders no form, so only the
            // radio group shows until a choice is made.
            if (clientType == ClientTypeEnum.Individual)
            {
                builder.OpenComponent<BSPopper>(22);
                builder.CloseComponent();

                builder.OpenComponent<EditForm>(23);
                // EditForm calls this only after DataAnnotationsValidator finds no errors; both
                // owner forms verify through the same VerifyPolicyOwner.
                builder.AddComponentParameter(24, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, _ => VerifyPolicyOwner()));
                builder.AddComponentParameter(25, "Model", individualInfo);
                // The EditContext argument is ignored; the fields bind straight to individualInfo
                // through the helper lambdas.
                builder.AddComponentParameter(26, "ChildContent", (RenderFragment<EditContext>)(context => BuildIndividualOwnerForm));
                builder.CloseComponent();
            }
            else if (clientType == ClientTypeEnum.Company || clientType == ClientTypeEnum.Trust || clientType == ClientTypeEnum.Joint)
            {
                builder.OpenComponent<EditForm>(27);
                builder.AddComponentParameter(28, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, _ => VerifyPolicyOwner()));
                builder.AddComponentParameter(29, "Model", companyInfo);
                builder.AddComponentParameter(30, "ChildContent", (RenderFragment<EditContext>)(context => BuildCompanyOwnerForm));
                builder.CloseComponent();
            }

            builder.CloseElement();
        }

        private void BuildIndividualOwnerForm(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DataAnnotationsValidator>(0);
            builder.CloseComponent();

            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "row mb-3 p-4");

            // Each field takes one outer sequence because the helper wraps it in a region. The
            // setter and the expression must name the same property so the ValidationMessage
            // tracks the field being edited.
            AddTextField(builder, 3, "FirstName", "First Name:", individualInfo.FirstName,
                value => individualInfo.FirstName = value, () => individualInfo.FirstName);
            AddTextField(builder, 4, "LastName", "Last Name:", individualInfo.LastName,
                value => individualInfo.LastName = value, () => individualInfo.LastName);
            // maxlength 4 caps the entry in the browser; the value stays a string.
            AddTextField(builder, 5, "SSNLastFour", "Last four numbers of SSN:", individualInfo.SSNLastFour,
                value => individualInfo.SSNLastFour = value, () => individualInfo.SSNLastFour,
                attributes: new Dictionary<string, object>
                {
                    ["min"] = "0000",
                    ["max"] = "9999",
                    ["maxlength"] = "4"
                });
            // An empty half-width column pushes the postal code onto the next row.
            builder.AddMarkupContent(6, "<div class=\"col-sm-6 d-sm-block\">&nbsp;</div>");
            AddTextField(builder, 7, "PostalCode", "Zip/Postal Code:", individualInfo.PostalCode,
                value => individualInfo.PostalCode = value, () => individualInfo.PostalCode);
            AddTextField(builder, 8, "PolicyID", "Life Insurance Policy/Annuity Contract Number:", individualInfo.PolicyID,
                value => individualInfo.PolicyID = value, () => individualInfo.PolicyID);
            AddTermsAgreement(builder, 9, individualInfo.AcceptTerms,
                value => individualInfo.AcceptTerms = value, () => individualInfo.AcceptTerms);

            builder.CloseElement();
            builder.AddMarkupContent(10, ContinueButtonMarkup);
        }

        private void BuildCompanyOwnerForm(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DataAnnotationsValidator>(0);
            builder.CloseComponent();

            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "row g-1 g-sm-2 mb-3 p-4");

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "col-sm-6 mb-3");
            // This form is rendered only for Company, Trust or Joint, so the null arm is not
            // reached from BuildIdentityStep. If it were, the popper and label would be skipped
            // but the input would still render.
            string nameLabel = clientType switch
            {
                ClientTypeEnum.Company => "Company Name:",
                ClientTypeEnum.Trust => "Trust Name:",
                ClientTypeEnum.Joint => "Joint Owner's Name:",
                _ => null
            };
            if (nameLabel != null)
            {
                builder.OpenComponent<BSPopper>(5);
                builder.CloseComponent();
                builder.AddMarkupContent(6, "<label for=\"CompanyName\" class=\"form-label\">" + nameLabel + "</label>");
            }
            // Uses AddInputText rather than AddTextField because the label above is written
            // separately with the switched text.
            AddInputText(builder, 7, "CompanyName", companyInfo.CompanyName,
                value => companyInfo.CompanyName = value, () => companyInfo.CompanyName);
            builder.CloseElement();

            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "col-sm-6 mb-3");
            // Joint owners enter an SSN and Company or Trust a TIN, but both go into the same
            // TaxpayerID property.
            string taxpayerLabel = clientType == ClientTypeEnum.Joint ? "SSN:" : "TIN:";
            builder.AddMarkupContent(10, "<label for=\"TaxpayerID\" class=\"form-label\">" + taxpayerLabel + "</label>");
            AddInputText(builder, 11, "TaxpayerID", companyInfo.TaxpayerID,
                value => companyInfo.TaxpayerID = value, () => companyInfo.TaxpayerID);
            builder.CloseElement();

            AddTextField(builder, 12, "PostalCode", "Zip/Postal Code:", companyInfo.PostalCode,
                value => companyInfo.PostalCode = value, () => companyInfo.PostalCode);
            AddTextField(builder, 13, "PolicyID", "Life Insurance Policy/Annuity Contract Number:", companyInfo.PolicyID,
                value => companyInfo.PolicyID = value, () => companyInfo.PolicyID);
            AddTermsAgreement(builder, 14, companyInfo.AcceptTerms,
                value => companyInfo.AcceptTerms = value, () => companyInfo.AcceptTerms);

            builder.CloseElement();
            builder.AddMarkupContent(15, ContinueButtonMarkup);
        }

        /// <summary>
        /// Reached after identity verification; a valid submit of credentialEntry calls
        /// RegisterUser.
        /// </summary>
        private void BuildCredentialsStep(RenderTreeBuilder builder)
        {
            builder.OpenComponent<BSPopper>(0);
            builder.CloseComponent();

            builder.OpenElement(1, "section");
            builder.AddMarkupContent(2, "<header class=\"p-4\">We have validated your identity. Please select a username and a password.</header>");

            builder.OpenComponent<EditForm>(3);
            builder.AddComponentParameter(4, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, _ => RegisterUser()));
            builder.AddComponentParameter(5, "Model", credentialEntry);
            builder.AddComponentParameter(6, "ChildContent", (RenderFragment<EditContext>)(context => BuildCredentialsForm));
            builder.CloseComponent();

            builder.CloseElement();
        }

        private void BuildCredentialsForm(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DataAnnotationsValidator>(0);
            builder.CloseComponent();

            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "row g-1 g-sm-2 p-4");

            // maxlength 12 matches the upper bound stated in UsernameHelp; the minimum of 8 is not
            // applied here.
            AddTextField(builder, 3, "Username", "Username:", credentialEntry.Username,
                value => credentialEntry.Username = value, () => credentialEntry.Username,
                helpText: UsernameHelp,
                attributes: new Dictionary<string, object> { ["maxlength"] = "12" });
            // Empty half-width column so that Password starts a new row.
            builder.AddMarkupContent(4, "<div class=\"col-sm-6 mb-3\"></div>");
            // type=password is passed as an extra attribute, so the rendered input masks its text.
            AddTextField(builder, 5, "Password", "Password:", credentialEntry.Password,
                value => credentialEntry.Password = value, () => credentialEntry.Password,
                helpText: PasswordHelp,
                attributes: new Dictionary<string, object> { ["type"] = "password" });
            AddTextField(builder, 6, "ConfirmPassword", "Confirm Password:", credentialEntry.ConfirmPassword,
                value => credentialEntry.ConfirmPassword = value, () => credentialEntry.ConfirmPassword,
                attributes: new Dictionary<string, object> { ["type"] = "password" });
            AddTextField(builder, 7, "Email", "Email:", credentialEntry.Email,
                value => credentialEntry.Email = value, () => credentialEntry.Email);
            // The label text contains a double space, which HTML collapses on display.
            AddTextField(builder, 8, "ConfirmEmail", "Confirm  Email:", credentialEntry.ConfirmEmail,
                value => credentialEntry.ConfirmEmail = value, () => credentialEntry.ConfirmEmail);

            builder.CloseElement();
            builder.AddMarkupContent(9, ContinueButtonMarkup);
        }

        private void BuildConfirmationStep(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "section");
            builder.AddAttribute(1, "class", "p-4");
            builder.AddMarkupContent(2, "<h4 class=\"text-primary mb-5 py-3 border-bottom\">You have registered successfully</h4>");

            builder.OpenElement(3, "p");
            builder.AddContent(4, "Thank you for registering with ");
            // The company name comes from GlobalVariables.CorporateIdentity at render time.
            builder.AddContent(5, GlobalVariables.CorporateIdentity.CompanyShortName);
            builder.AddContent(6, ". You will be receiving an email confirmation containing a link to activate your account soon. ");
            builder.AddMarkupContent(7, "<span class=\"fw-bold\">You must click the link in the email to complete your registration and activate your account.</span>");
            builder.CloseElement();

            builder.OpenElement(8, "p");
            builder.AddContent(9, "If you do not receive the activation email to your inbox, please check your junk folder. To prevent filtering of future emails, be sure to add the ");
            builder.OpenElement(10, "span");
            builder.AddAttribute(11, "class", "fw-bold");
            builder.AddContent(12, GlobalVariables.ContactInfo.RegistrationEmail);
            builder.CloseElement();
            builder.AddContent(13, " address to your span filter list.");
            builder.CloseElement();

            // Ordinal, case-sensitive comparison: the login link appears for any value other than
            // exactly "Web", including null.
            if (deviceFormFactor != "Web")
            {
                builder.AddMarkupContent(14, "<br>");
                builder.AddMarkupContent(15, "<a href=\"/\">Return to login page</a>");
            }

            builder.CloseElement();
        }

        /// <summary>
        /// The label and help markup are built by string concatenation as raw markup, so id, label
        /// and helpText go in unescaped; callers here pass only constants. The region lets the
        /// inner sequences 0–4 repeat across calls.
        /// </summary>
        private void AddTextField(RenderTreeBuilder builder, int sequence, string id, string label, string value,
            Action<string> setValue, Expression<Func<string>> valueExpression,
            string helpText = null, IEnumerable<KeyValuePair<string, object>> attributes = null)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "col-sm-6 mb-3");
            // for matches the id given to the input in AddInputText, so clicking the label focuses
            // the field.
            builder.AddMarkupContent(2, "<label for=\"" + id + "\" class=\"form-label\">" + label + "</label>");
            if (helpText != null)
            {
                builder.AddMarkupContent(3,
                    "<i class=\"bi bi-question-circle alert-primary fs-6\" data-bs-container=\"body\" data-bs-toggle=\"popover\" data-bs-trigger=\"hover\" data-bs-placement=\"auto\" data-bs-content=\"" +
                    helpText + "\"><img src=\"images/help-icon.png\" alt=\"help\"></i>");
            }
            AddInputText(builder, 4, id, value, setValue, valueExpression, attributes);
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Pairs an InputText with a ValidationMessage that share one valueExpression, so messages
        /// for that model property appear directly under the input.
        /// </summary>
        private void AddInputText(RenderTreeBuilder builder, int sequence, string id, string value,
            Action<string> setValue, Expression<Func<string>> valueExpression,
            IEnumerable<KeyValuePair<string, object>> attributes = null)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<InputText>(0);
            // InputText has no class or id parameters; it captures unmatched values like these and
            // the extra attributes, and renders them onto the input element.
            builder.AddComponentParameter(1, "class", "form-control");
            builder.AddComponentParameter(2, "id", id);
            builder.AddMultipleAttributes(3, attributes);
            builder.AddComponentParameter(4, "Value", value);
            // When the user edits, InputText invokes this callback to write the model property;
            // because the receiver is this, the page re-renders afterwards.
            builder.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
            // InputText requires this expression to identify the field within the EditContext for
            // validation.
            builder.AddComponentParameter(6, "ValueExpression", valueExpression);
            builder.CloseComponent();

            builder.OpenComponent<ValidationMessage<string>>(7);
            builder.AddAttribute(8, "role", "alert");
            builder.AddAttribute(9, "class", "text-danger");
            // Uses the same expression as the input, so only that field's errors are listed.
            builder.AddComponentParameter(10, "For", valueExpression);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Renders the RegistrationTerms component and then the checkbox bound to AcceptTerms. The
        /// id "AcceptTerms" is fixed, and each form calls this once, so the id is never duplicated
        /// within one page.
        /// </summary>
        private void AddTermsAgreement(RenderTreeBuilder builder, int sequence, bool value,
            Action<bool> setValue, Expression<Func<bool>> valueExpression)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<RegistrationTerms>(0);
            builder.CloseComponent();

            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "d-flex justify-content-start pt-3");
            builder.OpenElement(3, "label");
            builder.AddAttribute(4, "for", "AcceptTerms");
            builder.AddAttribute(5, "class", "form-label");

            builder.OpenComponent<InputCheckbox>(6);
            builder.AddComponentParameter(7, "id", "AcceptTerms");
            // Passed through as an extra attribute onto the checkbox input.
            builder.AddComponentParameter(8, "aria-label", "I accept the terms and conditions above.");
            builder.AddComponentParameter(9, "Value", value);
            builder.AddComponentParameter(10, "ValueChanged", EventCallback.Factory.Create<bool>(this, setValue));
            builder.AddComponentParameter(11, "ValueExpression", valueExpression);
            builder.CloseComponent();

            builder.AddMarkupContent(12, "&nbsp;I agree");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }
    }
}
