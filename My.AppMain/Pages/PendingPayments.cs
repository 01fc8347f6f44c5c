/*
 * Renders a signed-in user's pending manual payments as a table, plus a confirmation dialog for
 * cancelling one of them. The header component PageGnome receives the page title, description and
 * sub-menu as fragments, and its instance is captured into Gnome. For each header in
 * pendingPayments.PaymentInqHeaderList, the detail rows with the same PaymentId supply the stacked
 * Policy and Policy Amount cells. A row's Cancel button passes its PaymentId to
 * ConfirmCancelPayment. While showCancelPaymentModal is true, the dialog's buttons call
 * CancelPayment or Cancel. When pendingPayments is null, only the empty bordered frame is
 * rendered.
 */
using System.Linq;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using My.AppMain.Components;

namespace My.AppMain.Pages
{
    /// <summary>
    /// Authorize limits the page to authenticated users, and Route serves it at /pending-payments.
    /// </summary>
    [Authorize]
    [Route("/pending-payments")]
    public class PendingPayments : PendingPaymentsBase
    {
        /// <summary>
        /// Sequence numbers are fixed for each source position so the renderer can match frames
        /// between renders. Inside the loops, every iteration reuses the same numbers, which is
        /// expected.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageGnome>(0);
            builder.AddComponentParameter(1, "PageTitle", "Online Pending Payments");
            builder.AddComponentParameter(2, "Title", (RenderFragment)(title =>
            {
                title.AddContent(3, "Online Pending Payments");
            }));
            builder.AddComponentParameter(4, "Description", (RenderFragment)(description =>
            {
                description.AddMarkupContent(5, "<div class=\"text-primary\">Questions about payments? See our <a href=\"/faq\" class=\"fw-semibold\">Billing and payments FAQ</a></div>");
            }));
            builder.AddComponentParameter(6, "SubMenu", (RenderFragment)(subMenu =>
            {
                subMenu.AddMarkupContent(7, "<li class=\"nav-item\"><a class=\"nav-link\" aria-label=\"Make payment\" href=\"/Schedule-Payment?policyId=0\">Make a payment</a></li>\n        ");
                subMenu.AddMarkupContent(8, "<li class=\"nav-item\"><a class=\"nav-link active\" href=\"/pending-payments\">Pending payments</a></li>\n        ");
                subMenu.AddMarkupContent(9, "<li class=\"nav-item\"><a class=\"nav-link\" href=\"/bank-info\">Payment methods</a></li>");
            }));
            // The captured PageGnome instance is stored in Gnome once the component exists. The
            // capture comes after every parameter because the builder only accepts attributes
            // directly after the component frame.
            builder.AddComponentReferenceCapture(10, component => Gnome = (PageGnome)component);
            builder.CloseComponent();
            builder.AddMarkupContent(11, "\n");

            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "page-container page-container--narrow");
            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "class", "border rounded py-5 px-4 px-md-5 border-borderDark text-primary");
            builder.AddMarkupContent(16, "<h3>Pending Payments</h3>\n        ");
            builder.AddMarkupContent(17, "<div><span class=\"fw-bold\">Note:</span> this page shows manually paid bills only - automatic bank or credit card payments do not display here.</div>\n        <hr class=\"mb-4\">");

            // A non-null object whose header list is null or empty falls through to the "no manual
            // payments" message. A null object shows neither the table nor that message.
            if (pendingPayments != null && pendingPayments.PaymentInqHeaderList != null && pendingPayments.PaymentInqHeaderList.Count > 0)
            {
                builder.AddMarkupContent(18, "<p>The transactions listed below are currently pending. Select the cancel payment option to cancel payment. Payments that are being processed cannot be cancelled.</p>\n            ");
                builder.OpenElement(19, "div");
                builder.AddAttribute(20, "class");
                builder.OpenElement(21, "table");
                builder.AddAttribute(22, "class", "pending-payment-table");
                builder.AddMarkupContent(23, "<thead><tr><th>Account</th>\n                            <th>Policy</th>\n                            <th>Date</th>\n                            <th>Policy Amount</th>\n                            <th>Total Amount</th>\n                            <th>&nbsp;&nbsp;</th></tr></thead>\n                    ");
                builder.OpenElement(24, "tbody");
                foreach (var pendingPayment in pendingPayments.PaymentInqHeaderList)
                {
                    // The detail list is filtered once per header row. A header with no matching
                    // details gets empty Policy and Policy Amount cells.
                    var paymentDetails = pendingPayments.PaymentInqDetailList.Where(x => x.PaymentId == pendingPayment.PaymentId).ToList();
                    builder.OpenElement(25, "tr");

                    builder.OpenElement(26, "td");
                    builder.OpenElement(27, "span");
                    builder.AddContent(28, pendingPayment.BankAccountId);
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.AddMarkupContent(29, "\n                                ");

                    builder.OpenElement(30, "td");
                    // Each detail produces one span followed by a line break. This cell and the
                    // Policy Amount cell loop over the same list in the same order, so their lines
                    // pair up. For example, a payment split across two policies shows two policies
                    // beside two amounts.
                    foreach (var paymentDetail in paymentDetails)
                    {
                        builder.OpenElement(31, "span");
                        builder.AddContent(32, paymentDetail.PolicyId);
                        // PolicyId and PolicySuffix are written as adjacent text with no separator
                        // between them.
                        builder.AddContent(33, paymentDetail.PolicySuffix);
                        builder.CloseElement();
                        builder.AddMarkupContent(34, "\n                                        <br>");
                    }
                    builder.CloseElement();
                    builder.AddMarkupContent(35, "\n                                ");

                    builder.OpenElement(36, "td");
                    builder.OpenElement(37, "span");
                    builder.AddContent(38, pendingPayment.ScheduledDate);
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.AddMarkupContent(39, "\n                                ");

                    builder.OpenElement(40, "td");
                    foreach (var paymentDetail in paymentDetails)
                    {
                        builder.OpenElement(41, "span");
                        builder.AddContent(42, paymentDetail.DetailAmount);
                        builder.CloseElement();
                        builder.AddMarkupContent(43, "\n                                        <br>");
                    }
                    builder.CloseElement();
                    builder.AddMarkupContent(44, "\n                                ");

                    builder.OpenElement(45, "td");
                    builder.OpenElement(46, "span");
                    builder.AddContent(47, pendingPayment.TotalAmount);
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.AddMarkupContent(48, "\n                                ");

                    builder.OpenElement(49, "td");
                    builder.OpenElement(50, "button");
                    builder.AddAttribute(51, "type", "button");
                    builder.AddAttribute(52, "class", "btn btn-sm btn-outline-primary px-4");
                    // Blazor omits a boolean attribute whose value is false and writes it when the
                    // value is true, so IsDisabled switches every row's button at once.
                    builder.AddAttribute(53, "disabled", IsDisabled);
                    // Each foreach iteration has its own pendingPayment variable, so every
                    // button's lambda passes its own row's PaymentId. Because the callback's
                    // receiver is this page, the page re-renders after the handler runs.
                    builder.AddAttribute(54, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ConfirmCancelPayment(pendingPayment.PaymentId)));
                    // The button is rendered for every row but shown only when Status is "A".
                    // Status "Q" hides the button and adds "In-process" text. Any other status
                    // leaves the cell visibly empty.
                    builder.AddAttribute(55, "style", "display: " + (pendingPayment.Status == "A" ? "block" : "none") + ";");
                    builder.AddMarkupContent(56, "<i class=\"fa-regular fa-circle-xmark text-secondary me-2\"></i>Cancel");
                    builder.CloseElement();
                    if (pendingPayment.Status == "Q")
                    {
                        builder.AddMarkupContent(57, "<span>In-process</span>");
                    }
                    builder.CloseElement();

                    builder.CloseElement();
                }
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();

                // The dialog sits inside the non-empty branch, so it can appear only while at
                // least one payment is listed. It is displayed through the "show" classes and an
                // inline display:block rather than by script.
                if (showCancelPaymentModal)
                {
                    builder.OpenElement(58, "div");
                    builder.AddAttribute(59, "class", "modal fade show");
                    builder.AddAttribute(60, "tabindex", "-1");
                    builder.AddAttribute(61, "role", "dialog");
                    builder.AddAttribute(62, "style", "display:block; overflow-y: auto;");
                    builder.AddAttribute(63, "aria-modal", "true");
                    builder.OpenElement(64, "div");
                    builder.AddAttribute(65, "class", "modal-dialog modal-dialog-centered");
                    builder.AddAttribute(66, "role", "document");
                    builder.OpenElement(67, "div");
                    builder.AddAttribute(68, "class", "modal-content");

                    builder.OpenElement(69, "div");
                    builder.AddAttribute(70, "class", "modal-header");
                    builder.AddMarkupContent(71, "<h2 class=\"modal-title h3\">\n                                    Confirm cancellation\n                                </h2>\n                                ");
                    builder.OpenElement(72, "button");
                    builder.AddAttribute(73, "type", "button");
                    builder.AddAttribute(74, "class", "btn-close");
                    builder.AddAttribute(75, "data-dismiss", "modal");
                    builder.AddAttribute(76, "aria-label", "Close");
                    // The header close button and "No, go back" both call Cancel.
                    builder.AddAttribute(77, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Cancel()));
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.AddMarkupContent(78, "\n                            ");
                    builder.AddMarkupContent(79, "<div class=\"modal-body\"><div>Are you sure you want to cancel this payment?</div></div>\n                            ");

                    builder.OpenElement(80, "div");
                    builder.AddAttribute(81, "class", "modal-footer");
                    builder.OpenElement(82, "button");
                    builder.AddAttribute(83, "type", "submit");
                    builder.AddAttribute(84, "class", "btn btn-secondary btn-sm px-3");
                    builder.AddAttribute(85, "disabled", IsDisabled);
                    // CancelPayment receives no payment id. The only id this page passes anywhere
                    // is the one given to ConfirmCancelPayment when a row's Cancel button was
                    // clicked.
                    builder.AddAttribute(86, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => CancelPayment()));
                    builder.AddContent(87, "Yes, cancel it");
                    builder.CloseElement();
                    builder.AddMarkupContent(88, "\n                                ");
                    builder.OpenElement(89, "button");
                    builder.AddAttribute(90, "type", "button");
                    builder.AddAttribute(91, "class", "btn btn-outline-primary btn-sm px-3");
                    builder.AddAttribute(92, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Cancel()));
                    builder.AddContent(93, "No, go back");
                    builder.CloseElement();
                    builder.CloseElement();

                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();
                    // The backdrop is emitted as a sibling after the dialog, not inside it.
                    builder.AddMarkupContent(94, "\n                <div class=\"modal-backdrop fade show\"></div>");
                }
            }
            else if (pendingPayments != null)
            {
                // This message appears only when data is present but contains no header rows.
                builder.AddMarkupContent(95, "<div>You have no manual payments pending at this time.</div>");
            }

            // These close the bordered box and the page container opened before the branch, and
            // run on every path.
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
