/*
 * Renders the authenticated "my policies" page as a Blazor component that writes its render tree
 * directly. BuildRenderTree picks one of three states. If summaries are loaded, the policies are
 * drawn; if loading has finished with no summaries, a contact message is shown; if it is still
 * loading, only the header and an empty container appear. With summaries, the current project
 * chooses a card layout (BuildLifeCards, BuildAnnuityCards) or a row layout (BuildLifeRows,
 * BuildAnnuityRows). Both layouts split PolicySummaries by type code, join each summary to its
 * PolicyDashboardDetail by ID, and end with the shared pending-note and footnote helpers. Helpers
 * that take a base sequence number use a fixed block of numbers after it, and BuildFootnotes reads
 * the anyBillingRestricted flag that BuildLifeRows sets, so it has to run after the rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using BlazorApplicationInsights;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Authorization;
using My.AppMain.Components;
using My.Shared.Models;
using My.Shared.Infrastructure;
using System.Web;
namespace My.AppMain.Pages
{
    /// <summary>
    /// Authorize keeps unauthenticated users off this page when routing is authorization-aware, and
    /// Route binds it to the /my-policies path; what the page shows comes from state it reads but
    /// does not declare, such as PolicySummaries, PolicyDetails and doneLoading.
    /// </summary>
    [Authorize, Route("/my-policies")]
    public class MyPolicies : MyPoliciesBase
    {
        /// <summary>
        /// Blazor calls this on every render and diffs the result against the previous tree by
        /// sequence number, so each source position must emit the same number every time; that is
        /// why numbers are literal constants and helpers receive fixed base values instead of
        /// counting from the data.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            // The header component is emitted first in every state, including while data is still
            // loading, so the page title is present before PolicySummaries exists.
            __builder.OpenComponent<PageGnome>(0);
            __builder.AddComponentParameter(1, "PageTitle", this.MyPolicies);
            // Title is passed as a RenderFragment whose own builder writes the same MyPolicies
            // text; sequence 3 belongs to that fragment's frame list, not to the page's numbering.
            __builder.AddAttribute(2, "Title", (RenderFragment)(title => title.AddContent(3, this.MyPolicies)));
            // Gnome holds the PageGnome instance only once this render has been applied, so code
            // that reads Gnome before the first render completes still sees its earlier value.
            __builder.AddComponentReferenceCapture(4, component => Gnome = (PageGnome)component);
            __builder.CloseComponent();
            __builder.AddMarkupContent(5, "\n\n");
            __builder.OpenElement(6, "div");
            __builder.AddAttribute(7, "class", "page-container");
            // A null PolicySummaries means either still loading or finished without data;
            // doneLoading below separates the two, and when both are false the page shows only the
            // header and an empty page-container div.
            if (PolicySummaries != null)
            {
                // BSPopper is rendered once, with no parameters, ahead of any policy markup and
                // only in the loaded state.
                __builder.OpenComponent<BSPopper>(8);
                __builder.CloseComponent();

                // isMainProject chooses both the payment sentence in the pending notice and the
                // whole layout: cards for the main project, rows for any other project.
                bool isMainProject = GlobalVariables.CurrentProject == WasmProject.AppMain;

                // The pending notice depends only on PolicyDetails, so it can appear even when no
                // summary is a life policy; HasPendingPolicy is evaluated again further down and
                // scans the list again each time.
                if (HasPendingPolicy())
                {
                    __builder.OpenElement(9, "p");
                    __builder.AddMarkupContent(10, "<strong>IMPORTANT:</strong> A\n                policy displayed in Pending status requires you to take action by completing, signing and returning any Delivery Requirements and or submitting a premium payment to\n                ");
                    // AddContent HTML-encodes the company name, while the surrounding
                    // AddMarkupContent strings go in as raw markup, so entities such as &ldquo; in
                    // them render as characters.
                    __builder.AddContent(11, GlobalVariables.CorporateIdentity.CompanyShortName);
                    __builder.AddMarkupContent(12, ". Please refer to the Welcome letter and the Summary of Outstanding Amendments or Forms page in the\n                policy package for additional details. Your policy package is located in the &ldquo;My Documents&rdquo; section of the website.\n            ");
                    __builder.CloseElement();
                    __builder.OpenElement(13, "ul");
                    if (isMainProject)
                    {
                        __builder.AddMarkupContent(14, "<li>All payments can be made either electronically on this website or mailed to us at the address listed on the payment stub.</li>");
                    }
                    else
                    {
                        __builder.AddMarkupContent(15, "<li>If payment has not been made, please print payment coupon found within policy contract.</li>");
                    }
                    __builder.CloseElement();
                }

                if (isMainProject)
                {
                    __builder.AddMarkupContent(16, "<h4 class=\"border-bottom mb-4 py-2 text-primary\">Policies</h4>");
                    // Sequence numbers in this branch run in blocks: BuildLifeCards uses 17–147,
                    // the heading 148, BuildPendingNote 149–152, BuildAnnuityCards 153–225 and
                    // BuildFootnotes 226–233, so no two positions share a number.
                    BuildLifeCards(__builder);
                    // NoPolicyExist is used as-is; the heading follows the life cards and does not
                    // depend on how many cards were drawn.
                    if (NoPolicyExist)
                    {
                        __builder.AddMarkupContent(148, "<h4 class=\"border-bottom mb-4 py-2 text-primary\">You do not have any active policies.</h4>");
                    }
                    if (HasPendingPolicy())
                    {
                        BuildPendingNote(__builder, 149);
                    }
                    BuildAnnuityCards(__builder);
                    BuildFootnotes(__builder, 226);
                }
                else
                {
                    // The row layout has its own blocks: BuildLifeRows 234–340, BuildPendingNote
                    // 347–350, BuildAnnuityRows 351–458 and BuildFootnotes 459–466, after which
                    // the no-data branch starts at 467.
                    BuildLifeRows(__builder);
                    if (HasPendingPolicy())
                    {
                        BuildPendingNote(__builder, 347);
                    }
                    BuildAnnuityRows(__builder);
                    BuildFootnotes(__builder, 459);
                }
            }
            else if (doneLoading)
            {
                // Reached only when loading has finished and PolicySummaries is still null; the
                // email is read once and used for both the mailto target and the visible text.
                string serviceEmail = GlobalVariables.ContactInfo.CustomerServiceEmail;
                __builder.OpenElement(467, "p");
                __builder.AddMarkupContent(468, "\n            If your policy is not listed, please contact customer service at ");
                __builder.AddContent(469, GlobalVariables.ContactInfo.CustomerServicePhone);
                __builder.AddMarkupContent(470, "\n            or email ");
                __builder.OpenElement(471, "a");
                // A null or empty email still produces a link, whose target is just mailto: with
                // nothing after it.
                __builder.AddAttribute(472, "href", "mailto:" + serviceEmail);
                __builder.AddContent(473, serviceEmail);
                __builder.CloseElement();
                __builder.CloseElement();
            }
            // Closes the page-container div opened before the three-way branch, so every path,
            // including the still-loading one, ends with balanced elements.
            __builder.CloseElement();
        }

        /// <summary>
        /// True when any detail's StatusCode starts with an upper-case P. A null PolicyDetails
        /// counts as no pending policy, but every StatusCode must be at least one character long,
        /// because Substring(0, 1) throws on an empty string and a null code throws as well.
        /// </summary>
        private bool HasPendingPolicy()
        {
            return PolicyDetails != null && PolicyDetails.Exists(p => p.StatusCode.Substring(0, 1) == "P");
        }

        /// <summary>
        /// Filters on the exact, case-sensitive type code ("L" or "A" on this page) and sorts
        /// ascending by PolicyID; OrderBy is stable, so summaries with equal IDs keep their source
        /// order. The query is lazy and reads PolicySummaries again each time it is enumerated.
        /// </summary>
        private IEnumerable<PolicySummary> SummariesOfType(string policyType)
        {
            return PolicySummaries.Where(p => p.PolicyType == policyType).OrderBy(p => p.PolicyID);
        }

        /// <summary>
        /// Joins a summary to its detail by ID and returns null when none matches, which every
        /// caller checks before using Beneficiaries or AgentInfo. PolicyDetails must not be null
        /// here, since FirstOrDefault throws on a null source, and if two details share an ID the
        /// first one wins.
        /// </summary>
        private PolicyDashboardDetail FindDetail(PolicySummary policy)
        {
            return PolicyDetails.FirstOrDefault(p => p.PolicyId == policy.PolicyID);
        }

        /// <summary>
        /// Keeps beneficiaries whose Description is exactly "Primary", compared case-sensitively;
        /// the card layouts and the life rows use this filter, while the annuity rows list every
        /// beneficiary. Beneficiaries must be non-null.
        /// </summary>
        private static IEnumerable<Beneficiary> PrimaryBeneficiaries(PolicyDashboardDetail detail)
        {
            return detail.Beneficiaries.Where(b => b.Description == "Primary");
        }

        /// <summary>
        /// Emits one bordered card per life policy, in PolicyID order. The left column holds the
        /// number, insured name, details link and an optional payment button; the right column has
        /// four figure boxes; a bottom strip holds beneficiary pills and an agent link. Every card
        /// reuses numbers 17–147, so Blazor matches cards by position, and inserting or removing a
        /// policy in the middle diffs each later card against a different policy.
        /// </summary>
        private void BuildLifeCards(RenderTreeBuilder builder)
        {
            foreach (PolicySummary policy in SummariesOfType("L"))
            {
                PolicyDashboardDetail detail = FindDetail(policy);
                string borderClass = "";
                string statusTextClass = "";
                string statusBoxClass = "";
                string coverageClass = "";
                // Only the exact Status text "Lapsed" turns on the warning styling; any other
                // value, including a different letter case, leaves all four classes empty. For a
                // lapsed policy, for example, the outer class becomes "border rounded mb-3 p-4
                // pb-0 dflex border-danger" and the coverage figure is struck through.
                bool lapsed = policy.Status == "Lapsed";
                if (lapsed)
                {
                    borderClass = "border-danger";
                    statusTextClass = "text-danger";
                    statusBoxClass = "bg-lapsed";
                    coverageClass = "text-decoration-line-through";
                }

                builder.OpenElement(17, "div");
                builder.AddAttribute(18, "class", "border rounded mb-3 p-4 pb-0 dflex " + borderClass);
                builder.OpenElement(19, "div");
                builder.AddAttribute(20, "class", "row");

                builder.OpenElement(21, "div");
                builder.AddAttribute(22, "class", "col-sm-12 col-md-6");
                builder.AddMarkupContent(23, "<div><h6 class=\"text-uppercase fw-800\"><small><img src=\"/images/file-alt.svg\" class=\"icon-sm\" alt=\"Document icon\"> Life Insurance</small></h6></div>\n                            ");
                builder.OpenElement(24, "div");
                builder.OpenElement(25, "h2");
                builder.AddAttribute(26, "class", "fw-semibold text-primary");
                builder.AddContent(27, "Policy #");
                builder.AddContent(28, policy.PolicyID);
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(29, "\n                            ");
                builder.OpenElement(30, "div");
                builder.AddAttribute(31, "class", "mt-2 mb-3");
                builder.AddContent(32, policy.InsuredName);
                if (lapsed)
                {
                    // The call-to-action with the customer service phone appears only on lapsed
                    // cards; the phone is both the visible text and the tel: target, so a null
                    // phone gives a link to tel: with no number.
                    string servicePhone = GlobalVariables.ContactInfo.CustomerServicePhone;
                    builder.OpenElement(33, "span");
                    builder.AddAttribute(34, "class", "text-danger border-start ps-2 ms-2");
                    builder.AddMarkupContent(35, "<i class=\"fa-solid fa-triangle-exclamation\"></i> Action required: call us at ");
                    builder.OpenElement(36, "a");
                    builder.AddAttribute(37, "href", "tel:" + servicePhone);
                    builder.AddAttribute(38, "class", "text-danger");
                    builder.AddContent(39, servicePhone);
                    builder.CloseElement();
                    builder.CloseElement();
                }
                builder.CloseElement();
                builder.AddMarkupContent(40, "\n                            ");
                builder.OpenElement(41, "div");
                // The ViewFullPolicy flag is checked for each card and chooses the in-app details
                // route or the WebForms page, whose query string is the bare ID rather than a
                // name=value pair; for ID 12345 this gives /policy-details/12345 or
                // WebForms/s/PolicyDetail?12345.
                string detailsHref = Features.FlagEnabled("ViewFullPolicy")
                    ? "/policy-details/" + policy.PolicyID
                    : "WebForms/s/PolicyDetail?" + policy.PolicyID;
                builder.OpenElement(42, "a");
                builder.AddAttribute(43, "href", detailsHref);
                builder.AddAttribute(44, "class", "btn btn-sm btn-secondary");
                // The visually-hidden span extends the link text for screen readers, so each "See
                // full details" link is announced with its own policy number while sighted users
                // see only the short label.
                builder.AddContent(45, "See full details ");
                builder.OpenElement(46, "span");
                builder.AddAttribute(47, "class", "visually-hidden");
                builder.AddContent(48, "for policy ");
                builder.AddContent(49, policy.PolicyID);
                builder.CloseElement();
                builder.CloseElement();
                // The result of CanPay for the amount due, the billing restriction and the
                // payment-allowed flag decides whether the button appears at all; the branches
                // below only choose its target and whether it is disabled.
                if (CanPay(policy.AmountDue, policy.RestrictBill, policy.PaymentAllowed))
                {
                    string payHref;
                    string payClass;
                    // QuadeToUser still sees the button, but it is disabled with href "#".
                    // aria-disabled is added at sequence 63 so that screen readers also treat it
                    // as inactive.
                    if (QuadeToUser)
                    {
                        payHref = "#";
                        payClass = "btn btn-sm btn-outline-primary disabled";
                    }
                    else if (Features.FlagEnabled("SchedulePayment"))
                    {
                        payHref = "/Schedule-Payment?policyId=" + policy.PolicyID;
                        payClass = "btn btn-sm btn-outline-primary";
                    }
                    else
                    {
                        payHref = "WebForms/s/SchedulePayment?PayNow=" + policy.PolicyID;
                        payClass = "btn btn-sm btn-outline-primary";
                    }
                    builder.OpenElement(58, "span");
                    builder.AddAttribute(59, "class", "p-2");
                    builder.OpenElement(60, "a");
                    builder.AddAttribute(61, "href", payHref);
                    builder.AddAttribute(62, "class", payClass);
                    if (QuadeToUser)
                    {
                        builder.AddAttribute(63, "aria-disabled", "true");
                    }
                    builder.AddContent(64, "Make a payment ");
                    builder.OpenElement(65, "span");
                    builder.AddAttribute(66, "class", "visually-hidden");
                    builder.AddContent(67, "for policy ");
                    builder.AddContent(68, policy.PolicyID);
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();
                }
                builder.CloseElement();
                builder.CloseElement();

                builder.AddMarkupContent(89, "\n                        ");
                // The figure boxes sit in a d-none d-md-block column, so on narrow screens a card
                // shows no coverage, amount, due date or status, and only the lapsed warning text
                // in the left column still marks a lapsed policy.
                builder.OpenElement(90, "div");
                builder.AddAttribute(91, "class", "col-md-6 d-none d-md-block");
                builder.OpenElement(92, "div");
                builder.AddAttribute(93, "class", "row");
                builder.OpenElement(94, "div");
                builder.AddAttribute(95, "class", "d-flex justify-content-end");

                builder.OpenElement(96, "div");
                builder.AddAttribute(97, "class", "flex-grow-0 p-3 bg-primaryLight text-primary text-center rounded");
                builder.AddMarkupContent(98, "<div class=\"text-nowrap fw-semibold\"><small>Coverage</small></div>\n                                        ");
                builder.OpenElement(99, "div");
                builder.AddAttribute(100, "class", "fw-800 policy-card-lg-txt " + coverageClass);
                // Coverage is formatted as currency for the current culture and then passed
                // through DecimalCheck; the life rows show the same FaceAmount in C format without
                // DecimalCheck.
                builder.AddContent(101, DecimalCheck(policy.FaceAmount.ToString("C")));
                builder.CloseElement();
                builder.CloseElement();

                builder.AddMarkupContent(102, "\n                                    ");
                builder.OpenElement(103, "div");
                builder.AddAttribute(104, "class", "flex-grow-0 p-3 ms-2 bg-primaryLight text-primary text-center rounded");
                builder.AddMarkupContent(105, "<div class=\"text-nowrap fw-semibold\"><small>Amount Due</small></div>\n                                        ");
                builder.OpenElement(106, "div");
                builder.AddAttribute(107, "class", "fw-800 policy-card-lg-txt");
                // Amount Due is a literal dollar sign followed by the value's default string form,
                // not the C format used for coverage, so the decimals shown follow the stored
                // value rather than the culture.
                builder.AddContent(108, "$");
                builder.AddContent(109, (object)policy.AmountDue);
                builder.CloseElement();
                builder.CloseElement();

                builder.AddMarkupContent(110, "\n                                    ");
                builder.OpenElement(111, "div");
                builder.AddAttribute(112, "class", "flex-grow-0 p-3 ms-2 bg-primaryLight text-primary text-center rounded");
                builder.AddMarkupContent(113, "<div class=\"text-nowrap fw-semibold\"><small>Payment Due</small></div>\n                                        ");
                builder.OpenElement(114, "div");
                builder.AddAttribute(115, "class", "fw-800 policy-card-lg-txt");
                // ToShortDateString uses the current culture's short date pattern, so the same
                // PremiumDueDate prints differently under different cultures.
                builder.AddContent(116, policy.PremiumDueDate.ToShortDateString());
                builder.CloseElement();
                builder.CloseElement();

                builder.AddMarkupContent(117, "\n                                    ");
                builder.OpenElement(118, "div");
                // statusBoxClass and statusTextClass give the lapsed background and red text to
                // the Status box only; the other three boxes keep one style.
                builder.AddAttribute(119, "class", "flex-grow-0 p-3 ms-2 bg-primaryLight text-primary text-center rounded " + statusBoxClass);
                builder.AddMarkupContent(120, "<div class=\"text-nowrap fw-semibold\"><small>Status</small></div>\n                                        ");
                builder.OpenElement(121, "div");
                builder.AddAttribute(122, "class", "fw-800 policy-card-lg-txt " + statusTextClass);
                builder.AddContent(123, policy.Status);
                builder.CloseElement();
                builder.CloseElement();

                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();

                builder.AddMarkupContent(124, "\n                    ");
                builder.OpenElement(125, "div");
                builder.AddAttribute(126, "class", "border-top mt-3 py-3 d-flex");
                builder.AddMarkupContent(127, "<div class=\"flex-grow-0\"><span class=\"fw-semibold text-primary me-2 fs-14\">Beneficiaries</span></div>\n                        ");
                builder.OpenElement(128, "div");
                builder.AddAttribute(129, "class", "flex-grow-1");
                // A summary with no matching detail still gets the Beneficiaries label, but its
                // pill container stays empty.
                if (detail != null)
                {
                    foreach (Beneficiary beneficiary in PrimaryBeneficiaries(detail))
                    {
                        builder.OpenElement(130, "div");
                        builder.AddAttribute(131, "class", "d-inline-flex badge rounded-pill bg-secondary p-2 justify-content-center mb-2 me-2");
                        builder.OpenElement(132, "div");
                        builder.AddAttribute(133, "title", beneficiary.Name);
                        builder.AddAttribute(134, "class", "align-content-center");
                        // The pill shows ConvertToPill of the name, while the title attribute
                        // carries the full name, so the complete name is available as a tooltip
                        // whatever ConvertToPill returns.
                        builder.AddContent(135, ConvertToPill(beneficiary.Name));
                        builder.CloseElement();
                        builder.CloseElement();
                    }
                }
                builder.CloseElement();
                builder.AddMarkupContent(136, "\n                        ");
                builder.OpenElement(137, "div");
                builder.AddAttribute(138, "class", "flex-grow-0 d-none d-md-block");
                builder.OpenElement(139, "div");
                builder.AddAttribute(140, "class", "fs-14 fw-semibold");
                builder.OpenElement(141, "a");
                // contact-my-agent is a relative link with no policy ID, so every card's agent
                // link leads to the same page; only the hidden text differs between policies.
                builder.AddAttribute(142, "href", "contact-my-agent");
                builder.AddContent(143, "Agent information ");
                builder.OpenElement(144, "span");
                builder.AddAttribute(145, "class", "visually-hidden");
                builder.AddContent(146, "for policy ");
                builder.AddContent(147, policy.PolicyID);
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }
        }

        /// <summary>
        /// Annuity cards follow the life-card structure with a 4/8 column split, three figure
        /// boxes, and no lapse styling or payment button. The details link here always targets the
        /// WebForms page, while the life cards and the annuity rows consult feature flags.
        /// </summary>
        private void BuildAnnuityCards(RenderTreeBuilder builder)
        {
            foreach (PolicySummary policy in SummariesOfType("A"))
            {
                PolicyDashboardDetail detail = FindDetail(policy);

                builder.OpenElement(153, "div");
                builder.AddAttribute(154, "class", "border rounded mb-3 p-3 pb-0 dflex");
                builder.OpenElement(155, "div");
                builder.AddAttribute(156, "class", "row");

                builder.OpenElement(157, "div");
                builder.AddAttribute(158, "class", "col-sm-12 col-md-4");
                builder.AddMarkupContent(159, "<div><h6 class=\"text-uppercase fw-800\"><small><img src=\"/images/file-alt.svg\" class=\"icon-sm\" alt=\"Document icon\"> Annuities</small></h6></div>\n                            ");
                builder.OpenElement(160, "div");
                builder.OpenElement(161, "h2");
                builder.AddAttribute(162, "class", "fw-semibold text-primary");
                builder.AddContent(163, "Annuity #");
                builder.AddContent(164, policy.PolicyID);
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(165, "\n                            ");
                builder.OpenElement(166, "div");
                builder.OpenElement(167, "a");
                builder.AddAttribute(168, "href", "WebForms/s/PolicyDetail?" + policy.PolicyID);
                builder.AddAttribute(169, "class", "btn btn-sm btn-secondary");
                builder.AddContent(170, "View full policy ");
                builder.OpenElement(171, "span");
                builder.AddAttribute(172, "class", "visually-hidden");
                builder.AddContent(173, "for policy ");
                builder.AddContent(174, policy.PolicyID);
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();

                builder.AddMarkupContent(175, "\n                        ");
                builder.OpenElement(176, "div");
                builder.AddAttribute(177, "class", "col-md-8 d-none d-md-block");
                builder.OpenElement(178, "div");
                builder.AddAttribute(179, "class", "row");
                builder.OpenElement(180, "div");
                builder.AddAttribute(181, "class", "d-flex justify-content-end");

                builder.OpenElement(182, "div");
                builder.AddAttribute(183, "class", "flex-grow-0 p-3 bg-primaryLight text-primary text-center rounded");
                builder.AddMarkupContent(184, "<div class=\"text-nowrap fw-semibold\"><small>Accumulated value *</small></div>\n                                        ");
                builder.OpenElement(185, "div");
                builder.AddAttribute(186, "class", "fw-800 policy-card-lg-txt");
                // The asterisk on the Accumulated value label is explained by BuildFootnotes only
                // when hasOnlyAnnuities is true.
                builder.AddContent(187, policy.FaceAmount.ToString("C"));
                builder.CloseElement();
                builder.CloseElement();

                builder.AddMarkupContent(188, "\n                                    ");
                builder.OpenElement(189, "div");
                builder.AddAttribute(190, "class", "flex-grow-0 p-3 ms-2 bg-primaryLight text-primary text-center rounded");
                builder.AddMarkupContent(191, "<div class=\"text-nowrap fw-semibold\"><small>Maturity date</small></div>\n                                        ");
                builder.OpenElement(192, "div");
                builder.AddAttribute(193, "class", "fw-800 policy-card-lg-txt");
                // Without a detail the maturity box is still drawn, but it is blank instead of
                // showing a date.
                builder.AddContent(194, detail != null ? detail.AnnuityMaturityDate.ToShortDateString() : string.Empty);
                builder.CloseElement();
                builder.CloseElement();

                builder.AddMarkupContent(195, "\n                                    ");
                builder.OpenElement(196, "div");
                builder.AddAttribute(197, "class", "flex-grow-0 p-3 ms-2 bg-primaryLight text-primary text-center rounded");
                builder.AddMarkupContent(198, "<div class=\"text-nowrap fw-semibold\"><small>Status</small></div>\n                                        ");
                builder.OpenElement(199, "div");
                builder.AddAttribute(200, "class", "fw-800 policy-card-lg-txt");
                builder.AddContent(201, policy.Status);
                builder.CloseElement();
                builder.CloseElement();

                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();

                builder.AddMarkupContent(202, "\n                    ");
                builder.OpenElement(203, "div");
                builder.AddAttribute(204, "class", "border-top mt-3 py-3 d-flex");
                builder.AddMarkupContent(205, "<div class=\"flex-grow-0\"><span class=\"fw-semibold text-primary me-2 fs-14\">Beneficiaries</span></div>\n                        ");
                builder.OpenElement(206, "div");
                builder.AddAttribute(207, "class", "flex-grow-1");
                if (detail != null)
                {
                    foreach (Beneficiary beneficiary in PrimaryBeneficiaries(detail))
                    {
                        builder.OpenElement(208, "div");
                        builder.AddAttribute(209, "class", "d-inline-flex badge rounded-pill bg-secondary p-2 justify-content-center mb-2 me-2");
                        builder.OpenElement(210, "div");
                        builder.AddAttribute(211, "title", beneficiary.Name);
                        builder.AddAttribute(212, "class", "align-content-center");
                        builder.AddContent(213, ConvertToPill(beneficiary.Name));
                        builder.CloseElement();
                        builder.CloseElement();
                    }
                }
                builder.CloseElement();
                builder.AddMarkupContent(214, "\n                        ");
                builder.OpenElement(215, "div");
                builder.AddAttribute(216, "class", "flex-grow-0 d-none d-md-block");
                builder.OpenElement(217, "div");
                builder.AddAttribute(218, "class", "fs-14 fw-semibold");
                builder.OpenElement(219, "a");
                builder.AddAttribute(220, "href", "contact-my-agent");
                builder.AddContent(221, "Agent information ");
                builder.OpenElement(222, "span");
                builder.AddAttribute(223, "class", "visually-hidden");
                builder.AddContent(224, "for policy ");
                builder.AddContent(225, policy.PolicyID);
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }
        }

        /// <summary>
        /// Emits the row layout for life policies. The first row holds number, insured name,
        /// coverage and plan; the second holds status, due date, amount and method; the third holds
        /// beneficiaries and agent; action buttons follow. A billing-restricted policy also sets
        /// anyBillingRestricted for the footnotes.
        /// </summary>
        private void BuildLifeRows(RenderTreeBuilder builder)
        {
            foreach (PolicySummary policy in SummariesOfType("L"))
            {
                PolicyDashboardDetail detail = FindDetail(policy);
                // noAmountDue needs a detail: with no matching detail it is false and the due
                // date, amount and method come from the summary. When it is true all three columns
                // show N/A and the billing check is skipped, so such a policy never sets
                // anyBillingRestricted.
                bool noAmountDue = detail != null && detail.AmountDueIsEmpty;
                string detailsHref = Features.FlagEnabled("ViewFullPolicy")
                    ? "/policy-details/" + policy.PolicyID
                    : "WebForms/s/PolicyDetail?" + policy.PolicyID;

                builder.OpenElement(234, "div");
                builder.AddAttribute(235, "class", "border-highlight bg-highlight mb-3 p-3");

                builder.OpenElement(236, "div");
                builder.AddAttribute(237, "class", "row mb-sm-2");
                builder.OpenElement(238, "div");
                builder.AddAttribute(239, "class", "col");
                builder.AddMarkupContent(240, "<span class=\"fw-bold\">Policy number</span>\n                            ");
                builder.OpenElement(241, "div");
                builder.OpenElement(242, "a");
                builder.AddAttribute(243, "href", detailsHref);
                builder.AddContent(244, policy.PolicyID);
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(248, "\n                        ");
                builder.OpenElement(249, "div");
                builder.AddAttribute(250, "class", "col");
                builder.AddMarkupContent(251, "<span class=\"fw-bold\">Insured Name</span>\n                            ");
                builder.OpenElement(252, "div");
                builder.AddContent(253, policy.InsuredName);
                builder.CloseElement();
                builder.CloseElement();
                // The w-100 d-sm-none spacer breaks the four columns into two rows of two below
                // the sm breakpoint; the same pattern recurs in the later rows.
                builder.AddMarkupContent(254, "\n                        <div class=\"w-100 d-sm-none\"></div>\n                        ");
                builder.OpenElement(255, "div");
                builder.AddAttribute(256, "class", "col");
                // Bootstrap popovers are opt-in, so these icons show their hover text only when
                // popover initialization runs for them on the page.
                builder.AddMarkupContent(257, "<span class=\"fw-bold\">\n                                Coverage\n                                <i class=\"bi bi-question-circle alert-primary fs-6\" data-bs-container=\"body\" data-bs-toggle=\"popover\" data-bs-trigger=\"hover\" data-bs-placement=\"auto\" data-bs-content=\"The total amount of money the policy is worth should the insured pass away.\"><img src=\"images/help-icon.png\" alt=\"help\"></i></span>\n                            ");
                builder.OpenElement(258, "div");
                builder.AddContent(259, policy.FaceAmount.ToString("C"));
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(260, "\n                        ");
                builder.OpenElement(261, "div");
                builder.AddAttribute(262, "class", "col");
                builder.AddMarkupContent(263, "<span class=\"fw-bold\">\n                                Plan Type\n                                <i class=\"bi bi-question-circle alert-primary fs-6\" data-bs-container=\"body\" data-bs-toggle=\"popover\" data-bs-trigger=\"hover\" data-bs-placement=\"auto\" data-bs-content=\"The name and description (often the length) of the insurance policy.\"><img src=\"images/help-icon.png\" alt=\"help\"></i></span>\n                            ");
                builder.OpenElement(264, "div");
                builder.AddContent(265, policy.PlanDescription);
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();

                builder.AddMarkupContent(266, "\n                    <hr>\n                    ");
                builder.OpenElement(267, "div");
                builder.AddAttribute(268, "class", "row  mb-sm-2");
                builder.OpenElement(269, "div");
                builder.AddAttribute(270, "class", "col");
                builder.AddMarkupContent(271, "<span class=\"fw-bold\">\n                                Status\n                                <i class=\"bi bi-question-circle alert-primary fs-6\" data-bs-container=\"body\" data-bs-toggle=\"popover\" data-bs-trigger=\"hover\" data-bs-placement=\"auto\" data-bs-content=\"The current state of the policy and how it is paid.\"><img src=\"images/help-icon.png\" alt=\"help\"></i></span>\n                            ");
                builder.OpenElement(272, "div");
                builder.AddContent(273, policy.Status);
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(274, "\n                        ");
                builder.OpenElement(275, "div");
                builder.AddAttribute(276, "class", "col");
                builder.AddMarkupContent(277, "<span class=\"fw-bold\">Payment Due</span>");
                if (noAmountDue)
                {
                    builder.AddMarkupContent(278, "<div>\n                                    N/A\n                                </div>");
                }
                else
                {
                    builder.OpenElement(279, "div");
                    // The asterisk ties a pending policy's due date to the note from
                    // BuildPendingNote; it uses the same first-letter P test as HasPendingPolicy,
                    // so a starred date always comes with that note.
                    if (detail != null && detail.StatusCode.Substring(0, 1) == "P")
                    {
                        builder.AddMarkupContent(280, "<span>*</span>");
                    }
                    builder.AddContent(281, policy.PremiumDueDate.ToShortDateString());
                    builder.CloseElement();
                }
                builder.CloseElement();
                builder.AddMarkupContent(282, "\n                        <div class=\"w-100 d-sm-none\"></div>\n                        ");
                builder.OpenElement(283, "div");
                builder.AddAttribute(284, "class", "col");
                builder.AddMarkupContent(285, "<span class=\"fw-bold\">Amount Due</span>");
                if (noAmountDue)
                {
                    builder.AddMarkupContent(286, "<div>\n                                    N/A\n                                </div>");
                }
                else if (BillingRestricted(policy.RestrictBill))
                {
                    // This method only ever sets the flag to true; BuildFootnotes, called after
                    // the annuity rows, reads it to add the online-payment paragraph.
                    anyBillingRestricted = true;
                    builder.AddMarkupContent(287, "<div>\n                                    �\n                                </div>");
                }
                else
                {
                    builder.OpenElement(288, "div");
                    builder.AddContent(289, policy.AmountDue.ToString("C"));
                    builder.CloseElement();
                }
                builder.CloseElement();
                builder.AddMarkupContent(290, "\n                        ");
                builder.OpenElement(291, "div");
                builder.AddAttribute(292, "class", "col");
                builder.AddMarkupContent(293, "<span class=\"fw-bold\">\n                                Payment Method\n                                <i class=\"bi bi-question-circle alert-primary fs-6\" data-bs-container=\"body\" data-bs-toggle=\"popover\" data-bs-trigger=\"hover\" data-bs-placement=\"auto\" data-bs-content=\"The option you have chosen to pay for your policy. (Check/Credit Card/EFT)\"><img src=\"images/help-icon.png\" alt=\"help\"></i></span>");
                if (noAmountDue)
                {
                    builder.AddMarkupContent(294, "<div>\n                                    N/A\n                                </div>");
                }
                else
                {
                    builder.OpenElement(295, "div");
                    // The payment method column shows the bill type code through
                    // TranslateBillTypeCode, not the raw code.
                    builder.AddContent(296, TranslateBillTypeCode(policy.BillTypeCode));
                    builder.CloseElement();
                }
                builder.CloseElement();
                builder.CloseElement();

                builder.AddMarkupContent(297, "\n                    ");
                builder.OpenElement(298, "div");
                builder.AddAttribute(299, "class", "row mb-sm-2");
                builder.OpenElement(300, "div");
                builder.AddAttribute(301, "class", "col");
                builder.AddMarkupContent(302, "<span class=\"fw-bold\">Beneficiaries</span>");
                if (detail != null)
                {
                    foreach (Beneficiary beneficiary in PrimaryBeneficiaries(detail))
                    {
                        builder.OpenElement(303, "div");
                        builder.AddContent(304, beneficiary.Name);
                        builder.CloseElement();
                    }
                }
                builder.CloseElement();
                builder.AddMarkupContent(305, "\n                        ");
                builder.OpenElement(306, "div");
                builder.AddAttribute(307, "class", "col");
                builder.AddMarkupContent(308, "<span class=\"fw-bold\">Agent</span>");
                if (detail != null)
                {
                    // Agent details take the block 309–320, and the next literal number, 321,
                    // starts right after it.
                    BuildAgentInfo(builder, detail, 309);
                }
                builder.CloseElement();
                builder.CloseElement();

                builder.AddMarkupContent(321, "\n                    ");
                builder.OpenElement(322, "div");
                builder.AddAttribute(323, "class", "flex");
                builder.OpenElement(324, "span");
                builder.AddAttribute(325, "class", "p-2");
                builder.OpenElement(326, "a");
                builder.AddAttribute(327, "href", detailsHref);
                builder.AddAttribute(328, "class", "btn btn-primary");
                builder.AddContent(329, "See Full Details");
                builder.CloseElement();
                builder.CloseElement();
                // The same CanPay gate as the cards decides which policies get a button, so both
                // layouts agree on who can pay; for enabled buttons only the SchedulePayment flag
                // changes the target.
                if (CanPay(policy.AmountDue, policy.RestrictBill, policy.PaymentAllowed))
                {
                    if (QuadeToUser)
                    {
                        // This is the disabled variant for QuadeToUser. It is fixed markup with no
                        // policy-specific link.
                        builder.AddMarkupContent(334, "<span class=\"p-2\"><a href=\"#\" class=\"btn btn-secondary disabled\" aria-disabled=\"true\" )>Make a Payment</a></span>");
                    }
                    else
                    {
                        string payHref = Features.FlagEnabled("SchedulePayment")
                            ? "/Schedule-Payment?policyId=" + policy.PolicyID
                            : "WebForms/s/SchedulePayment?PayNow=" + policy.PolicyID;
                        builder.OpenElement(335, "span");
                        builder.AddAttribute(336, "class", "p-2");
                        builder.OpenElement(337, "a");
                        builder.AddAttribute(338, "href", payHref);
                        builder.AddAttribute(339, "class", "btn btn-primary");
                        builder.AddContent(340, "Make a Payment");
                        builder.CloseElement();
                        builder.CloseElement();
                    }
                }
                builder.CloseElement();
                builder.CloseElement();
            }
        }

        /// <summary>
        /// Emits the row layout for annuities. The Annuity feature flag chooses between
        /// /Annuity-Details/ with the ID and the WebForms AnnuityDetail page with the bare ID as
        /// query. There is no amount-due column and no payment button.
        /// </summary>
        private void BuildAnnuityRows(RenderTreeBuilder builder)
        {
            foreach (PolicySummary policy in SummariesOfType("A"))
            {
                PolicyDashboardDetail detail = FindDetail(policy);
                string detailsHref = Features.FlagEnabled("Annuity")
                    ? "/Annuity-Details/" + policy.PolicyID
                    : "WebForms/s/AnnuityDetail?" + policy.PolicyID;

                builder.OpenElement(351, "div");
                builder.AddAttribute(352, "class", "border-highlight bg-highlight mb-3 p-3");

                builder.OpenElement(353, "div");
                builder.AddAttribute(354, "class", "row mb-sm-2");
                builder.OpenElement(355, "div");
                builder.AddAttribute(356, "class", "col");
                builder.AddMarkupContent(357, "<span class=\"fw-bold\">Annuity number</span>");
                builder.OpenElement(358, "div");
                builder.OpenElement(359, "a");
                builder.AddAttribute(360, "href", detailsHref);
                builder.AddContent(361, policy.PolicyID);
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(366, "\n                        ");
                builder.OpenElement(367, "div");
                builder.AddAttribute(368, "class", "col");
                builder.AddMarkupContent(369, "<span class=\"fw-bold\">Annuitant Name</span>\n                            ");
                builder.OpenElement(370, "div");
                builder.AddContent(371, policy.InsuredName);
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(372, "\n                        <div class=\"w-100 d-sm-none\"></div>\n                        ");
                builder.OpenElement(373, "div");
                builder.AddAttribute(374, "class", "col");
                builder.AddMarkupContent(375, "<span class=\"fw-bold\">Accumulated value*</span>\n                            ");
                builder.OpenElement(376, "div");
                builder.AddContent(377, policy.FaceAmount.ToString("C"));
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(378, "\n                        ");
                builder.OpenElement(379, "div");
                builder.AddAttribute(380, "class", "col");
                builder.AddMarkupContent(381, "<span class=\"fw-bold\">Plan Type</span>\n                            ");
                builder.OpenElement(382, "div");
                builder.AddContent(383, policy.PlanDescription);
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();

                builder.AddMarkupContent(384, "\n                    <hr>\n                    ");
                builder.OpenElement(385, "div");
                builder.AddAttribute(386, "class", "row mb-sm-2");
                builder.OpenElement(387, "div");
                builder.AddAttribute(388, "class", "col");
                builder.AddMarkupContent(389, "<span class=\"fw-bold\">Status</span>\n                            ");
                builder.OpenElement(390, "div");
                builder.AddContent(391, policy.Status);
                builder.CloseElement();
                builder.CloseElement();
                // With no detail the second row shows only Status; otherwise it adds payout
                // columns for an annuity with a payout mode, or issue and maturity dates for one
                // without.
                if (detail != null)
                {
                    // Any non-empty AnnuityPayoutMode, even one made only of spaces, selects the
                    // payout view; null and the empty string select the dates view.
                    if (!string.IsNullOrEmpty(detail.AnnuityPayoutMode))
                    {
                        builder.OpenElement(392, "div");
                        builder.AddAttribute(393, "class", "col");
                        builder.AddMarkupContent(394, "<span class=\"fw-bold\">Next payout due</span>\n                                    ");
                        builder.OpenElement(395, "div");
                        // Payout due and payout amount are added as objects, so they render in
                        // their default string form for the current culture, with no C or
                        // short-date formatting.
                        builder.AddContent(396, (object)detail.AnnuityPayoutDue);
                        builder.CloseElement();
                        builder.CloseElement();
                        builder.AddMarkupContent(397, "\n                                <div class=\"w-100 d-sm-none\"></div>\n                                ");
                        builder.OpenElement(398, "div");
                        builder.AddAttribute(399, "class", "col");
                        builder.AddMarkupContent(400, "<span class=\"fw-bold\">Payout amount</span>\n                                    ");
                        builder.OpenElement(401, "div");
                        builder.AddContent(402, (object)detail.AnnuityPayoutAmount);
                        builder.CloseElement();
                        builder.CloseElement();
                        builder.AddMarkupContent(403, "\n                                ");
                        builder.OpenElement(404, "div");
                        builder.AddAttribute(405, "class", "col");
                        builder.AddMarkupContent(406, "<span class=\"fw-bold\">Payout method</span>\n                                    ");
                        builder.OpenElement(407, "div");
                        builder.AddContent(408, detail.AnnuityPayoutMethod);
                        builder.CloseElement();
                        builder.CloseElement();
                    }
                    else
                    {
                        builder.OpenElement(409, "div");
                        builder.AddAttribute(410, "class", "col");
                        builder.AddMarkupContent(411, "<span class=\"fw-bold\">Issue Date</span>\n                                    ");
                        builder.OpenElement(412, "div");
                        builder.AddContent(413, detail.AnnuityIssueDate.ToShortDateString());
                        builder.CloseElement();
                        builder.CloseElement();
                        builder.AddMarkupContent(414, "\n                                <div class=\"w-100 d-sm-none\"></div>\n                                ");
                        builder.OpenElement(415, "div");
                        builder.AddAttribute(416, "class", "col");
                        builder.AddMarkupContent(417, "<span class=\"fw-bold\">Maturity Date</span>\n                                    ");
                        builder.OpenElement(418, "div");
                        builder.AddContent(419, detail.AnnuityMaturityDate.ToShortDateString());
                        builder.CloseElement();
                        builder.CloseElement();
                        // The empty col keeps the dates view at four columns, matching the payout
                        // view's status, next payout, amount and method.
                        builder.AddMarkupContent(420, "\n                                <div class=\"col\"></div>");
                    }
                }
                builder.CloseElement();

                builder.AddMarkupContent(421, "\n                    ");
                builder.OpenElement(422, "div");
                builder.AddAttribute(423, "class", "row mb-sm-2");
                builder.OpenElement(424, "div");
                builder.AddAttribute(425, "class", "col");
                builder.AddMarkupContent(426, "<span class=\"fw-bold\">Beneficiaries</span>");
                if (detail != null)
                {
                    // Names are listed one per div in the detail's own order, with no Description
                    // filter.
                    foreach (Beneficiary beneficiary in detail.Beneficiaries)
                    {
                        builder.OpenElement(427, "div");
                        builder.AddContent(428, beneficiary.Name);
                        builder.CloseElement();
                    }
                }
                builder.CloseElement();
                builder.AddMarkupContent(429, "\n                        ");
                builder.OpenElement(430, "div");
                builder.AddAttribute(431, "class", "col");
                builder.AddMarkupContent(432, "<span class=\"fw-bold\">Agent</span>");
                if (detail != null)
                {
                    // Agent details take the block 433–444, leaving 445 as the next literal
                    // number.
                    BuildAgentInfo(builder, detail, 433);
                }
                builder.CloseElement();
                builder.CloseElement();

                builder.AddMarkupContent(445, "\n\n                    ");
                builder.OpenElement(446, "div");
                builder.AddAttribute(447, "class", "flex");
                builder.OpenElement(448, "span");
                builder.AddAttribute(449, "class", "p-2");
                builder.OpenElement(450, "a");
                builder.AddAttribute(451, "href", detailsHref);
                builder.AddAttribute(452, "class", "btn btn-primary");
                builder.AddContent(453, "See Full Details");
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(458, "\n                    <div></div>");
                builder.CloseElement();
            }
        }

        /// <summary>
        /// Writes one div for each agent or agency field that is not null, in a fixed order. Each
        /// field owns a fixed pair of numbers from sequence to sequence + 11, so callers must
        /// reserve twelve; with base 309 the agency email uses 319 and 320. Fixed offsets keep each
        /// field matched to itself across renders when other fields are missing. An empty string
        /// still yields a div, and AgentInfo must be non-null.
        /// </summary>
        private static void BuildAgentInfo(RenderTreeBuilder builder, PolicyDashboardDetail detail, int sequence)
        {
            var agent = detail.AgentInfo;
            if (agent.AgentName != null)
            {
                builder.OpenElement(sequence, "div");
                builder.AddContent(sequence + 1, agent.AgentName);
                builder.CloseElement();
            }
            if (agent.AgentPhoneNumber != null)
            {
                builder.OpenElement(sequence + 2, "div");
                // Phone numbers and emails go through FormatPhone and FormatEmail, while agent and
                // agency names are shown as stored.
                builder.AddContent(sequence + 3, FormatPhone(agent.AgentPhoneNumber));
                builder.CloseElement();
            }
            if (agent.AgentEmail != null)
            {
                builder.OpenElement(sequence + 4, "div");
                builder.AddContent(sequence + 5, FormatEmail(agent.AgentEmail));
                builder.CloseElement();
            }
            if (agent.AgencyName != null)
            {
                builder.OpenElement(sequence + 6, "div");
                builder.AddContent(sequence + 7, agent.AgencyName);
                builder.CloseElement();
            }
            if (agent.AgencyPhoneNumber != null)
            {
                builder.OpenElement(sequence + 8, "div");
                builder.AddContent(sequence + 9, FormatPhone(agent.AgencyPhoneNumber));
                builder.CloseElement();
            }
            if (agent.AgencyEmail != null)
            {
                builder.OpenElement(sequence + 10, "div");
                builder.AddContent(sequence + 11, FormatEmail(agent.AgencyEmail));
                builder.CloseElement();
            }
        }

        /// <summary>
        /// Writes the pending-policy note as one paragraph using sequence to sequence + 3; its
        /// leading asterisk matches the one the life rows put before a pending policy's due date,
        /// and in the card layout the note is shown even though no date there carries an asterisk.
        /// </summary>
        private void BuildPendingNote(RenderTreeBuilder builder, int sequence)
        {
            builder.OpenElement(sequence, "p");
            builder.AddMarkupContent(sequence + 1, "\n                    *  ");
            builder.AddContent(sequence + 2, GlobalVariables.CorporateIdentity.CompanyShortName);
            builder.AddMarkupContent(sequence + 3, " displays the policy issue date as the premium due date for policies in a pending status. Please refer to Welcome Letter for final remit date.\n                ");
            builder.CloseElement();
        }

        /// <summary>
        /// Writes up to two footnotes from page state, using sequence to sequence + 7.
        /// hasOnlyAnnuities adds the accumulated-value note, and anyBillingRestricted adds a
        /// paragraph with the customer service phone as a tel: link followed by the service hours;
        /// with both flags false it writes nothing.
        /// </summary>
        private void BuildFootnotes(RenderTreeBuilder builder, int sequence)
        {
            if (hasOnlyAnnuities)
            {
                builder.AddMarkupContent(sequence, "<p>* Accumulated value as of current business day</p>");
            }
            if (anyBillingRestricted)
            {
                string servicePhone = GlobalVariables.ContactInfo.CustomerServicePhone;
                builder.OpenElement(sequence + 1, "p");
                builder.AddMarkupContent(sequence + 2, "\n                    � Online payment is not allowed for this policy. Please call customer service at ");
                builder.OpenElement(sequence + 3, "a");
                builder.AddAttribute(sequence + 4, "href", "tel:" + servicePhone);
                builder.AddContent(sequence + 5, servicePhone);
                builder.CloseElement();
                builder.AddMarkupContent(sequence + 6, "\n                    ");
                builder.AddContent(sequence + 7, GlobalVariables.ContactInfo.CustomerServiceHours);
                builder.CloseElement();
            }
        }
    }
}
