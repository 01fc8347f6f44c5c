/*
 * Renders the compensation page in one of two states, chosen by whether clientId is null. While
 * clientId is null, it shows an anonymous header and an identity form bound to validateIdentity,
 * whose valid submit calls VerifyIdentity. Once clientId is set, an AuthorizeView chooses between
 * two headers, unauthorized users also get navigation links, and a company heading with two fixed
 * compensation tables follows. The tree is written by hand with fixed sequence numbers that are
 * not shared across branches: 0–17 for headers, 18–24 for the container and form, 25–63 inside
 * BuildIdentityForm, and 64–76 for the rest.
 */
using System;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using My.AppMain.Components;
using My.Shared;
using System.Net.Http.Json;

namespace My.AppMain.Pages;
[Route("/compensation")]
public class Compensation : CompensationBase
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The anonymous header's PageGnome is captured into AnonymousGnome, not into Gnome, which
        // only the clientId branch below assigns.
        if (clientId == null)
        {
            builder.OpenComponent<PageGnome>(0);
            builder.AddComponentParameter(1, "PageTitle", "Executive Compensation");
            builder.AddAttribute(2, "CustomHeader", (RenderFragment)(header =>
                header.AddMarkupContent(3, "<div class=\"text-center py-5\"><h1 class=\"text-center text-secondary fw-bolder\">Executive Compensation</h1>\n                <div class=\"text-center\">Please validate your identity</div></div>")));
            builder.AddComponentReferenceCapture(4, component => AnonymousGnome = (PageGnome)component);
            builder.CloseComponent();
        }
        else
        {
            builder.OpenComponent<AuthorizeView>(5);
            // Both AuthorizeView templates capture into Gnome, and AuthorizeView renders only one
            // of them at a time. Gnome therefore refers to whichever header matches the current
            // authentication state. The NotAuthorized header reports that verification succeeded,
            // while the Authorized header shows a plain title.
            builder.AddAttribute(6, "NotAuthorized", (RenderFragment<AuthenticationState>)(context => content =>
            {
                content.OpenComponent<PageGnome>(7);
                content.AddComponentParameter(8, "PageTitle", "Executive Compensation");
                content.AddAttribute(9, "CustomHeader", (RenderFragment)(header =>
                    header.AddMarkupContent(10, "<div class=\"text-center py-5\"><h1 class=\"text-center text-secondary fw-bolder\">Executive Compensation</h1>\n                        <div class=\"text-center\">Your identity has been successfully verified.</div>\n                        <div class=\"text-center\">See details of Contoso Life's Executive compensation below.</div></div>")));
                content.AddComponentReferenceCapture(11, component => Gnome = (PageGnome)component);
                content.CloseComponent();
            }));
            builder.AddAttribute(12, "Authorized", (RenderFragment<AuthenticationState>)(context => content =>
            {
                content.OpenComponent<PageGnome>(13);
                content.AddComponentParameter(14, "PageTitle", "Executive Compensation");
                content.AddAttribute(15, "Title", (RenderFragment)(title =>
                    title.AddMarkupContent(16, "<div class=\"text-primary\">Executive compensation</div>")));
                content.AddComponentReferenceCapture(17, component => Gnome = (PageGnome)component);
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }
        // This container wraps either the identity form or the navigation links and compensation
        // content, and it is closed by the single CloseElement at the end of the method.
        builder.OpenElement(18, "div");
        builder.AddAttribute(19, "class", "page-container");
        if (clientId == null)
        {
            builder.AddMarkupContent(20, "<p>\n            This information is available to policyholders.\n            Please enter your policyholder details below to verify your identity.\n        </p>\n        ");
            builder.OpenComponent<EditForm>(21);
            // OnValidSubmit fires only when the DataAnnotationsValidator in BuildIdentityForm
            // finds no errors on validateIdentity. The EditContext is discarded and VerifyIdentity
            // is called.
            builder.AddComponentParameter(22, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, _ => VerifyIdentity()));
            builder.AddComponentParameter(23, "Model", validateIdentity);
            // The EditContext argument is not used. The form body is the BuildIdentityForm method
            // group, which binds directly to the validateIdentity field.
            builder.AddAttribute(24, "ChildContent", (RenderFragment<EditContext>)(context => BuildIdentityForm));
            builder.CloseComponent();
        }
        else
        {
            // This second AuthorizeView has no Authorized template, so authorized users see
            // nothing from it and only unauthorized users get NavigationLinks.
            builder.OpenComponent<AuthorizeView>(64);
            builder.AddAttribute(65, "NotAuthorized", (RenderFragment<AuthenticationState>)(context => content =>
            {
                content.OpenComponent<NavigationLinks>(66);
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }
        // This block depends only on clientId and sits outside both AuthorizeView components. Once
        // clientId is set, the heading and tables are added in both authentication states.
        if (clientId != null)
        {
            builder.OpenElement(67, "div");
            builder.AddAttribute(68, "class", "text-center mt-5");
            builder.OpenElement(69, "h1");
            builder.AddAttribute(70, "class", "fw-bolder");
            // The company name is read from GlobalVariables at render time, while the sub-heading
            // and the as-of line below it are fixed markup.
            builder.AddContent(71, this.GlobalVariables.CorporateIdentity.CompanyFullName);
            builder.CloseElement();
            builder.AddMarkupContent(72, "\n            ");
            builder.AddMarkupContent(73, "<h2 class=\"fw-normal\">\n                Executive Officer and Director Compensation\n            </h2>\n            ");
            builder.AddMarkupContent(74, "<p>\n                As of December 31, 2023\n            </p>");
            builder.CloseElement();
            // This table is static markup and nothing computes its totals. Each Total cell equals
            // Salary plus Bonus plus Other; the first row gives 1,036,853 + 506,443 + 272,072 =
            // 1,815,368. Changing any amount therefore means updating that row's Total by hand.
            builder.AddMarkupContent(75, "<table class=\"exec-table-1\"><thead><tr><th>Executives</th>\n                    <th>Title</th>\n                    <th>Salary</th>\n                    <th>Bonus</th>\n                    <th>Other</th>\n                    <th>Total</th></tr></thead>\n            <tbody><tr><td>Alan P. Whitford</td>\n                    <td>President &amp; CEO</td>\n                    <td>$1,036,853</td>\n                    <td>$506,443</td>\n                    <td>$272,072</td>\n                    <td>$1,815,368</td></tr>\n                <tr><td>Diane R. Castell</td>\n                    <td>SVP, CFO and Treasurer</td>\n                    <td>$443,228</td>\n                    <td>$140,447</td>\n                    <td>$317,732</td>\n                    <td>$901,407</td></tr>\n                <tr><td>Owen T. Marsh</td>\n                    <td>Former SVP &amp; Chief Actuary</td>\n                    <td>$221,701</td>\n                    <td>$150,793</td>\n                    <td>$1,377,730</td>\n                    <td>$1,750,224</td></tr>\n                <tr><td>Helena K. Vance</td>\n                    <td>SVP, COO</td>\n                    <td>$408,922</td>\n                    <td>$135,753</td>\n                    <td>$103,789</td>\n                    <td>$648,464</td></tr>\n                <tr><td>Simon D. Reyes</td>\n                    <td>SVP, General Counsel, Chief Compliance Officer</td>\n                    <td>$334,944</td>\n                    <td>$111,194</td>\n                    <td>$500</td>\n                    <td>$446,638</td></tr></tbody></table>\n        <br>\n        <br>\n        <br>\n        ");
            // The director table is also fixed markup, with one amount per row and no computed
            // total.
            builder.AddMarkupContent(76, "<table class=\"exec-table-2\"><thead><tr><th>Directors</th>\n                    <th>Title</th>\n                    <th>Total Compensation Paid for Services as Director </th></tr></thead>\n            <tbody><tr><td>Laura B. Ashton</td>\n                    <td>Director</td>\n                    <td>$95,000</td></tr>\n                <tr><td>Victor N. Hale</td>\n                    <td>Director</td>\n                    <td>$100,500</td></tr>\n                <tr><td>Gordon E. Pike</td>\n                    <td>Director</td>\n                    <td>$102,500</td></tr>\n                <tr><td>Irene S. Caldwell</td>\n                    <td>Chairperson, Director</td>\n                    <td>$131,500</td></tr>\n                <tr><td>Thomas W. Fenn</td>\n                    <td>Former Director</td>\n                    <td>$48,500</td></tr>\n                <tr><td>Nora J. Ellery</td>\n                    <td>Director</td>\n                    <td>$85,500</td></tr>\n                <tr><td>Curtis M. Dane</td>\n                    <td>Director</td>\n                    <td>$92,500</td></tr>\n                <tr><td>Philip R. Soames </td>\n                    <td>Director</td>\n                    <td>$86,000</td></tr>\n                <tr><td>Edgar L. Thorne</td>\n                    <td>Director</td>\n                    <td>$84,500</td></tr></tbody></table>");
        }
        builder.CloseElement();
    }

    /// <summary>
    /// Builds the body of the identity EditForm: a DataAnnotationsValidator, a policy number field,
    /// an SSN last-four field and a submit button. Each field is an InputText bound to
    /// validateIdentity, followed by a ValidationMessage for the same property. Sequence numbers
    /// run from 25 to 63, filling the gap between the form opened in BuildRenderTree at 21–24 and
    /// the AuthorizeView at 64.
    /// </summary>
    private void BuildIdentityForm(RenderTreeBuilder form)
    {
        form.OpenComponent<DataAnnotationsValidator>(25);
        form.CloseComponent();
        form.AddMarkupContent(26, "\n            ");
        form.OpenElement(27, "div");
        form.AddAttribute(28, "class", "row mb-3");
        form.OpenElement(29, "div");
        form.AddAttribute(30, "class", "col-lg-6");
        form.AddMarkupContent(31, "<label for=\"PolicyId\" class=\"form-label\">Life Insurance Policy/Annuity Contract Number:</label>\n                    ");
        form.OpenComponent<InputText>(32);
        form.AddComponentParameter(33, "class", "form-control");
        form.AddComponentParameter(34, "id", "PolicyId");
        // InputText passes parameters it does not define, such as maxlength, through to the input
        // element, so the browser limits typing to 10 characters. Any rule on the model itself is
        // checked separately by DataAnnotationsValidator.
        form.AddComponentParameter(35, "maxlength", "10");
        form.AddComponentParameter(36, "Value", validateIdentity.PolicyId);
        form.AddComponentParameter(37, "ValueChanged", EventCallback.Factory.Create<string>(this, value => validateIdentity.PolicyId = value));
        // ValueExpression identifies the bound property to the EditContext, so validation results
        // attach to PolicyId. The ValidationMessage below uses the identical expression to display
        // them.
        form.AddComponentParameter(38, "ValueExpression", (Expression<Func<string>>)(() => validateIdentity.PolicyId));
        form.CloseComponent();
        form.AddMarkupContent(39, "\n                    ");
        form.OpenComponent<ValidationMessage<string>>(40);
        // role and class are not parameters of ValidationMessage itself. They are passed through
        // as attributes on the rendered message element, which lets assistive technology announce
        // the error.
        form.AddComponentParameter(41, "role", "alert");
        form.AddComponentParameter(42, "class", "offset-sm-3 col-sm-8");
        form.AddComponentParameter(43, "For", (Expression<Func<string>>)(() => validateIdentity.PolicyId));
        form.CloseComponent();
        form.CloseElement();
        form.AddMarkupContent(44, "\n                ");
        form.OpenElement(45, "div");
        form.AddAttribute(46, "class", "col-lg-6");
        form.AddMarkupContent(47, "<label for=\"SSNLastFour\" class=\"form-label\">Last four numbers of SSN:</label>\n                    ");
        form.OpenComponent<InputText>(48);
        form.AddComponentParameter(49, "class", "form-control");
        form.AddComponentParameter(50, "id", "SSNLastFour");
        form.AddComponentParameter(51, "min", "0000");
        form.AddComponentParameter(52, "max", "9999");
        // maxlength limits browser entry to four characters, matching the four digits the label
        // asks for.
        form.AddComponentParameter(53, "maxlength", "4");
        form.AddComponentParameter(54, "Value", validateIdentity.SSNLastFour);
        form.AddComponentParameter(55, "ValueChanged", EventCallback.Factory.Create<string>(this, value => validateIdentity.SSNLastFour = value));
        form.AddComponentParameter(56, "ValueExpression", (Expression<Func<string>>)(() => validateIdentity.SSNLastFour));
        form.CloseComponent();
        form.AddMarkupContent(57, "\n                    ");
        form.OpenComponent<ValidationMessage<string>>(58);
        form.AddComponentParameter(59, "role", "alert");
        form.AddComponentParameter(60, "class", "offset-sm-3 col-sm-8");
        form.AddComponentParameter(61, "For", (Expression<Func<string>>)(() => validateIdentity.SSNLastFour));
        form.CloseComponent();
        form.CloseElement();
        form.AddMarkupContent(62, "\n                ");
        // As a submit button inside the EditForm, it triggers validation and then OnValidSubmit,
        // and it needs no click handler of its own.
        form.AddMarkupContent(63, "<div class=\"justify-content-start mt-3 mb-3\"><button type=\"submit\" class=\"btn btn-primary\">Verify policy details</button></div>");
        form.CloseElement();
    }
}
