/*
 * Builds the whole markup of the payment scheduling page in one BuildRenderTree override; the page
 * state and the handlers it uses are inherited from SchedulePaymentBase. Under a loading
 * placeholder and a step indicator it emits up to four sections, each behind its own flag:
 * selectPolicies, SelectPaymentMethod, ConfirmPayment and ThanksScreen. The guards are separate
 * ifs, so the flags alone decide whether one, several or none of the sections show. User actions
 * call back into the base class (ItemChanged, PaySelectPolicies, ToggleScreens with a section
 * name, ManagePayment, OnPaymentMethodChanged), and binders write straight into item.IsChecked,
 * selectedDate and SchedulePolicyPay.Email, so the next render reads the updated fields. Data is
 * dereferenced without null checks, so SPayment, schedulepaymentInfos, SchedulePolicyPay,
 * SelectedForPolicyPay, paymentDetailsModel, eDeliveryDetails and PaymentConfirmation have to be
 * non-null whenever a branch that reads them renders.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using My.Shared.Infrastructure;

namespace My.AppMain.Pages;

/// <summary>
/// Matches the path /Schedule-Payment. The query string is not part of route matching, so the
/// submenu link to /Schedule-Payment?policyId=0 lands on this same page.
/// </summary>
[Route("/Schedule-Payment")]
public class SchedulePayment : SchedulePaymentBase
{

    /// <summary>
    /// Each Open call has a matching Close, and the order of the Close calls below mirrors the
    /// nesting of the opens. Moving or dropping one shifts every later element into the wrong
    /// parent. The integer on each call is a fixed sequence number that the renderer uses to diff
    /// one render against the next. Each call site keeps its own constant, and a call inside a loop
    /// reuses the same number on every pass.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        // The script tag comes first and sits outside the isLoading check, so it is part of the
        // output on every render, including while the page is still loading.
        __builder.OpenElement(0, "script");
        // AddAttribute with only a name adds a boolean attribute, so async and defer appear
        // without values.
        __builder.AddAttribute(1, "async");
        __builder.AddAttribute(2, "defer");
        // The script source comes from GlobalVariables.Banking.OneIncURL rather than from page
        // state, so it is the same for every user and every step.
        __builder.AddAttribute(3, "src", GlobalVariables.Banking.OneIncURL);
        __builder.AddAttribute(4, "type", "text/javascript");
        __builder.CloseElement();
        // Whitespace between the script and the PageGnome component is kept as a literal markup
        // frame, with its own sequence number like any element.
        __builder.AddMarkupContent(5, "\n\n");
        // PageGnome receives PageTitle as a parameter, and Title, Description and SubMenu as
        // RenderFragment delegates. Each delegate writes through its own nested builder
        // (__builder2), and runs only when PageGnome renders the matching fragment.
        __builder.OpenComponent<My.AppMain.Components.PageGnome>(6);
        __builder.AddComponentParameter(7, "PageTitle", PageTitle);
        __builder.AddAttribute(8, "Title", (RenderFragment)((__builder2) => {
            __builder2.AddContent(9, "Payments");
        }
        ));
        // The description is fixed markup with a link to /faq. AddMarkupContent inserts it as raw
        // HTML, unlike AddContent, which encodes text.
        __builder.AddAttribute(10, "Description", (RenderFragment)((__builder2) => {
            __builder2.AddMarkupContent(11, "<div class=\"text-primary\">Questions about payments? See our <a href=\"/faq\" class=\"fw-semibold\">Billing and payments FAQ</a></div>");
        }
        ));
        // The three submenu entries are static list items. Only "Make a payment" carries the
        // active class, because this page is that entry.
        __builder.AddAttribute(12, "SubMenu", (RenderFragment)((__builder2) => {
            __builder2.AddMarkupContent(13, "<li class=\"nav-item\"><a class=\"nav-link active\" aria-label=\"Make payment\" href=\"/Schedule-Payment?policyId=0\">Make a payment</a></li>\n        ");
            __builder2.AddMarkupContent(14, "<li class=\"nav-item\"><a class=\"nav-link\" href=\"/pending-payments\">Pending payments</a></li>\n        ");
            __builder2.AddMarkupContent(15, "<li class=\"nav-item\"><a class=\"nav-link\" href=\"/bank-info\">Payment methods</a></li>");
        }
        ));
        // The reference capture assigns Gnome only after PageGnome has rendered, so Gnome is not
        // yet set during the first render pass.
        __builder.AddComponentReferenceCapture(16, (__value) => {
            Gnome = (My.AppMain.Components.PageGnome)__value;
        }
        );
        __builder.CloseComponent();
        __builder.AddMarkupContent(17, "\n\n");
        // The page-container div wraps everything below, on both the loading and the loaded paths.
        // Its Close is the last call of the method.
        __builder.OpenElement(18, "div");
        __builder.AddAttribute(19, "class", "page-container page-container--narrow");

        // While isLoading is true, only a placeholder paragraph is emitted. The step indicator,
        // the sections and the element reference captures are all skipped until a later render
        // with isLoading false.
        if (isLoading)
        {
            __builder.AddMarkupContent(20, "<p>Loading... </p>");
        }
        else
        {
            // The steps div holds either the success alert or the three step markers, never both,
            // depending on ThanksScreen.
            __builder.OpenElement(21, "div");
            __builder.AddAttribute(22, "class", "steps");

            // On the thanks path, the step markers are replaced by a success alert. The detailed
            // thank-you text still renders further down, under its own ThanksScreen check.
            if (ThanksScreen)
            {
                __builder.AddMarkupContent(23, "<div class=\"col-md-12\"><div class=\"col-md-8 offset-md-3 alert alert-success d-flex align-items-center alert-authorized-success pt-4\" role=\"alert\"><div class=\"icon pt-0\"><i class=\"fas fa-exclamation-circle\"></i></div>\n                        <div><strong>Payment authorized</strong>\n                            <p>Your payment request has been received</p></div></div></div>");
            }
            else
            {
                // Each step marker gets "active" or "inactive" from its own flag: selectPolicies,
                // SelectPaymentMethod or ConfirmPayment. No rule here ties the three together, so
                // the indicator can show several steps active, or none, if the flags say so.
                __builder.OpenElement(24, "div");
                __builder.AddAttribute(25, "class", "step " + (selectPolicies ? "active" : "inactive"));
                __builder.AddMarkupContent(26, "<div class=\"circle\"></div>\n                    ");
                __builder.AddMarkupContent(27, "<div><span class=\"label\">Step 1</span><br>\n                        <span class=\"label fw-normal\">Select policies</span></div>");
                __builder.CloseElement();
                __builder.AddMarkupContent(28, "\n                ");
                __builder.OpenElement(29, "div");
                __builder.AddAttribute(30, "class", "step " + (SelectPaymentMethod ? "active" : "inactive"));
                __builder.AddMarkupContent(31, "<div class=\"circle\"></div>\n                    ");
                __builder.AddMarkupContent(32, "<div><span class=\"label\">Step 2</span><br>\n                        <span class=\"label fw-normal\">Select payment method</span></div>");
                __builder.CloseElement();
                __builder.AddMarkupContent(33, "\n                ");
                __builder.OpenElement(34, "div");
                __builder.AddAttribute(35, "class", "step " + (ConfirmPayment ? "active" : "inactive"));
                __builder.AddMarkupContent(36, "<div class=\"circle\"></div>\n                    ");
                __builder.AddMarkupContent(37, "<div><span class=\"label\">Step 3</span><br>\n                        <span class=\"label fw-normal\">Confirm payment</span></div>");
                __builder.CloseElement();
            }

            // Closes the steps div that holds either the alert or the three markers.
            __builder.CloseElement();
            __builder.AddMarkupContent(38, "\n        ");
            // The div with id portalOneContainer is captured into OneIncDiv and holds the policy
            // selection section. The element ends before the payment-method div starts.
            __builder.OpenElement(39, "div");
            __builder.AddAttribute(40, "id", "portalOneContainer");
            __builder.AddElementReferenceCapture(41, (__value) => {
                OneIncDiv = __value;
            }
            );

            // Step one, the policy list, date picker and Continue button, is emitted only while
            // selectPolicies is true.
            if (selectPolicies)
            {
                __builder.OpenElement(42, "div");
                __builder.OpenElement(43, "section");
                __builder.OpenElement(44, "div");
                __builder.AddAttribute(45, "class", "card");
                __builder.AddMarkupContent(46, "<div class=\"custom-card-header\"><h2 class=\"text-primary h3\">Select the policy or policies you want to make a payment on</h2></div>\n                            ");
                __builder.OpenElement(47, "div");
                __builder.AddAttribute(48, "class", "card-body");
                __builder.OpenElement(49, "div");
                __builder.AddAttribute(50, "class", "alert alert-danger");
                __builder.AddAttribute(51, "role", "alert");
                // The "No payments are due" alert and the policy list below are both always in the
                // markup. An inline display style shows one and hides the other from the same
                // NoPaymentDue flag, with opposite values.
                __builder.AddAttribute(52, "style", "display: " + (NoPaymentDue ? "block" : "none"));
                __builder.AddMarkupContent(53, "\n                                    No payments are due at this time.\n                                ");
                __builder.CloseElement();
                __builder.AddMarkupContent(54, "\n                                ");
                __builder.OpenElement(55, "div");
                __builder.AddAttribute(56, "class", "policy-selection");
                // Takes the opposite display value of the alert above. When NoPaymentDue is false,
                // this list is visible even if every item is filtered out below, and then it shows
                // an empty block.
                __builder.AddAttribute(57, "style", "display: " + (NoPaymentDue ? "none" : "block"));

                // Walks every SPayment item but draws a card only when PaymentAllowed is exactly
                // "Y" (an ordinal, case-sensitive string comparison) and AmountDue is above zero.
                // For example, an item with PaymentAllowed "N", or with AmountDue 0, produces no
                // card and no checkbox, so the user cannot select it.
                foreach (var item in SPayment)
                {
                    if (item.policySummary.PaymentAllowed == "Y")
                    {
                        if (item.policySummary.AmountDue > 0)
                        {

                            __builder.OpenElement(58, "div");
                            __builder.AddAttribute(59, "class", "card mb-3 ms-3 me-3 card-border-blue");
                            __builder.OpenElement(60, "div");
                            __builder.AddAttribute(61, "class", "card-body d-flex p-0");
                            __builder.OpenElement(62, "div");
                            __builder.AddAttribute(63, "class", "col-md-1 d-flex align-items-center checkbox-background");
                            __builder.OpenElement(64, "input");
                            __builder.AddAttribute(65, "type", "checkbox");
                            __builder.AddAttribute(66, "class", "form-check-input");
                            // The checkbox id is "policy_" followed by the PolicyID, and the label
                            // further down uses the same string in its for attribute. Clicking the
                            // policy text then toggles the box. Two items with the same PolicyID
                            // would produce duplicate ids.
                            __builder.AddAttribute(67, "id", "policy_" + item.policySummary.PolicyID);
                            // The lambda captures item, so !item.IsChecked is read when the click
                            // callback runs, not when the markup was built. ItemChanged therefore
                            // gets the negation of whatever IsChecked holds at that moment.
                            __builder.AddAttribute(68, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => ItemChanged(item.policySummary.PolicyID, !item.IsChecked)));
                            // Blazor omits a boolean attribute whose value is false. The box is
                            // disabled only when AmountDue is zero or less, which the enclosing
                            // check already excludes for rendered cards.
                            __builder.AddAttribute(69, "disabled", item.policySummary.AmountDue <= 0);
                            // The checked attribute and the onchange binder form a two-way binding
                            // on item.IsChecked. The binder writes the box's new state into the
                            // item, alongside the ItemChanged call made on click.
                            __builder.AddAttribute(70, "checked", BindConverter.FormatValue(item.IsChecked));
                            __builder.AddAttribute(71, "onchange", EventCallback.Factory.CreateBinder(this, __value => item.IsChecked = __value, item.IsChecked));
                            // SetUpdatesAttributeName tells the renderer that the browser itself
                            // changes "checked". The next diff then compares against the DOM's
                            // live state instead of leaving a stale value in place.
                            __builder.SetUpdatesAttributeName("checked");
                            __builder.CloseElement();
                            __builder.CloseElement();
                            __builder.AddMarkupContent(72, "\n                                                    ");
                            __builder.OpenElement(73, "div");
                            __builder.AddAttribute(74, "class", "col-md-11 p-3");
                            __builder.OpenElement(75, "div");
                            __builder.AddAttribute(76, "class", "col-md-12");
                            __builder.OpenElement(77, "label");
                            __builder.AddAttribute(78, "class", "form-check-label");
                            __builder.AddAttribute(79, "for", "policy_" + item.policySummary.PolicyID);
                            __builder.OpenElement(80, "p");
                            __builder.AddAttribute(81, "class", "mb-0 text-primary fw-bold");
                            __builder.AddContent(82, "Policy #");
                            __builder.AddContent(83, item.policySummary.PolicyID);
                            __builder.CloseElement();
                            __builder.AddMarkupContent(84, "\n                                                                ");
                            __builder.OpenElement(85, "small");
                            __builder.AddContent(86, item.policySummary.InsuredName);
                            __builder.AddContent(87, " / ");
                            __builder.AddContent(88, item.policySummary.Status);
                            __builder.CloseElement();
                            __builder.CloseElement();
                            __builder.CloseElement();
                            __builder.AddMarkupContent(89, "\n                                                        ");
                            __builder.OpenElement(90, "div");
                            __builder.AddAttribute(91, "class", "row col-md-12  mt-2");
                            __builder.OpenElement(92, "div");
                            __builder.AddAttribute(93, "class", "me-3 col-md-2");
                            // Each detail column is a small grey caption followed by a bold value
                            // span. The four columns are Amount due, Payment due, Status and
                            // Payment method.
                            __builder.AddMarkupContent(94, "<small class=\"text-secondary\">Amount due</small><br>\n                                                                ");
                            __builder.OpenElement(95, "span");
                            __builder.AddAttribute(96, "class", "text-primary fw-bold");
                            // The amount goes through ConvertToCurrencyIfNotZero. The same helper
                            // formats every money value on the page, so its rules for zero apply
                            // everywhere.
                            __builder.AddContent(97, ConvertToCurrencyIfNotZero(item.policySummary.AmountDue));
                            __builder.CloseElement();
                            __builder.CloseElement();
                            __builder.AddMarkupContent(98, "\n                                                            ");
                            __builder.OpenElement(99, "div");
                            __builder.AddAttribute(100, "class", "me-3 col-md-2");
                            __builder.AddMarkupContent(101, "<small class=\"text-secondary\">Payment due</small><br>\n                                                                ");
                            __builder.OpenElement(102, "span");
                            __builder.AddAttribute(103, "class", "text-primary fw-bold");
                            // ToShortDateString follows the current culture, so the due date's
                            // layout varies with the user's locale. The confirmation step instead
                            // uses an explicit MM/dd/yyyy pattern.
                            __builder.AddContent(104, item.policySummary.PremiumDueDate.ToShortDateString());
                            __builder.CloseElement();
                            __builder.CloseElement();
                            __builder.AddMarkupContent(105, "\n                                                            ");
                            __builder.OpenElement(106, "div");
                            __builder.AddAttribute(107, "class", "me-3 col-md-3");
                            __builder.AddMarkupContent(108, "<small class=\"text-secondary\">Status</small><br>\n                                                                ");
                            __builder.OpenElement(109, "span");
                            __builder.AddAttribute(110, "class", "text-primary fw-bold");
                            __builder.AddContent(111, item.policySummary.Status);
                            __builder.CloseElement();
                            __builder.CloseElement();
                            __builder.AddMarkupContent(112, "\n                                                            ");
                            __builder.OpenElement(113, "div");
                            __builder.AddAttribute(114, "class", "me-3 col-md-3");
                            __builder.AddMarkupContent(115, "<small class=\"text-secondary\">Payment method</small><br>\n                                                                ");
                            __builder.OpenElement(116, "span");
                            __builder.AddAttribute(117, "class", "text-primary fw-bold");
                            // The payment method column is text from GetPaymentMethod for the
                            // policy's BillTypeCode, not one of the saved payment methods listed
                            // in step two.
                            __builder.AddContent(118, GetPaymentMethod(item.policySummary.BillTypeCode));
                            __builder.CloseElement();
                            __builder.CloseElement();
                            __builder.CloseElement();
                            __builder.CloseElement();
                            __builder.CloseElement();
                            __builder.CloseElement();
                        }
                    }
                }

                __builder.CloseElement();
                __builder.AddMarkupContent(119, "\n\n                                ");
                // The totals block sits after the policy list and shows two figures: TotalAmtDue
                // for all policies, and SelectedPoliciesAmountDue for the checked ones.
                __builder.OpenElement(120, "div");
                __builder.AddAttribute(121, "class", "card-body");
                __builder.OpenElement(122, "div");
                __builder.AddAttribute(123, "class", "card-body bg-primaryLight");
                __builder.OpenElement(124, "div");
                __builder.AddAttribute(125, "class", "justify-content-between");
                __builder.AddMarkupContent(126, "<span>Total amount due for all policies:</span>\n                                            ");
                __builder.OpenElement(127, "span");
                __builder.AddAttribute(128, "class", "text-primary fw-semibold");
                __builder.AddContent(129, ConvertToCurrencyIfNotZero(TotalAmtDue));
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.AddMarkupContent(130, "\n                                        ");
                __builder.OpenElement(131, "div");
                __builder.AddAttribute(132, "class", "justify-content-between");
                __builder.AddMarkupContent(133, "<span class=\"fw-bold text-primary\">Amount due for your selected policies:</span>\n                                            ");
                __builder.OpenElement(134, "span");
                __builder.AddAttribute(135, "class", "fw-bold text-secondary");
                // SelectedPoliciesAmountDue is a field, not computed here. For this line to track
                // the checkboxes, it has to be updated by the handlers that run when boxes change.
                __builder.AddContent(136, ConvertToCurrencyIfNotZero(SelectedPoliciesAmountDue));
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.AddMarkupContent(137, "\n                                ");
                __builder.OpenElement(138, "div");
                __builder.AddAttribute(139, "class", "card-body");
                __builder.AddMarkupContent(140, "<label for=\"scheduledPaymentDate\" class=\"form-label\">Scheduled payment date:</label>\n                                    ");
                __builder.OpenElement(141, "div");
                __builder.AddAttribute(142, "class", "input-group col-8 col-sm-4 col-md-3");
                // Native HTML date input for the scheduled payment date. Its min and max come from
                // the minDate and maxDate fields, and they only limit what the browser's picker
                // offers. Nothing in this method compares selectedDate with those bounds.
                __builder.OpenElement(143, "input");
                __builder.AddAttribute(144, "type", "date");
                __builder.AddAttribute(145, "id", "scheduledPaymentDate");
                __builder.AddAttribute(146, "min", minDate);
                __builder.AddAttribute(147, "max", maxDate);
                __builder.AddAttribute(148, "class", "form-control hide-default-calendar-icon");
                // HTML date inputs exchange values as yyyy-MM-dd whatever the user's locale.
                // Formatting with that pattern and InvariantCulture keeps the value readable by
                // the input, and the binder on the next line parses the same pattern back into
                // selectedDate.
                __builder.AddAttribute(149, "value", BindConverter.FormatValue(selectedDate, "yyyy-MM-dd", CultureInfo.InvariantCulture));
                __builder.AddAttribute(150, "onchange", EventCallback.Factory.CreateBinder(this, __value => selectedDate = __value, selectedDate, "yyyy-MM-dd", CultureInfo.InvariantCulture));
                // As with the checkbox, this marks "value" as changed by the browser, so the
                // renderer diffs against what the user typed or picked.
                __builder.SetUpdatesAttributeName("value");
                __builder.CloseElement();
                __builder.AddMarkupContent(151, "\n                                        ");
                // The calendar button is plain markup with an inline JavaScript onclick that calls
                // showPicker on the date input. It runs entirely in the browser and triggers no
                // Blazor event or re-render.
                __builder.AddMarkupContent(152, "<button class=\"input-group-text\" aria-label=\"Open calendar\" onclick=\"document.getElementById('scheduledPaymentDate').showPicker();\"><img src=\"/images/calendar-alt.svg\" alt=\"Edit Icon\" class=\"calendar-icon\"></button>");
                __builder.CloseElement();
                __builder.AddMarkupContent(153, "\n                                    ");
                __builder.AddMarkupContent(154, "<div class=\"mt-3\">\n                                        The dates available for scheduling your payment are in accordance with the terms of your policy.\n                                    </div>\n                                    ");
                // The fee amount in this note is fixed text. The fee shown on the confirmation
                // step comes from CalculateTotalProcessingFee instead, so the two are not linked.
                __builder.AddMarkupContent(155, "<div class=\"mt-3\"><span class=\"fw-bold\">Please note:</span> payments made by credit card are subject to a $3.95 third-party processing fee. There is no fee for payments made using a bank account. You can choose or add a payment method after using the ‘Continue’ button below.\n                                    </div>\n\n                                    ");
                __builder.AddMarkupContent(156, "<div class=\"mt-3\">Don't see the policy you want to make a payment for?<a href=\"/pay\" class=\"btn btn-link link-align\">Pay a policy not listed above.</a></div>");

                // The "No policy selected" warning appears only while showNoPolicySelectedMessage
                // is true. This method never sets that flag; it only reads it.
                if (showNoPolicySelectedMessage)
                {
                    __builder.AddMarkupContent(157, "<div class=\"alert-danger-light border-left-alert mt-3\"><div class=\"d-flex ps-3 pt-2 pe-3 pb-2\"><span class=\"ps-1 pt-3 pe-3 danger-exclamation-circle\"><i class=\"fas fa-exclamation-circle\"></i></span>\n                                                <div class=\"flex-grow-1 pt-3\"><b>No policy selected</b>\n                                                    <p>You must select a policy to continue</p></div></div></div>");
                }

                __builder.CloseElement();
                __builder.CloseElement();
                __builder.AddMarkupContent(158, "\n                            ");
                __builder.OpenElement(159, "div");
                __builder.AddAttribute(160, "class", "mt-3 text-end card-footer");
                __builder.OpenElement(161, "button");
                __builder.AddAttribute(162, "type", "button");
                __builder.AddAttribute(163, "class", "btn btn-lg btn-secondary");
                // When QuadeToUser is true, Continue is disabled, so that user cannot leave step one
                // from here. The add-method and submit buttons on later steps follow the same
                // flag.
                __builder.AddAttribute(164, "disabled", QuadeToUser);
                // PaySelectPolicies gets no arguments, so any selection it acts on has to come
                // from page state, such as the IsChecked flags on SPayment items and selectedDate.
                __builder.AddAttribute(165, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => PaySelectPolicies()));
                __builder.AddContent(166, "Continue");
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.CloseElement();
            }

            __builder.CloseElement();
            __builder.AddMarkupContent(167, "\n        ");
            // The second container, with id Payment-method, holds the step-two section and also
            // captures OneIncDiv. The confirmation and thank-you sections are emitted after it, as
            // siblings inside page-container.
            __builder.OpenElement(168, "div");
            __builder.AddAttribute(169, "id", "Payment-method");
            __builder.AddElementReferenceCapture(170, (__value) => {
                OneIncDiv = __value;
            }
            );

            // Step two, choosing a saved payment method, is emitted only while SelectPaymentMethod
            // is true.
            if (SelectPaymentMethod)
            {
                __builder.OpenElement(171, "div");

                // AddBankMsg is shown only when it is non-empty. AddContent HTML-encodes it, so
                // any markup in the message appears as literal text.
                if (!string.IsNullOrEmpty(AddBankMsg))
                {
                    __builder.AddContent(172, AddBankMsg);
                }

                __builder.OpenElement(173, "section");
                // EditForm binds to SchedulePolicyPay and calls ToggleScreens("ConfirmPayment")
                // only from OnValidSubmit, that is, after validation of the model passes. The
                // Continue buttons below are type submit, so they go through this path. Back is
                // type button and does not.
                __builder.OpenComponent<Microsoft.AspNetCore.Components.Forms.EditForm>(174);
                __builder.AddComponentParameter(175, "Model", (object)SchedulePolicyPay);
                __builder.AddComponentParameter(176, "OnValidSubmit", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Forms.EditContext>(this, () => ToggleScreens("ConfirmPayment")));
                // ChildContent is a RenderFragment of EditContext. Its context parameter is not
                // used inside, and the body writes through the nested builder __builder2.
                __builder.AddAttribute(177, "ChildContent", (RenderFragment<Microsoft.AspNetCore.Components.Forms.EditContext>)((context) => (__builder2) => {
                    // DataAnnotationsValidator validates the whole SchedulePolicyPay model on
                    // submit, whether or not its fields are visible. ValidationSummary lists the
                    // messages that fail.
                    __builder2.OpenComponent<Microsoft.AspNetCore.Components.Forms.DataAnnotationsValidator>(178);
                    __builder2.CloseComponent();
                    __builder2.AddMarkupContent(179, "\n                            ");
                    __builder2.OpenComponent<Microsoft.AspNetCore.Components.Forms.ValidationSummary>(180);
                    __builder2.CloseComponent();
                    __builder2.AddMarkupContent(181, "\n                            ");
                    __builder2.OpenElement(182, "div");
                    __builder2.AddAttribute(183, "class", "container");
                    __builder2.OpenElement(184, "div");
                    __builder2.AddAttribute(185, "class", "card");
                    __builder2.AddMarkupContent(186, "<div class=\"custom-card-header\"><h3 class=\"text-primary\">Select the payment method to use</h3></div>\n                                    ");
                    __builder2.OpenElement(187, "div");
                    __builder2.AddAttribute(188, "class", "card-body");
                    __builder2.AddMarkupContent(189, "<div class=\"row card-body\"><div class=\"col-md-1\"></div>\n                                            <div class=\"col-md-4 col-sm-4 form-label w-pmt-typ\">Payment type</div>\n                                            <div class=\"col-md-3 col-sm-4 form-label w-nbr-end\">Number ending in</div>\n                                            <div class=\"col-md-4 col-sm-4 form-label\">Expiration date</div></div>");

                    // One card with a radio button per entry in schedulepaymentInfos. If the list
                    // is empty, only the column headers, the add button and a disabled Continue
                    // remain.
                    foreach (var item in schedulepaymentInfos)
                    {
                        __builder2.OpenElement(190, "div");
                        __builder2.AddAttribute(191, "class", "card mb-3 ms-3 me-3 card-border-blue");
                        __builder2.OpenElement(192, "div");
                        __builder2.AddAttribute(193, "class", "card-body d-flex p-0");
                        __builder2.OpenElement(194, "div");
                        __builder2.AddAttribute(195, "class", "col-md-1 d-flex align-items-center checkbox-background");
                        __builder2.OpenElement(196, "input");
                        __builder2.AddAttribute(197, "type", "radio");
                        // All radios share the name paymentMethod, so the browser allows only one
                        // to be selected at a time.
                        __builder2.AddAttribute(198, "name", "paymentMethod");
                        __builder2.AddAttribute(199, "value", item.FundId);
                        // Changing the radio reports the item's FundId through
                        // OnPaymentMethodChanged. A click separately stores the item's
                        // LastfourDigit in selectedBankDetail, so the two handlers update
                        // different fields.
                        __builder2.AddAttribute(200, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, () => OnPaymentMethodChanged(item.FundId)));
                        __builder2.AddAttribute(201, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => selectedBankDetail = item.LastfourDigit));
                        // The checked attribute is added only when selectedBankDetail equals this
                        // item's LastfourDigit; otherwise null is passed, which adds nothing. For
                        // example, with methods ending 1234 and 5678 and selectedBankDetail
                        // "5678", only the second radio renders checked. Two methods with the same
                        // last four digits would both get the attribute, and the browser keeps
                        // only the later one checked.
                        __builder2.AddMultipleAttributes(202, selectedBankDetail == item.LastfourDigit ? new Dictionary<string, object>()
                        {
                            {
                                "checked",
                                (object) "checked"
                            }
                        } : null);
                        __builder2.AddAttribute(203, "class", "me-2");
                        __builder2.CloseElement();
                        __builder2.CloseElement();
                        __builder2.AddMarkupContent(204, "\n                                                    ");
                        __builder2.OpenElement(205, "div");
                        __builder2.AddAttribute(206, "class", "col-md-11 p-3 row");
                        __builder2.OpenElement(207, "div");
                        __builder2.AddAttribute(208, "class", "col-md-4 col-sm-4");
                        __builder2.AddContent(209, item.BankDetail);
                        __builder2.CloseElement();
                        __builder2.AddMarkupContent(210, "\n                                                        ");
                        __builder2.OpenElement(211, "div");
                        __builder2.AddAttribute(212, "class", "col-md-3 col-sm-4");
                        __builder2.AddContent(213, item.LastfourDigit);
                        __builder2.CloseElement();
                        __builder2.AddMarkupContent(214, "\n                                                        ");
                        __builder2.OpenElement(215, "div");
                        __builder2.AddAttribute(216, "class", "col-md-4 col-sm-4");
                        // The expiration column passes ExpireDt through FormatExpiryDate. The
                        // confirmation step uses the same helper, so both screens show the same
                        // format.
                        __builder2.AddContent(217, FormatExpiryDate(item.ExpireDt));
                        __builder2.CloseElement();
                        __builder2.CloseElement();
                        __builder2.CloseElement();
                        __builder2.CloseElement();
                    }

                    __builder2.OpenElement(218, "div");
                    __builder2.AddAttribute(219, "class", "card-body");

                    // With QuadeToUser set, the add button is fixed markup with disabled and no
                    // handler. Otherwise a live button calls ManagePayment.
                    if (QuadeToUser)
                    {
                        __builder2.AddMarkupContent(220, "<span class=\"p-2\"><button class=\"btn btn-secondary\" disabled>Add new payment method</button></span>");
                    }
                    else
                    {
                        __builder2.OpenElement(221, "button");
                        __builder2.AddAttribute(222, "class", "btn btn-outline-primary mt-3 fw-semibold");
                        __builder2.AddAttribute(223, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ManagePayment()));
                        __builder2.AddContent(224, "Add new payment method");
                        __builder2.CloseElement();
                    }

                    __builder2.OpenElement(225, "div");
                    __builder2.AddAttribute(226, "class", "mt-3");
                    // The summary repeats the step-one figures: SelectedPoliciesAmountDue and
                    // selectedDate in the culture's short date format.
                    __builder2.AddMarkupContent(227, "<span>Total Amount:</span>\n                                                ");
                    __builder2.OpenElement(228, "span");
                    __builder2.AddAttribute(229, "class", "text-primary fw-semibold");
                    __builder2.AddContent(230, ConvertToCurrencyIfNotZero(SelectedPoliciesAmountDue));
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                    __builder2.AddMarkupContent(231, "\n                                            ");
                    __builder2.OpenElement(232, "div");
                    __builder2.AddAttribute(233, "class", "mt-1");
                    __builder2.AddMarkupContent(234, "<span>Scheduled Payment Date:</span>\n                                                ");
                    __builder2.OpenElement(235, "span");
                    __builder2.AddAttribute(236, "class", "text-primary fw-semibold");
                    __builder2.AddContent(237, selectedDate.ToShortDateString());
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                    __builder2.AddMarkupContent(238, "\n                                        ");
                    // The d-none class hides the whole email block, but it stays inside the
                    // EditForm. Its inputs still bind SchedulePolicyPay.Email, and any validation
                    // attributes on Email still take part in OnValidSubmit.
                    __builder2.OpenElement(239, "div");
                    __builder2.AddAttribute(240, "class", "mt-3 d-none");
                    __builder2.AddMarkupContent(241, "\n                                            Email Address\n                                            ");
                    __builder2.OpenElement(242, "div");
                    __builder2.AddAttribute(243, "class", "row-md-1 col-sm-6");
                    __builder2.OpenElement(244, "label");
                    // The label's for attribute is set from the Email value itself, not from the
                    // inputs' ids, "email" and "confirmemail".
                    __builder2.AddAttribute(245, "for", SchedulePolicyPay.Email);
                    __builder2.AddAttribute(246, "class", "form-label");
                    __builder2.AddContent(247, "Email");
                    __builder2.CloseElement();
                    __builder2.AddMarkupContent(248, "\n                                                ");
                    // InputText takes Value, ValueChanged and ValueExpression together. The
                    // expression identifies the field to the EditContext, so ValidationMessage can
                    // find its errors.
                    __builder2.OpenComponent<Microsoft.AspNetCore.Components.Forms.InputText>(249);
                    __builder2.AddComponentParameter(250, "class", "form-control");
                    __builder2.AddComponentParameter(251, "id", "email");
                    __builder2.AddComponentParameter(252, "Value", SchedulePolicyPay.Email);
                    __builder2.AddComponentParameter(253, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, __value => SchedulePolicyPay.Email = __value));
                    __builder2.AddComponentParameter(254, "ValueExpression", (System.Linq.Expressions.Expression<Func<string>>)(() => SchedulePolicyPay.Email));
                    __builder2.CloseComponent();
                    __builder2.AddMarkupContent(255, "\n                                                ");
                    __builder2.OpenComponent<Microsoft.AspNetCore.Components.Forms.ValidationMessage<string>>(256);
                    __builder2.AddAttribute(257, "role", "alert");
                    __builder2.AddAttribute(258, "class", "offset-sm-3 col-sm-8");
                    __builder2.AddComponentParameter(259, "For", (System.Linq.Expressions.Expression<Func<string>>)(() => SchedulePolicyPay.Email));
                    __builder2.CloseComponent();
                    __builder2.CloseElement();
                    __builder2.AddMarkupContent(260, "\n                                            ");
                    __builder2.OpenElement(261, "div");
                    __builder2.AddAttribute(262, "class", "row-md-1 col-sm-6");
                    __builder2.OpenElement(263, "label");
                    __builder2.AddAttribute(264, "for", SchedulePolicyPay.Email);
                    __builder2.AddAttribute(265, "class", "form-label");
                    __builder2.AddContent(266, "Confirm email");
                    __builder2.CloseElement();
                    __builder2.AddMarkupContent(267, "\n                                                ");
                    // The confirm input binds the same SchedulePolicyPay.Email property as the
                    // first one, so typing in either box overwrites the single value both display.
                    __builder2.OpenComponent<Microsoft.AspNetCore.Components.Forms.InputText>(268);
                    __builder2.AddComponentParameter(269, "class", "form-control");
                    __builder2.AddComponentParameter(270, "id", "confirmemail");
                    __builder2.AddComponentParameter(271, "Value", SchedulePolicyPay.Email);
                    __builder2.AddComponentParameter(272, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, __value => SchedulePolicyPay.Email = __value));
                    __builder2.AddComponentParameter(273, "ValueExpression", (System.Linq.Expressions.Expression<Func<string>>)(() => SchedulePolicyPay.Email));
                    __builder2.CloseComponent();
                    __builder2.AddMarkupContent(274, "\n                                                ");
                    __builder2.OpenComponent<Microsoft.AspNetCore.Components.Forms.ValidationMessage<string>>(275);
                    __builder2.AddAttribute(276, "role", "alert");
                    __builder2.AddAttribute(277, "class", "offset-sm-3 col-sm-8");
                    __builder2.AddComponentParameter(278, "For", (System.Linq.Expressions.Expression<Func<string>>)(() => SchedulePolicyPay.Email));
                    __builder2.CloseComponent();
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                    __builder2.AddMarkupContent(279, "\n                                    ");
                    __builder2.OpenElement(280, "div");
                    __builder2.AddAttribute(281, "class", "mt-2 text-end card-footer");
                    __builder2.OpenElement(282, "button");
                    __builder2.AddAttribute(283, "type", "button");
                    __builder2.AddAttribute(284, "class", "btn btn-lg btn btn-lg me-3 bg-white border-black");
                    // Back is a plain button inside the EditForm. The click handler moves to
                    // selectPolicies without submitting the form.
                    __builder2.AddAttribute(285, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ToggleScreens("selectPolicies")));
                    __builder2.AddContent(286, "Back");
                    __builder2.CloseElement();

                    // Continue is enabled only when schedulepaymentInfos holds at least one
                    // method. With none, it renders disabled, and the form cannot be submitted
                    // from this step.
                    if (schedulepaymentInfos.Count > 0)
                    {
                        __builder2.AddMarkupContent(287, "<button type=\"submit\" class=\"btn btn-lg btn-secondary\">Continue</button>");
                    }
                    else
                    {
                        __builder2.AddMarkupContent(288, "<button type=\"submit\" disabled class=\"btn btn-lg btn-secondary\">Continue</button>");
                    }

                    __builder2.CloseElement();
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                }
                ));
                __builder.CloseComponent();
                __builder.CloseElement();
                __builder.CloseElement();
            }

            // Closes the Payment-method container, so the confirmation section below sits outside
            // both captured divs.
            __builder.CloseElement();

            // Step three, the review of method, date and amounts before submitting, is emitted
            // only while ConfirmPayment is true. It reads SelectedForPolicyPay throughout.
            if (ConfirmPayment)
            {
                __builder.OpenElement(289, "div");
                __builder.OpenElement(290, "section");
                __builder.OpenElement(291, "div");
                __builder.OpenElement(292, "div");
                __builder.OpenElement(293, "div");
                __builder.AddAttribute(294, "class", "card");
                __builder.AddMarkupContent(295, "<div class=\"custom-card-header\"><h3 class=\"text-primary\">Confirm your payment details</h3></div>\n                                ");
                __builder.OpenElement(296, "div");
                __builder.AddAttribute(297, "class", "card-body");
                __builder.OpenElement(298, "div");
                __builder.AddAttribute(299, "class", "card-body");
                __builder.AddMarkupContent(300, "<p class=\"text-primary\">Check the details are correct, then use the ‘Submit payment’ button at the bottom of the page to confirm your payment.</p>\n\n                                        ");
                __builder.OpenElement(301, "div");
                __builder.AddAttribute(302, "class", "row");
                __builder.OpenElement(303, "div");
                __builder.AddAttribute(304, "class", "col-md-6");
                __builder.AddMarkupContent(305, "<span class=\"fw-bold\">Payment method</span>");

                // The layout depends on an exact match of BankAccType to "Bank". Any other value,
                // including null or a different case, takes the card layout, which shows
                // BankAccType as the payment type together with last four digits and expiry.
                if (SelectedForPolicyPay.BankAccType == "Bank")
                {
                    __builder.OpenElement(306, "div");
                    __builder.AddAttribute(307, "class", "form-group");
                    __builder.AddMarkupContent(308, "<label class=\"fw-semibold\">Bank Name:</label>\n                                                        ");
                    __builder.OpenElement(309, "span");
                    __builder.AddContent(310, SelectedForPolicyPay.BankName);
                    __builder.CloseElement();
                    __builder.CloseElement();
                    __builder.AddMarkupContent(311, "\n                                                    ");
                    __builder.OpenElement(312, "div");
                    __builder.AddAttribute(313, "class", "form-group");
                    __builder.AddMarkupContent(314, "<label class=\"fw-semibold\">Account Number:</label>\n                                                        ");
                    __builder.OpenElement(315, "span");
                    __builder.AddContent(316, SelectedForPolicyPay.LastfourDigit);
                    __builder.CloseElement();
                    __builder.CloseElement();
                    __builder.AddMarkupContent(317, "\n                                                    ");
                    __builder.OpenElement(318, "div");
                    __builder.AddAttribute(319, "class", "form-group");
                    __builder.AddMarkupContent(320, "<label class=\"fw-semibold\">Account Type:</label>\n                                                        ");
                    __builder.OpenElement(321, "span");
                    __builder.AddContent(322, SelectedForPolicyPay.AccountType);
                    __builder.CloseElement();
                    __builder.CloseElement();
                }
                else
                {
                    __builder.OpenElement(323, "div");
                    __builder.AddAttribute(324, "class", "form-group");
                    __builder.AddMarkupContent(325, "<label class=\"fw-semibold\">Payment type:</label>\n                                                        ");
                    __builder.OpenElement(326, "span");
                    __builder.AddContent(327, SelectedForPolicyPay.BankAccType);
                    __builder.CloseElement();
                    __builder.CloseElement();
                    __builder.AddMarkupContent(328, "\n                                                    ");
                    __builder.OpenElement(329, "div");
                    __builder.AddAttribute(330, "class", "form-group");
                    __builder.AddMarkupContent(331, "<label class=\"fw-semibold\">Number ending in:</label>\n                                                        ");
                    __builder.OpenElement(332, "span");
                    __builder.AddContent(333, SelectedForPolicyPay.LastfourDigit);
                    __builder.CloseElement();
                    __builder.CloseElement();
                    __builder.AddMarkupContent(334, "\n                                                    ");
                    __builder.OpenElement(335, "div");
                    __builder.AddAttribute(336, "class", "form-group");
                    __builder.AddMarkupContent(337, "<label class=\"fw-semibold\">Expiration date:</label>\n                                                        ");
                    __builder.OpenElement(338, "span");
                    __builder.AddContent(339, FormatExpiryDate(SelectedForPolicyPay.ExpireDt));
                    __builder.CloseElement();
                    __builder.CloseElement();
                }

                __builder.AddMarkupContent(340, "<br>\n                                                ");
                __builder.OpenElement(341, "div");
                __builder.AddAttribute(342, "class", "form-group col-md-6");
                __builder.AddMarkupContent(343, "<label class=\"fw-bold\">Scheduled payment date:</label>\n                                                    ");
                __builder.OpenElement(344, "span");
                // The custom pattern MM/dd/yyyy has no culture argument, so each "/" becomes the
                // current culture's date separator. The month-day-year order stays fixed, for
                // example 03/07 style, unlike ToShortDateString elsewhere.
                __builder.AddContent(345, selectedDate.ToString("MM/dd/yyyy"));
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.AddMarkupContent(346, "\n                                                <br>\n                                                ");
                __builder.OpenElement(347, "div");
                __builder.AddAttribute(348, "class", "form-group");
                __builder.AddMarkupContent(349, "<label class=\"fw-bold\">Payment details:</label>\n                                                    <br>\n                                                    ");
                __builder.AddMarkupContent(350, "<label class=\"fw-semibold\">Amount due:</label>\n                                                    ");
                __builder.OpenElement(351, "span");
                __builder.AddContent(352, ConvertToCurrencyIfNotZero(SelectedPoliciesAmountDue));
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.AddMarkupContent(353, "\n\n\t\t\t\t\t\t\t\t\t\t");
                __builder.OpenElement(354, "div");
                __builder.AddAttribute(355, "class", "row");
                __builder.OpenElement(356, "div");
                __builder.AddAttribute(357, "class", "col-12");
                __builder.OpenElement(358, "div");
                __builder.AddAttribute(359, "class", "row fw-semibold");
                __builder.OpenElement(360, "p");
                __builder.AddAttribute(361, "class", "fw-semibold");

                __builder.AddMarkupContent(362, "\n\t\t\t\t\t\t\t\t\t\t\t\t\t\tThird party card processing fee:\n\t\t\t\t\t\t\t\t\t\t\t\t\t\t");

                __builder.OpenElement(363, "span");
                __builder.AddAttribute(364, "class", "fw-normal");
                // The processing fee line appears for every payment method, whatever value
                // CalculateTotalProcessingFee returns for it.
                __builder.AddContent(365, ConvertToCurrencyIfNotZero(CalculateTotalProcessingFee()));
                __builder.CloseElement();

                __builder.CloseElement();
                __builder.CloseElement();
                __builder.AddMarkupContent(366, "\n\t\t\t\t\t\t\t\t\t\t\t\t");

                __builder.OpenElement(367, "div");
                __builder.AddAttribute(368, "class", "form-group");
                __builder.AddMarkupContent(369, "<label class=\"fw-bold\">Total Payment amount:</label>\n\t\t\t\t\t\t\t\t\t\t\t\t\t");

                __builder.OpenElement(370, "span");
                __builder.AddAttribute(371, "class", "text-secondary fw-semibold");

                // The total depends on the method. For a "Bank" account, or when IsEdelivery is
                // set, it is SelectedPoliciesAmountDue with no fee. Otherwise it is the sum of
                // TotalAmountWithFee over paymentDetailsModel. For example, rows of 100.00 and
                // 50.00 give 150.00, and an empty list gives 0.
                if (SelectedForPolicyPay.BankAccType == "Bank" || IsEdelivery)
                {

                    __builder.AddContent(372, ConvertToCurrencyIfNotZero(SelectedPoliciesAmountDue));
                }
                else
                {

                    __builder.AddContent(373, ConvertToCurrencyIfNotZero(paymentDetailsModel.Sum(o => o.TotalAmountWithFee)));
                }

                __builder.CloseElement();

                __builder.CloseElement();
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.AddMarkupContent(374, "\n\t\t\t\t\t\t\t\t\t\t<br>\n\t\t\t\t\t\t\t\t\t\t");
                __builder.AddMarkupContent(375, "<div class=\"row\"><p><strong>Note:</strong> Payments submitted after 9:30 PM ET will be processed on the following business day.</p></div>");
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.AddMarkupContent(376, "\n\t\t\t\t\t\t\t\t");
                __builder.OpenElement(377, "div");
                __builder.AddAttribute(378, "class", "card-footer text-end mt-2");
                __builder.OpenElement(379, "button");
                __builder.AddAttribute(380, "class", "btn btn-lg btn btn-lg me-3 bg-white border-black");
                // Back passes "SelectPaymentMethod" to the same ToggleScreens handler that the
                // forward buttons use. The section name string is the only thing that tells the
                // calls apart.
                __builder.AddAttribute(381, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ToggleScreens("SelectPaymentMethod")));
                __builder.AddContent(382, "Back");
                __builder.CloseElement();

                // With QuadeToUser set, Submit is fixed disabled markup with no handler. Otherwise
                // it is a live button whose disabled state follows disableSubmit.
                if (QuadeToUser)
                {
                    __builder.AddMarkupContent(383, "<span class=\"p-2\"><button class=\"btn btn-secondary\" disabled>Submit payment</button></span>");
                }
                else
                {
                    __builder.OpenElement(384, "button");
                    __builder.AddAttribute(385, "class", "btn btn-lg btn-secondary");
                    __builder.AddAttribute(386, "disabled", disableSubmit);
                    // Submit payment also goes through ToggleScreens, with the name
                    // "SubmitPayment". What happens on submit depends entirely on that handler's
                    // handling of this string.
                    __builder.AddAttribute(387, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ToggleScreens("SubmitPayment")));
                    __builder.AddContent(388, "Submit payment");
                    __builder.CloseElement();
                }

                __builder.CloseElement();
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.CloseElement();
            }

            // The thank-you body picks one of three exclusive branches: IsSinglePayment first,
            // then selectedDate after CurrentDt, then selectedDate on or before it. The last two
            // conditions cover every date, so when IsSinglePayment is false exactly one of them
            // renders.
            if (ThanksScreen)
            {
                __builder.OpenElement(389, "section");
                __builder.OpenElement(390, "div");
                __builder.OpenElement(391, "div");
                __builder.AddAttribute(392, "class", "row");
                __builder.OpenElement(393, "div");
                __builder.AddAttribute(394, "class", "col-md-12");
                __builder.OpenElement(395, "div");
                __builder.AddAttribute(396, "class", "col-md-8 offset-md-3");

                // On the single-payment path, the heading depends on IsEdelivery. The text names
                // selectedBankDetail, which is set by clicking a radio in step two.
                if (IsSinglePayment)
                {

                    if (IsEdelivery)
                    {

                        __builder.AddMarkupContent(397, "<h3 class=\"text-primary\">Your Transaction is complete!</h3>");
                    }
                    else
                    {

                        __builder.AddMarkupContent(398, "<h3 class=\"text-primary\">Thank you</h3>");
                    }

                    __builder.AddMarkupContent(399, "<br>\n\t\t\t\t\t\t\t\t\t");
                    __builder.OpenElement(400, "p");
                    __builder.AddMarkupContent(401, "\n\t\t\t\t\t\t\t\t\t\tYou have authorized  ");

                    // The company name comes from GlobalVariables.CorporateIdentity, so every
                    // project shows its own short name in the same sentence.
                    __builder.AddContent(402, GlobalVariables.CorporateIdentity.CompanyShortName);

                    __builder.AddMarkupContent(403, " to initiate payment from your account\n\t\t\t\t\t\t\t\t\t\tending in ");

                    __builder.AddContent(404, selectedBankDetail);

                    __builder.AddMarkupContent(405, "\n\t\t\t\t\t\t\t\t\t\ton ");
                    __builder.OpenElement(406, "b");

                    __builder.AddContent(407, selectedDate.ToShortDateString());

                    __builder.CloseElement();
                    __builder.AddMarkupContent(408, " in the amount of\n\t\t\t\t\t\t\t\t\t\t");
                    __builder.OpenElement(409, "b");

                    // The amount follows a fixed order. PayingOnline wins and shows TotalPaidAmt
                    // converted to double. Otherwise a "Bank" account or e-delivery uses one
                    // GetAmountDue form, and every other case uses the other. The same order
                    // repeats in the two date branches below.
                    if (PayingOnline)
                    {

                        __builder.AddContent(410, ConvertToCurrencyIfNotZero(Convert.ToDouble(TotalPaidAmt)));
                    }
                    else if (SelectedForPolicyPay.BankAccType == "Bank" || IsEdelivery)
                    {

                        // GetAmountDue's argument appears to pick between the plain and
                        // fee-inclusive amount. The single-payment path passes false for a bank
                        // account or e-delivery, like the other two branches.
                        __builder.AddContent(411, GetAmountDue(false));
                    }
                    else
                    {

                        __builder.AddContent(412, GetAmountDue(true));
                    }

                    __builder.CloseElement();

                    __builder.AddMarkupContent(413, ".\n\t\t\t\t\t\t\t\t\t");
                    __builder.CloseElement();
                    __builder.AddMarkupContent(414, "\n\t\t\t\t\t\t\t\t\t");
                    __builder.OpenElement(415, "p");
                    __builder.AddMarkupContent(416, "\n\t\t\t\t\t\t\t\t\t\tYour confirmation number is ");

                    // The single-payment text shows one transaction id from
                    // PaymentConfirmationTransId. The same-day branch lists every entry of
                    // PaymentConfirmation instead.
                    __builder.AddContent(417, PaymentConfirmationTransId);

                    __builder.AddMarkupContent(418, " and an email will be sent to the address you provided once payment has been processed.\n\t\t\t\t\t\t\t\t\t");
                    __builder.CloseElement();
                    __builder.AddMarkupContent(419, "\n\t\t\t\t\t\t\t\t\t");
                    __builder.OpenElement(420, "p");
                    __builder.AddMarkupContent(421, "\n\t\t\t\t\t\t\t\t\t\tIf you have any any questions regarding your payment,  please contact customer service at ");
                    __builder.OpenElement(422, "a");
                    // The tel: and mailto: links are built by putting the contact values directly
                    // after the scheme, so any spaces or punctuation in the stored phone number
                    // end up in the link as they are.
                    __builder.AddAttribute(423, "href", "tel:" + GlobalVariables.ContactInfo.CustomerServicePhone);

                    __builder.AddContent(424, GlobalVariables.ContactInfo.CustomerServicePhone);

                    __builder.CloseElement();
                    __builder.AddMarkupContent(425, "\n\t\t\t\t\t\t\t\t\t\tor ");
                    __builder.OpenElement(426, "a");
                    __builder.AddAttribute(427, "href", "mailto:" + GlobalVariables.ContactInfo.CustomerServiceEmail);

                    __builder.AddContent(428, GlobalVariables.ContactInfo.CustomerServiceEmail);

                    __builder.CloseElement();
                    __builder.CloseElement();

                    if (IsEdelivery)
                    {

                        // The follow-up content differs by project. Acuity shows either a prompt
                        // to sign pending documents or the CymeTiaCard with the paperless
                        // note. Illinois always shows the note and adds a sign link when documents
                        // are pending. Other projects show nothing extra.
                        if (GlobalVariables.CurrentProject == WasmProject.Acuity)
                        {

                            // eDeliveryDetails is read only inside the IsEdelivery branches for
                            // the two named projects, so it needs to be non-null only when those
                            // branches run.
                            if (eDeliveryDetails.HasPendingEdelivery)
                            {

                                __builder.AddMarkupContent(429, "<div class=\"card-sign-documents-edelivery mt-4\"><p><strong>You have additional documents to sign</strong><br>\n\t\t\t\t\t\t\t\t\t\t\t\t\t\tPlease use the button below to view and sign the rest of your documents.\n\t\t\t\t\t\t\t\t\t\t\t\t\t</p>\n\t\t\t\t\t\t\t\t\t\t\t\t\t<div class=\"mt-3\"><a href=\"/Delivery\" class=\"btn btn-secondary\">View and sign now</a></div></div>");
                            }
                            else
                            {

                                __builder.OpenElement(430, "div");
                                __builder.AddAttribute(431, "class", "mt-4");
                                // CymeTiaCard gets ContentVersion 1 and registrationLink. The same
                                // pair is passed on the same-day path below.
                                __builder.OpenComponent<My.AppMain.Components.CymeTiaCard>(432);
                                __builder.AddComponentParameter(433, "ContentVersion", 1);
                                __builder.AddComponentParameter(434, "RegistrationLink", registrationLink);
                                __builder.CloseComponent();
                                __builder.CloseElement();


                                __builder.AddMarkupContent(435, "\n\t\t\t\t\t\t\t\t\t\t\t\t<br>\n\t\t\t\t\t\t\t\t\t\t\t\t");
                                __builder.AddMarkupContent(436, "<p>\n\t\t\t\t\t\t\t\t\t\t\t\t\tFor your convenience we offer electronic billing and text message reminders. If you would like to\n\t\t\t\t\t\t\t\t\t\t\t\t\treceive email notifications and view your future bills online,\n\t\t\t\t\t\t\t\t\t\t\t\t\tselect My Account > Paperless settings from the navigation. To opt in to text messaging, please <a href=\"/contact-preferences\">visit the communications preference page.</a></p>");
                            }
                        }
                        else if (GlobalVariables.CurrentProject == WasmProject.Illinois)
                        {

                            __builder.AddMarkupContent(437, "<p>\n\t\t\t\t\t\t\t\t\t\t\t\tFor your convenience we offer electronic billing and text message reminders. If you would like to\n\t\t\t\t\t\t\t\t\t\t\t\treceive email notifications and view your future bills online,\n\t\t\t\t\t\t\t\t\t\t\t\tselect My Account > Paperless settings from the navigation. To opt in to text messaging, please <a href=\"/contact-preferences\">visit the communications preference page.</a></p>");

                            if (eDeliveryDetails.HasPendingEdelivery)
                            {

                                __builder.AddMarkupContent(438, "<p>You have additional documents to sign.  Please <a href=\"/Delivery\">click here</a> to view and sign.</p>");
                            }
                        }
                    }
                }
                else if (selectedDate.Date > CurrentDt.Date)
                {

                    // Future-dated branch, taken when selectedDate's date is later than
                    // CurrentDt's; .Date drops the time of day from both. For example, a payment
                    // picked for tomorrow lands here, and one picked for today falls to the next
                    // branch.
                    if (IsEdelivery)
                    {

                        __builder.AddMarkupContent(439, "<h3 class=\"text-primary\">Your Transaction is complete!</h3>");
                    }
                    else
                    {

                        __builder.AddMarkupContent(440, "<h3 class=\"text-primary\">Thank you</h3>");
                    }

                    __builder.AddMarkupContent(441, "<br>\n\t\t\t\t\t\t\t\t\t");
                    __builder.OpenElement(442, "p");
                    __builder.AddMarkupContent(443, "\n\t\t\t\t\t\t\t\t\t\tThank you for your payment request. You have authorized an electronic debit from your account ending in ");

                    // This branch always names SelectedForPolicyPay.LastfourDigit for the account,
                    // whatever PayingOnline is. Only the amount below checks PayingOnline.
                    __builder.AddContent(444, SelectedForPolicyPay.LastfourDigit);

                    __builder.AddContent(445, ", payable to ");

                    __builder.AddContent(446, GlobalVariables.CorporateIdentity.CompanyShortName);

                    __builder.AddContent(447, " on ");
                    __builder.OpenElement(448, "b");
                    // The nobr element keeps the date from wrapping across lines inside the
                    // sentence.
                    __builder.OpenElement(449, "nobr");

                    __builder.AddContent(450, selectedDate.ToShortDateString());

                    __builder.CloseElement();
                    __builder.CloseElement();
                    __builder.AddMarkupContent(451, " in the amount of\n\t\t\t\t\t\t\t\t\t\t");
                    __builder.OpenElement(452, "b");

                    if (PayingOnline)
                    {

                        __builder.AddContent(453, ConvertToCurrencyIfNotZero(Convert.ToDouble(TotalPaidAmt)));
                    }
                    else if (SelectedForPolicyPay.BankAccType == "Bank" || IsEdelivery)
                    {

                        __builder.AddContent(454, GetAmountDue(false));
                    }
                    else
                    {

                        __builder.AddContent(455, GetAmountDue(true));
                    }

                    __builder.CloseElement();

                    __builder.AddMarkupContent(456, ".\n                                    ");
                    __builder.CloseElement();
                    __builder.AddMarkupContent(457, "\n                                    ");
                    __builder.AddMarkupContent(458, "<p>\n                                        A confirmation will be sent to the email address associated with your account once the payment has processed.\n                                    </p>\n                                    ");
                    __builder.OpenElement(459, "p");
                    __builder.AddMarkupContent(460, "\n                                        If you have any questions regarding your payment, please contact customer service at ");
                    __builder.OpenElement(461, "a");
                    __builder.AddAttribute(462, "href", "tel:" + GlobalVariables.ContactInfo.CustomerServicePhone);

                    __builder.AddContent(463, GlobalVariables.ContactInfo.CustomerServicePhone);

                    __builder.CloseElement();
                    __builder.AddMarkupContent(464, "\n                                        or ");
                    __builder.OpenElement(465, "a");
                    __builder.AddAttribute(466, "href", "mailto:" + GlobalVariables.ContactInfo.CustomerServiceEmail);

                    __builder.AddContent(467, GlobalVariables.ContactInfo.CustomerServiceEmail);

                    __builder.CloseElement();
                    __builder.AddMarkupContent(468, ".\n                                    ");
                    __builder.CloseElement();
                }
                else if (selectedDate.Date <= CurrentDt.Date)
                {

                    // On the same-day path, a heading appears only when IsEdelivery is set.
                    // Without e-delivery, the text starts directly with the paragraph and has no
                    // "Thank you" heading.
                    if (IsEdelivery)
                    {

                        __builder.AddMarkupContent(469, "<h3 class=\"text-primary\">Your Transaction is complete!</h3>");
                    }

                    __builder.OpenElement(470, "p");
                    __builder.AddMarkupContent(471, "\n                                        Thank you for your payment request. You have authorized ");

                    __builder.AddContent(472, GlobalVariables.CorporateIdentity.CompanyShortName);

                    __builder.AddContent(473, " to initiate payment on ");
                    __builder.OpenElement(474, "b");

                    __builder.AddContent(475, selectedDate.ToShortDateString());

                    __builder.CloseElement();
                    __builder.AddMarkupContent(476, "\n                                        from your account ending in ");

                    // The account digits come from selectedBankDetail when PayingOnline is set,
                    // and from SelectedForPolicyPay otherwise.
                    if (PayingOnline)
                    {

                        __builder.AddContent(477, selectedBankDetail);
                    }
                    else
                    {

                        __builder.AddContent(478, SelectedForPolicyPay.LastfourDigit);
                    }

                    __builder.AddMarkupContent(479, " , in the amount of\n                                        ");
                    __builder.OpenElement(480, "b");

                    if (PayingOnline)
                    {

                        __builder.AddContent(481, ConvertToCurrencyIfNotZero(Convert.ToDouble(TotalPaidAmt)));
                    }
                    else if (SelectedForPolicyPay.BankAccType == "Bank" || IsEdelivery)
                    {

                        __builder.AddContent(482, GetAmountDue(false));
                    }
                    else
                    {

                        __builder.AddContent(483, GetAmountDue(true));
                    }

                    __builder.CloseElement();
                    __builder.CloseElement();
                    __builder.AddMarkupContent(484, "\n                                    ");
                    __builder.OpenElement(485, "p");
                    __builder.AddMarkupContent(486, "\n                                        Your confirmation ");

                    // confirmationMsg supplies the wording before the list of numbers, so its text
                    // has to fit whether one or several numbers follow.
                    __builder.AddContent(487, confirmationMsg);

                    __builder.AddContent(488, " ");
                    __builder.OpenElement(489, "b");

                    // Joins the confirmation numbers, adding the comma field only between entries.
                    // For example, three entries give A, comma, B, comma, C; one entry adds no
                    // separator; an empty list leaves just the trailing period. The sequence
                    // numbers 490 and 491 repeat on every pass, which the diff accepts inside a
                    // loop.
                    for (int i = 0; i < PaymentConfirmation.Count; i++)
                    {

                        __builder.AddContent(490, PaymentConfirmation[i].ConfirmationNo);

                        if (i < PaymentConfirmation.Count - 1)
                        {

                            __builder.AddContent(491, comma);
                        }
                    }

                    __builder.AddMarkupContent(492, ".\n                                        ");
                    __builder.CloseElement();
                    __builder.AddMarkupContent(493, "\n                                        A confirmation will be sent to the email address associated with your account once the payment has processed.\n                                    ");
                    __builder.CloseElement();
                    __builder.AddMarkupContent(494, "\n                                    ");
                    __builder.OpenElement(495, "p");
                    __builder.AddMarkupContent(496, "\n                                        If you have any questions regarding your payment, please contact customer service at ");
                    __builder.OpenElement(497, "a");
                    __builder.AddAttribute(498, "href", "tel:" + GlobalVariables.ContactInfo.CustomerServicePhone);

                    __builder.AddContent(499, GlobalVariables.ContactInfo.CustomerServicePhone);

                    __builder.CloseElement();
                    __builder.AddMarkupContent(500, "\n                                        or ");
                    __builder.OpenElement(501, "a");
                    __builder.AddAttribute(502, "href", "mailto:" + GlobalVariables.ContactInfo.CustomerServiceEmail);

                    __builder.AddContent(503, GlobalVariables.ContactInfo.CustomerServiceEmail);

                    __builder.CloseElement();
                    __builder.CloseElement();

                    // Only Acuity gets the CymeTiaCard on the same-day path. The paperless
                    // note follows for every project when e-delivery is set, regardless of pending
                    // documents.
                    if (IsEdelivery)
                    {

                        if (GlobalVariables.CurrentProject == WasmProject.Acuity)
                        {
                            __builder.OpenComponent<My.AppMain.Components.CymeTiaCard>(504);
                            __builder.AddComponentParameter(505, "ContentVersion", 1);
                            __builder.AddComponentParameter(506, "RegistrationLink", registrationLink);
                            __builder.CloseComponent();
                            __builder.AddMarkupContent(507, "\n                                            <br>");
                        }

                        __builder.AddMarkupContent(508, "<p>\n                                            For your convenience we offer electronic billing and text message reminders. If you would like to\n                                            receive email notifications and view your future bills online,\n                                            select My Account > Paperless settings from the navigation. To opt in to text messaging, please <a href=\"/contact-preferences\">visit the communications preference page.</a></p>");
                    }
                }

                // These five closes end the row and column divs opened at the start of the
                // ThanksScreen section, in reverse order of opening.
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.CloseElement();
            }
        }

        // Closes the page-container div. The call is reached on both the loading and the loaded
        // paths, which keeps the tree balanced either way.
        __builder.CloseElement();
    }
}
