/*
 * Builds the thank-you page shown once a policy's delivery process is done, using state from the
 * base class: the policy number, a payment message or draw-day notice, pending e-delivery status
 * and a registration link. A PageGnome component sets the page title and is captured into Gnome,
 * and the rest of the page goes inside one narrow page container. GlobalVariables.CurrentProject
 * splits the body in two. The AppMain project gets full payment instructions with phone, email, a
 * mailing address and a credit card form link. Other projects get either a pending-signature card
 * or a CymeTia sign-up card.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using My.AppMain.Infrastructure;
using My.Shared.Infrastructure;
using My.Shared.Models;
using System.Security.Claims;
using My.AppMain.Services;
using My.Shared.Components.ReusablePages;

namespace My.AppMain.Components
{
    [Authorize]
    [Route("/complete-thankyou")]
    public class CompleteThankYou : CompleteThankYouBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Each builder call carries a constant sequence number tied to its call site, and
            // Blazor's diffing pairs frames across renders by these numbers, which is why the two
            // project branches below use separate number ranges.
            builder.OpenComponent<PageGnome>(0);
            builder.AddComponentParameter(1, "PageTitle", "Thank You");
            builder.AddAttribute(2, "Title", (RenderFragment)(titleBuilder => titleBuilder.AddContent(3, "Thank You")));
            // Blazor assigns Gnome only after this render completes, so it is still null during
            // the first BuildRenderTree pass, and any code that reads it has to wait until
            // rendering has finished.
            builder.AddComponentReferenceCapture(4, component => Gnome = (PageGnome)component);
            builder.CloseComponent();
            builder.AddMarkupContent(5, "\n");

            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "page-container page-container--narrow");

            builder.OpenElement(8, "p");
            builder.OpenElement(9, "strong");
            builder.AddContent(10, "You've completed the delivery process for policy #");
            // AddContent HTML-encodes its value, so policyId appears as literal text right after
            // the '#'.
            builder.AddContent(11, policyId);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(12, "\n    ");

            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "mb-4");
            // The two paragraphs in this div depend on showPaymentInfo, so at most one of them
            // shows. When it is false, the message shows only if it is non-empty. When it is true,
            // the draw-day notice shows only if a policy ID is set. With showPaymentInfo false and
            // an empty message, the div renders empty.
            if (!showPaymentInfo && !string.IsNullOrEmpty(paymentMessage))
            {
                builder.OpenElement(15, "p");
                builder.AddContent(16, paymentMessage);
                builder.CloseElement();
            }
            if (!string.IsNullOrEmpty(PolicyDetailToProcess.PolicyID) && showPaymentInfo)
            {
                builder.OpenElement(17, "p");
                builder.AddMarkupContent(18, "\n                Your payment will be processed within 48 hours and future payments will be drawn from your bank account on the ");
                builder.AddContent(19, DrawDay);
                builder.AddMarkupContent(20, " day of the month.\n            ");
                builder.CloseElement();
            }
            builder.CloseElement();

            // ContactInfo is read once into a local, so every link and address line in this render
            // uses the same instance.
            var contact = GlobalVariables.ContactInfo;

            if (GlobalVariables.CurrentProject == WasmProject.AppMain)
            {
                builder.OpenElement(21, "p");
                builder.AddMarkupContent(22, "\n            If you have any questions regarding your payment, please contact customer service at\n            ");
                builder.OpenElement(23, "a");
                // The href is built by plain concatenation, and C# treats null as empty here, so a
                // null phone gives just 'tel:'.
                builder.AddAttribute(24, "href", "tel:" + contact.CustomerServicePhone);
                builder.AddContent(25, contact.CustomerServicePhone);
                builder.CloseElement();
                builder.AddMarkupContent(26, "\n            or ");
                builder.OpenElement(27, "a");
                builder.AddAttribute(28, "href", "mailto:" + contact.CustomerServiceEmail);
                builder.AddContent(29, contact.CustomerServiceEmail);
                builder.CloseElement();
                builder.AddMarkupContent(30, ".\n        ");
                builder.CloseElement();
                builder.AddMarkupContent(31, "\n        ");

                builder.OpenElement(32, "p");
                builder.AddMarkupContent(33, "\n            You can visit ");
                // AddMarkupContent inserts its string as raw HTML, so the My Documents link and
                // the br tags become real elements, unlike text passed through AddContent.
                builder.AddMarkupContent(34, "<a href=\"/my-documents\">My Documents</a> to print and save a copy of your policy for up to 60 days.\n            If you haven't yet paid, you can pay your initial premium by check or credit card.\n            <br>\n            <br>\n            ");
                builder.OpenElement(35, "ul");
                builder.AddAttribute(36, "style", "list-style:none");
                builder.AddMarkupContent(37, "<li>To pay by check, print the payment stub included in your policy.</li>\n                ");
                builder.OpenElement(38, "li");
                builder.AddContent(39, "To pay by credit card, ");
                builder.OpenElement(40, "a");
                // The file name is appended directly to FormCDNURL, so the base URL must end with
                // its own separator for this to form a path.
                builder.AddAttribute(41, "href", GlobalVariables.FormCDNURL + "am-25.1bct.pdf");
                builder.AddAttribute(42, "target", "_blank");
                builder.AddContent(43, "complete the Credit Card Form");
                builder.CloseElement();
                builder.AddContent(44, ".");
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(45, "\n        ");

                builder.OpenElement(46, "p");
                builder.AddMarkupContent(47, "\n            Send either option via US Mail, to:<br><br>\n            ");
                builder.OpenElement(48, "ul");
                builder.AddAttribute(49, "style", "list-style:none");
                builder.OpenElement(50, "li");
                // The company short name forms the first address line, followed by the street,
                // city, state and ZIP from ContactInfo.
                builder.AddContent(51, GlobalVariables.CorporateIdentity.CompanyShortName);
                builder.CloseElement();
                builder.AddMarkupContent(52, "\n                ");
                builder.OpenElement(53, "li");
                builder.AddContent(54, contact.CustomerServiceAddressLine1);
                builder.AddMarkupContent(55, "<br>\n                    ");
                builder.AddContent(56, contact.CustomerServiceAddressCity);
                builder.AddMarkupContent(57, ",\n                    ");
                builder.AddContent(58, contact.CustomerServiceAddressState);
                builder.AddMarkupContent(59, "\n                    ");
                builder.AddContent(60, contact.CustomerServiceAddressZip);
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(61, "\n        ");

                builder.OpenElement(62, "p");
                builder.AddMarkupContent(63, "\n            We're here to help: For questions regarding your policy, contact our customer service team at\n            ");
                builder.OpenElement(64, "a");
                builder.AddAttribute(65, "href", "tel:" + contact.CustomerServicePhone);
                builder.AddContent(66, contact.CustomerServicePhone);
                builder.CloseElement();
                builder.AddMarkupContent(67, "\n            or ");
                builder.OpenElement(68, "a");
                builder.AddAttribute(69, "href", "mailto:" + contact.CustomerServiceEmail);
                builder.AddContent(70, contact.CustomerServiceEmail);
                builder.CloseElement();
                builder.AddMarkupContent(71, ".\n        ");
                builder.CloseElement();

                // In AppMain the pending-document prompt is a plain paragraph placed after all the
                // contact details.
                if (eDeliveryDetails.HasPendingEdelivery)
                {
                    builder.AddMarkupContent(72, "<p>You have additional documents to sign.  Please <a href=\"/Delivery\">click here</a> to view and sign.</p>");
                }
            }
            else
            {
                // Outside AppMain, pending signatures take the place of the CymeTia card, so
                // only one of the two ever shows.
                if (eDeliveryDetails.HasPendingEdelivery)
                {
                    builder.AddMarkupContent(73, "<div class=\"card-sign-documents-edelivery\"><p><strong>You have additional documents to sign</strong><br>\n                    Please use the button below to view and sign the rest of your documents.\n                </p>\n                <div class=\"mt-3\"><a href=\"/Delivery\" class=\"btn btn-secondary\">View and sign now</a></div></div>");
                }
                else
                {
                    // ContentVersion 0 selects the card's 'Organize your chaos' wording, and
                    // registrationLink feeds both the card's inline link and its button.
                    builder.OpenComponent<CymeTiaCard>(74);
                    builder.AddComponentParameter(75, "ContentVersion", 0);
                    builder.AddComponentParameter(76, "RegistrationLink", registrationLink);
                    builder.CloseComponent();
                }

                // In non-AppMain projects this My Documents note shows whichever card appeared
                // above it.
                builder.AddMarkupContent(77, "<p class=\"mt-4\">\n            You can visit <a href=\"/my-documents\">My Documents</a> to print and save a copy of your policy for up to 60 days.\n        </p>\n        ");

                builder.OpenElement(78, "p");
                builder.AddAttribute(79, "class", "mt-3");
                builder.AddMarkupContent(80, "\n            If you have any questions regarding your payment, please contact customer service by calling\n            ");
                builder.OpenElement(81, "a");
                builder.AddAttribute(82, "href", "tel:" + contact.CustomerServicePhone);
                builder.AddContent(83, contact.CustomerServicePhone);
                builder.CloseElement();
                builder.AddMarkupContent(84, "\n            or by email at ");
                builder.OpenElement(85, "a");
                builder.AddAttribute(86, "href", "mailto:" + contact.CustomerServiceEmail);
                builder.AddContent(87, contact.CustomerServiceEmail);
                builder.CloseElement();
                builder.AddMarkupContent(88, ".\n        ");
                builder.CloseElement();
            }

            // This closes the page-container div opened before the policy paragraph, so both
            // project branches render inside it.
            builder.CloseElement();
        }
    }
}
