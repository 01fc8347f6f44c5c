/*
 * Renders the policyholder password-change page as a hand-written Blazor render tree, using state
 * and handlers kept in ChangePasswordBase. BuildRenderTree lays out the page header, the account
 * side navigation and a card whose EditForm is bound to the ChangePassword model. BuildFormContent
 * fills that form, and AddPasswordField emits each of its three password inputs together with a
 * matching validation message. The isTemporaryReset flag changes headings and labels, CurrentStep
 * adds a success banner, and PolicyHolder.IsImpersonated picks the submit control. A valid submit
 * calls SubmitPasswordChange, and the markup is rebuilt on each render from the current model
 * values.
 */
using System;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using My.AppMain.Components;
using System.Net.Http.Json;
using My.Shared.Policyholder;

namespace My.AppMain.Pages;
/// <summary>
/// All three routes open this same component under the "Policyholder" authorization policy, and
/// nothing in this render code tells which route was used.
/// </summary>
[Authorize(Policy = "Policyholder")]
[Route("/changepassword")]
[Route("/change-password")]
[Route("/TemporaryPasswordReset")]
public class ChangePassword : ChangePasswordBase
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageGnome>(0);
        builder.AddComponentParameter(1, "PageTitle", "Change Password");
        builder.AddAttribute(2, "Title", (RenderFragment)(title => title.AddContent(3, "My account")));
        builder.AddAttribute(4, "Description", (RenderFragment)(description => { }));
        // The PageGnome instance is assigned to Gnome only once that component has been rendered,
        // so code using Gnome has to run after the first render.
        builder.AddComponentReferenceCapture(5, component => Gnome = (PageGnome)component);
        builder.CloseComponent();
        builder.AddMarkupContent(6, "\n");
        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "page-container");
        builder.OpenElement(9, "div");
        builder.AddAttribute(10, "class", "d-flex");
        builder.OpenElement(11, "div");
        builder.AddAttribute(12, "class", "d-none d-md-block");
        builder.OpenComponent<AccountSideNav>(13);
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(14, "\n        ");
        builder.OpenElement(15, "div");
        builder.AddAttribute(16, "class", "flex-grow-1");
        builder.OpenElement(17, "div");
        builder.AddAttribute(18, "class", "card");
        builder.OpenElement(19, "div");
        builder.AddAttribute(20, "class", "custom-card-header");
        builder.OpenElement(21, "h3");
        // The heading, the instruction line and the first field label all switch on
        // isTemporaryReset, so a temporary-password visit and a normal change share one form with
        // different wording.
        builder.AddContent(22, isTemporaryReset ? "Update your password" : "Change password");
        builder.CloseElement();
        builder.AddMarkupContent(23, "\n            ");
        builder.OpenElement(24, "p");
        builder.AddContent(25, isTemporaryReset ? "Enter your temporary password" : "Please enter your current password");
        builder.AddContent(26, ", then select a new password.");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(27, "\n        ");
        builder.OpenComponent<EditForm>(28);
        // EditForm raises OnValidSubmit only after the DataAnnotationsValidator added in
        // BuildFormContent reports no errors. The EditContext argument is discarded and
        // SubmitPasswordChange is called.
        builder.AddComponentParameter(29, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, _ => SubmitPasswordChange()));
        builder.AddComponentParameter(30, "Model", this.ChangePassword);
        // The EditContext parameter is ignored. The child content is just the BuildFormContent
        // method, which reads the model through this.ChangePassword instead.
        builder.AddAttribute(31, "ChildContent", (RenderFragment<EditContext>)(context => BuildFormContent));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Sequence numbers here start at 32, after the last one used in BuildRenderTree, and they jump
    /// over the blocks that AddPasswordField consumes. Each number must stay unique and fixed per
    /// position so the renderer can diff frames correctly.
    /// </summary>
    private void BuildFormContent(RenderTreeBuilder form)
    {
        form.OpenComponent<DataAnnotationsValidator>(32);
        form.CloseComponent();
        form.AddMarkupContent(33, "\n            ");
        form.OpenElement(34, "div");
        form.AddAttribute(35, "class", "card-body");
        form.OpenElement(36, "div");
        form.AddAttribute(37, "class", "p-3");
        form.OpenElement(38, "div");
        form.AddAttribute(39, "class", "form-group row");
        form.OpenElement(40, "div");
        form.AddAttribute(41, "class", "mb-3 col-xs-12 col-sm-12 col-md-9 col-lg-6");
        form.OpenElement(42, "label");
        form.AddAttribute(43, "for", "CurrentPassword");
        form.AddAttribute(44, "class", "form-label");
        form.AddContent(45, isTemporaryReset ? "Temporary password" : "Current password");
        form.AddContent(46, ":");
        form.CloseElement();
        form.AddMarkupContent(47, "\n                            ");
        // Each AddPasswordField call uses ten sequence numbers from its base. This one takes 48
        // through 57, which is why the next literal is 58; the later calls take 65–74 and 79–88.
        AddPasswordField(form, 48, "CurrentPassword", this.ChangePassword.OldPassword,
            value => this.ChangePassword.OldPassword = value, () => this.ChangePassword.OldPassword);
        form.CloseElement();
        form.CloseElement();
        form.AddMarkupContent(58, "\n                    ");
        // This is display text only. The length, character, personal-data and history rules
        // described here are not checked anywhere in this component, whose validation comes from
        // DataAnnotationsValidator over the model.
        form.AddMarkupContent(59, "<p>\n                        Your new password must be be at least 8 characters long and include at least one upper case alphabetic (A-Z), one lower case alphabetic (a-z), and one digit (0-9). It is case-sensitive and cannot contain your first name, last name, username, or email address. Your new password must also be different than the last five (5) passwords you've used.\n                    </p>\n                    ");
        form.OpenElement(60, "div");
        form.AddAttribute(61, "class", "row");
        form.OpenElement(62, "div");
        form.AddAttribute(63, "class", "mb-3 col-12 col-md-6");
        form.AddMarkupContent(64, "<label for=\"NewPassword\" class=\"form-label\">New password:</label>\n                            ");
        AddPasswordField(form, 65, "NewPassword", this.ChangePassword.NewPassword,
            value => this.ChangePassword.NewPassword = value, () => this.ChangePassword.NewPassword);
        form.CloseElement();
        form.AddMarkupContent(75, "\n\n                        ");
        form.OpenElement(76, "div");
        form.AddAttribute(77, "class", "mb-3 col-12 col-md-6");
        form.AddMarkupContent(78, "<label for=\"ConfirmCurrentPassword\" class=\"form-label\">Confirm password:</label>\n                            ");
        AddPasswordField(form, 79, "ConfirmCurrentPassword", this.ChangePassword.ConfirmPassword,
            value => this.ChangePassword.ConfirmPassword = value, () => this.ChangePassword.ConfirmPassword);
        form.CloseElement();
        form.CloseElement();
        form.CloseElement();
        form.CloseElement();
        // The success banner is added below the fields, which stay rendered. For a temporary
        // reset, a link to the policies page is added after it.
        if (CurrentStep == ChangePasswordStep.Success)
        {
            form.AddMarkupContent(89, "<div class=\"alert alert-success d-flex align-items-center alert-custom-success pt-4\" role=\"alert\"><div class=\"icon pt-0\"><i class=\"fas fa-check-circle\"></i></div>\n                    <div><strong>Password updated</strong>\n                        <p>Your password has been successfully updated.</p></div></div>");
            if (isTemporaryReset)
            {
                form.AddMarkupContent(90, "<div class=\"mt-4\"><a class=\"btn btn-primary\" href=\"/my-policies\">View your Account</a></div>");
            }
        }
        form.OpenElement(91, "div");
        form.AddAttribute(92, "class", "card-footer");
        // An impersonated session submits through QuadeToSubmit instead of the plain submit button.
        // Both are labelled Continue.
        if (PolicyHolder.IsImpersonated)
        {
            form.OpenComponent<QuadeToSubmit>(93);
            form.AddComponentParameter(94, "ButtonText", "Continue");
            form.CloseComponent();
        }
        else
        {
            form.AddMarkupContent(95, "<button type=\"submit\" class=\"btn btn-primary\">Continue</button>");
        }
        form.CloseElement();
    }

    /// <summary>
    /// Emits a password-type InputText bound to one model property, followed by its
    /// ValidationMessage. The value argument is the property as read at render time, setValue
    /// writes edits back, and valueExpression identifies the field to the EditContext. Passing the
    /// same expression to For makes the message show errors for exactly that field. It uses
    /// sequence through sequence+9, so a base of 65 yields 65–74, and callers must leave that range
    /// free.
    /// </summary>
    private void AddPasswordField(RenderTreeBuilder form, int sequence, string id, string value,
        Action<string> setValue, Expression<Func<string>> valueExpression)
    {
        form.OpenComponent<InputText>(sequence);
        form.AddComponentParameter(sequence + 1, "type", "password");
        form.AddComponentParameter(sequence + 2, "class", "form-control required-border");
        form.AddComponentParameter(sequence + 3, "id", id);
        form.AddComponentParameter(sequence + 4, "Value", value);
        form.AddComponentParameter(sequence + 5, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
        form.AddComponentParameter(sequence + 6, "ValueExpression", valueExpression);
        form.CloseComponent();
        form.AddMarkupContent(sequence + 7, "\n                            ");
        form.OpenComponent<ValidationMessage<string>>(sequence + 8);
        form.AddComponentParameter(sequence + 9, "For", valueExpression);
        form.CloseComponent();
    }
}
