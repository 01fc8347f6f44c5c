/*
 * Renders the privacy preferences page at /privacy in one of two stages, chosen by whether
 * clientId is null. While it is null, an EditForm binds PolicyId and SSNLastFour into
 * validateIdentity and calls VerifyIdentity on a valid submit. Otherwise, the page shows the
 * sharing notice with the company short name from GlobalVariables, an optional success banner
 * driven by isUpdated, and a current-preference line worked out from privacyChoice. For opted-in
 * users it also shows an opt-out control, which is either a button calling UpdatePreference or
 * QuadeToSubmit when PolicyHolder is impersonated. Both stages sit inside the same card next to
 * AccountSideNav.
 */
using System;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using My.AppMain.Components;

namespace My.AppMain.Pages
{
    [Route("/privacy")]
    public class Privacy : PrivacyBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageGnome>(0);
            builder.AddComponentParameter(1, "PageTitle", "Privacy Preferences");
            builder.AddComponentParameter(2, "Title", (RenderFragment)(title =>
            {
                title.AddContent(3, "My account");
            }));
            // Description receives a fragment that renders nothing, rather than being left unset.
            builder.AddComponentParameter(4, "Description", (RenderFragment)(description =>
            {
            }));
            builder.AddComponentReferenceCapture(5, component => Gnome = (PageGnome)component);
            builder.CloseComponent();
            builder.AddMarkupContent(6, "\n");

            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "page-container");
            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "d-flex");
            builder.OpenElement(11, "div");
            // The d-none d-md-block classes hide the side navigation below the md breakpoint and
            // show it from md upward.
            builder.AddAttribute(12, "class", "d-none d-md-block");
            builder.OpenComponent<AccountSideNav>(13);
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(14, "\n        ");
            builder.OpenElement(15, "div");
            builder.AddAttribute(16, "class", "flex-grow-1");
            builder.OpenElement(17, "div");
            builder.AddAttribute(18, "class", "card");

            // Any non-null clientId skips the identity check and goes straight to the preferences
            // view.
            if (clientId == null)
            {
                builder.AddMarkupContent(19, "<div class=\"custom-card-header\"><h3>Privacy Preferences</h3>\n                        <p>Please validate your identity</p></div>\n                    ");
                builder.OpenComponent<EditForm>(20);
                // OnValidSubmit fires only after the form's EditContext validates validateIdentity
                // without errors. On failure, the ValidationMessage components show the errors and
                // VerifyIdentity is not called.
                builder.AddComponentParameter(21, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, (EditContext e) => VerifyIdentity()));
                builder.AddComponentParameter(22, "Model", validateIdentity);
                // The child content is a template over the form's EditContext, which is not used
                // here. Its frames are built with the inner builder, so they form a separate
                // sequence from the outer one.
                builder.AddComponentParameter(23, "ChildContent", (RenderFragment<EditContext>)(context => form =>
                {
                    // DataAnnotationsValidator must sit inside the EditForm to pick up its
                    // cascaded EditContext and apply the model's validation attributes.
                    form.OpenComponent<DataAnnotationsValidator>(24);
                    form.CloseComponent();
                    form.AddMarkupContent(25, "\n                        ");
                    form.OpenElement(26, "div");
                    form.AddAttribute(27, "class", "card-body");
                    form.OpenElement(28, "div");
                    form.AddAttribute(29, "class", "p-3");
                    form.OpenElement(30, "div");
                    form.AddAttribute(31, "class", "row g-1 g-sm-2");

                    form.OpenElement(32, "div");
                    form.AddAttribute(33, "class", "col-sm-6");
                    form.AddMarkupContent(34, "<label for=\"Username\" class=\"form-label\">Life Insurance Policy/Annuity Contract Number:</label>\n                                        ");
                    form.OpenComponent<InputText>(35);
                    form.AddComponentParameter(36, "class", "form-control");
                    form.AddComponentParameter(37, "id", "PolicyId");
                    // Unmatched parameters such as class, id and maxlength pass through InputText
                    // onto the rendered input. Here maxlength caps entry at 10 characters in the
                    // browser.
                    form.AddComponentParameter(38, "maxlength", "10");
                    // Value, ValueChanged and ValueExpression together form a two-way binding.
                    // ValueExpression identifies the field so that validation state and the
                    // matching ValidationMessage attach to PolicyId.
                    form.AddComponentParameter(39, "Value", validateIdentity.PolicyId);
                    form.AddComponentParameter(40, "ValueChanged", EventCallback.Factory.Create<string>(this, value => validateIdentity.PolicyId = value));
                    form.AddComponentParameter(41, "ValueExpression", (Expression<Func<string>>)(() => validateIdentity.PolicyId));
                    form.CloseComponent();
                    form.AddMarkupContent(42, "\n                                        ");
                    form.OpenComponent<ValidationMessage<string>>(43);
                    form.AddComponentParameter(44, "role", "alert");
                    form.AddComponentParameter(45, "class", "offset-sm-3 col-sm-8");
                    // This uses the same field expression as the input, so only PolicyId errors
                    // appear here.
                    form.AddComponentParameter(46, "For", (Expression<Func<string>>)(() => validateIdentity.PolicyId));
                    form.CloseComponent();
                    form.CloseElement();
                    form.AddMarkupContent(47, "\n                                    <div class=\"col-sm-6\"></div>\n                                    ");

                    form.OpenElement(48, "div");
                    form.AddAttribute(49, "class", "col-sm-6");
                    form.AddMarkupContent(50, "<label for=\"SSNLastFour\" class=\"form-label\">Last four numbers of SSN:</label>\n                                        ");
                    form.OpenComponent<InputText>(51);
                    form.AddComponentParameter(52, "class", "form-control");
                    form.AddComponentParameter(53, "id", "SSNLastFour");
                    form.AddComponentParameter(54, "min", "0000");
                    form.AddComponentParameter(55, "max", "9999");
                    // The browser limits entry to 4 characters, and the value is still bound as a
                    // string.
                    form.AddComponentParameter(56, "maxlength", "4");
                    form.AddComponentParameter(57, "Value", validateIdentity.SSNLastFour);
                    // Each change writes straight into validateIdentity.SSNLastFour, which is the
                    // same model the EditForm validates on submit.
                    form.AddComponentParameter(58, "ValueChanged", EventCallback.Factory.Create<string>(this, value => validateIdentity.SSNLastFour = value));
                    form.AddComponentParameter(59, "ValueExpression", (Expression<Func<string>>)(() => validateIdentity.SSNLastFour));
                    form.CloseComponent();
                    form.AddMarkupContent(60, "\n                                        ");
                    form.OpenComponent<ValidationMessage<string>>(61);
                    form.AddComponentParameter(62, "role", "alert");
                    form.AddComponentParameter(63, "class", "offset-sm-3 col-sm-8");
                    form.AddComponentParameter(64, "For", (Expression<Func<string>>)(() => validateIdentity.SSNLastFour));
                    form.CloseComponent();
                    form.CloseElement();
                    form.AddMarkupContent(65, "\n                                    ");
                    // A plain submit button inside the form triggers the EditForm submit and
                    // validation.
                    form.AddMarkupContent(66, "<div class=\"d-flex justify-content-start pt-3\"><button type=\"submit\" class=\"btn btn-primary\">Continue</button></div>");

                    form.CloseElement();
                    form.CloseElement();
                    form.CloseElement();
                }));
                builder.CloseComponent();
            }
            else
            {
                builder.AddMarkupContent(67, "<div class=\"custom-card-header\"><h3>Privacy Preferences</h3></div>\n                    ");
                builder.OpenElement(68, "div");
                builder.AddAttribute(69, "class", "card-body");
                builder.OpenElement(70, "div");
                builder.AddAttribute(71, "class", "p-3");
                builder.AddMarkupContent(72, "<p>You may request that we do not share your personal data with unaffiliated companies for marketing purposes.</p>\n                            ");
                builder.AddMarkupContent(73, "<p>Your request will apply to all of the products you have with us.  If there is more than one owner of any insurance product or service, any one of you may request that we not share information on behalf of yourself and the other owners.</p>\n                            ");
                builder.AddMarkupContent(74, "<p>We will honor your request for as long as you are our customer and for as long as we keep information about you.</p>\n                            ");
                builder.AddMarkupContent(75, "<p>The process described above does not apply to residents of Minnesota, Montana, New Mexico, North Dakota and Vermont.  In these states, we will not share information with unaffiliated companies for marketing purposes without first getting your authorization to do so.</p>\n                            ");
                builder.OpenElement(76, "p");
                builder.AddMarkupContent(77, "\n                                We will continue to send you information about your contracts, benefits, and accounts.\n                                We may also include information about other ");
                // AddContent writes the company short name as encoded text in the middle of the
                // paragraph markup.
                builder.AddContent(78, this.GlobalVariables.CorporateIdentity.CompanyShortName);
                builder.AddMarkupContent(79, "\n                                products or services.  Opting out will not affect the ability of your financial advisor, representative, or firm to recommend products or services to you.  If you do not want to receive\n                                marketing emails from us, you can follow the unsubscribe link provided in those emails.\n                            ");
                builder.CloseElement();

                // The success banner renders only while isUpdated is true.
                if (isUpdated)
                {
                    builder.AddMarkupContent(80, "<div class=\"alert alert-success d-flex align-items-center alert-custom-success pt-4\" role=\"alert\"><div class=\"icon pt-0\"><i class=\"fas fa-check-circle\"></i></div>\n                                    <div><strong>Preferences updated</strong>\n                                        <p>Your privacy preferences have been updated.</p></div></div>");
                }

                builder.OpenElement(81, "p");
                builder.AddMarkupContent(82, "<strong>Your Current Privacy Preference: </strong>");
                // OptedValue is trimmed and upper-cased before comparing. For example, OptedIn
                // true with " default " becomes "DEFAULT" and shows "No Preference". OptedIn true
                // with any other value shows "Opted in". OptedIn false shows "Opted out" whatever
                // OptedValue holds.
                if (privacyChoice.OptedIn && (privacyChoice.OptedValue.ToUpper().Trim() == "DEFAULT" || privacyChoice.OptedValue.ToUpper().Trim() == "UNKNOWN"))
                {
                    builder.AddContent(83, "No Preference");
                }
                else if (privacyChoice.OptedIn)
                {
                    builder.AddContent(84, "Opted in");
                }
                else
                {
                    builder.AddContent(85, "Opted out");
                }
                builder.CloseElement();

                // The opt-out control also appears in the "No Preference" case, because that case
                // also has OptedIn true. Once OptedIn is false, no control is rendered.
                if (privacyChoice.OptedIn)
                {
                    builder.OpenElement(86, "div");
                    builder.AddAttribute(87, "class", "mt-3");
                    // While impersonated, QuadeToSubmit is rendered in place of the button that
                    // calls UpdatePreference.
                    if (PolicyHolder.IsImpersonated)
                    {
                        builder.OpenComponent<QuadeToSubmit>(88);
                        builder.AddComponentParameter(89, "ButtonText", "Opt Out");
                        builder.CloseComponent();
                    }
                    else
                    {
                        builder.OpenElement(90, "button");
                        builder.AddAttribute(91, "type", "button");
                        builder.AddAttribute(92, "role", "button");
                        builder.AddAttribute(93, "class", "btn btn-primary");
                        // UpdatePreference is passed as a method group. Because the callback's
                        // receiver is this page, the page re-renders after it completes, so new
                        // privacyChoice or isUpdated values show up.
                        builder.AddAttribute(94, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, UpdatePreference));
                        builder.AddAttribute(95, "aria-label", "Opt out of data sharing");
                        builder.AddContent(96, "Opt Out");
                        builder.CloseElement();
                    }
                    builder.CloseElement();
                }

                // These close the text block and the card body of the preferences stage.
                builder.CloseElement();
                builder.CloseElement();
            }

            // These close the card, the flex-grow column, the d-flex row and the page container,
            // and run after either stage.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
