/*
 * Renders the forms page as a hand-built render tree: a PageGnome header with a title, a contact
 * blurb and a two-link tab menu, then two card grids of downloadable forms, then a modal shown
 * before a form is completed online. The cards come from the inherited FormsList, filtered by
 * category and by a company code that RenderFormCards matches against, which depends on
 * GlobalVariables.CurrentProject. Each card offers a download link and, when the form has a
 * SignatureUrl, a "Complete online" button that calls ModalOpen. The modal's visibility is driven
 * by the inherited modalClass, modalDisplay and showBackdrop values; its buttons call ModalClose
 * and GoToDocusign.
 */
using System;
using System.Linq;
using System.Security.Claims;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using My.Shared.Models;
using My.AppMain.Components;
using My.Shared.Infrastructure;
using System.Text.Json;
using My.Shared.Services;
namespace My.AppMain.Pages
{
    [Route("/forms")]
    public class Forms : FormsBase
    {
        /// <summary>
        /// Sequence numbers 0 to 87 are fixed literals so the diffing can match frames between
        /// renders; when adding markup, append new numbers rather than renumbering the existing
        /// ones.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageGnome>(0);
            builder.AddComponentParameter(1, "PageTitle", "Forms");
            builder.AddAttribute(2, "Title", (RenderFragment)(title =>
            {
                title.AddContent(3, "Forms");
            }));
            builder.AddAttribute(4, "Description", (RenderFragment)(description =>
            {
                // The blurb is assembled from several pieces: the project name, fixed text, the
                // inherited csPhone value, a space, the service hours and a closing period.
                description.AddContent(5, GlobalVariables.CurrentProjectName);
                description.AddContent(6, " makes it easy to manage your policy. Select and complete the form you need. Online forms are for single signature only. If you have questions, please call customer service at ");
                description.AddContent(7, csPhone);
                description.AddContent(8, " ");
                description.AddContent(9, GlobalVariables.ContactInfo.CustomerServiceHours);
                description.AddContent(10, ".");
            }));
            builder.AddAttribute(11, "SubMenu", (RenderFragment)(menu =>
            {
                menu.OpenElement(12, "li");
                menu.AddAttribute(13, "class", "nav-item");
                menu.OpenElement(14, "a");
                menu.AddAttribute(15, "class", "nav-link active");
                menu.AddAttribute(16, "href", "#life-insurance-forms");
                menu.AddAttribute(17, "data-bs-toggle", "tab");
                menu.AddAttribute(18, "aria-label", "Go to Life insurance forms section");
                // The second argument matches an id that RenderFormCards builds as "download-" +
                // FormCode, so it must match the form code's exact casing.
                menu.AddAttribute(19, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ScrollToSection("life-insurance-forms", "download-K-107")));
                menu.AddContent(20, "Life insurance forms");
                menu.CloseElement();
                menu.CloseElement();
                menu.AddMarkupContent(21, "\n        ");
                menu.OpenElement(22, "li");
                menu.AddAttribute(23, "class", "nav-item");
                menu.OpenElement(24, "a");
                menu.AddAttribute(25, "class", "nav-link text-primary");
                menu.AddAttribute(26, "href", "#annuity-forms");
                menu.AddAttribute(27, "data-bs-toggle", "tab");
                menu.AddAttribute(28, "aria-label", "Go to Annuities forms section");
                menu.AddAttribute(29, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ScrollToSection("annuity-forms", "download-k-65a")));
                menu.AddContent(30, "Annuity forms");
                menu.CloseElement();
                menu.CloseElement();
            }));
            // Gnome is only assigned once this component has rendered, so it stays unset during
            // the first BuildRenderTree pass.
            builder.AddComponentReferenceCapture(31, value => Gnome = (PageGnome)value);
            builder.CloseComponent();

            // Until FormsList is set, only the header and the modal markup render; the card
            // sections and their headings are skipped entirely.
            if (FormsList != null)
            {
                builder.OpenElement(32, "div");
                builder.AddAttribute(33, "class", "page-container");
                builder.OpenComponent<AuthorizeView>(34);
                // Only NotAuthorized content is supplied, so NavigationLinks appears for anonymous
                // users and nothing renders here for signed-in users; the authentication state
                // parameter is unused.
                builder.AddAttribute(35, "NotAuthorized", (RenderFragment<AuthenticationState>)(context => links =>
                {
                    links.OpenComponent<NavigationLinks>(36);
                    links.CloseComponent();
                }));
                builder.CloseComponent();
                builder.AddMarkupContent(37, "\n            \n        \n        ");
                builder.AddMarkupContent(38, "<h2 class=\"mb-4 pt-5\"><a id=\"life-insurance-forms\" class=\"text-primary-dark text-decoration-none text-primary\"><strong>Life insurance forms</strong></a></h2>\n        ");
                builder.OpenElement(39, "div");
                builder.AddAttribute(40, "class", "row row-cols-1 row-cols-md-3 g-4");
                // Each section renders cards only for the primary project (NORRIVAN, "S" forms) or the
                // secondary project ("C" forms). For any other project the headings render with
                // empty rows.
                if (GlobalVariables.CurrentProject == WasmProject.NORRIVAN && FormsList != null)
                {
                    // OpenRegion gives RenderFormCards its own sequence-number scope, which is
                    // what lets it restart at 0 without clashing with the outer numbers 41 to 48.
                    builder.OpenRegion(41);
                    // Life cards for this project add fw-semibold to both buttons and use the
                    // secondary style for "Complete online".
                    RenderFormCards(builder, "Life", "S", "forms-card-left-buttons",
                        "btn btn-outline-primary btn-sm me-2 mb-2 fw-semibold",
                        "btn btn-secondary btn-sm mb-2 cursor-pointer fw-semibold");
                    builder.CloseRegion();
                }
                // The two project checks are exclusive, so at most one region is emitted per
                // section.
                if (GlobalVariables.CurrentProject == WasmProject.Secondary && FormsList != null)
                {
                    builder.OpenRegion(42);
                    RenderFormCards(builder, "Life", "C", "forms-card-center-buttons",
                        "btn btn-outline-primary btn-sm me-2 mb-2 fw-semibold",
                        "btn btn-primary btn-sm mb-2 cursor-pointer fw-semibold");
                    builder.CloseRegion();
                }
                builder.CloseElement();
                builder.AddMarkupContent(43, "\n\n        \n        ");
                builder.AddMarkupContent(44, "<h2 class=\"mb-4 mt-5\"><a id=\"annuity-forms\" class=\"text-primary-dark text-decoration-none text-primary\"><strong>Annuities forms</strong></a></h2>\n        ");
                builder.OpenElement(45, "div");
                builder.AddAttribute(46, "class", "row row-cols-1 row-cols-md-3 g-4");
                // The annuity section repeats the project split of the life section with the same
                // company codes.
                if (GlobalVariables.CurrentProject == WasmProject.NORRIVAN && FormsList != null)
                {
                    builder.OpenRegion(47);
                    // The annuity buttons use the same classes as the life ones except for
                    // fw-semibold.
                    RenderFormCards(builder, "Annuity", "S", "forms-card-left-buttons",
                        "btn btn-outline-primary btn-sm me-2 mb-2",
                        "btn btn-secondary btn-sm mb-2 cursor-pointer");
                    builder.CloseRegion();
                }
                if (GlobalVariables.CurrentProject == WasmProject.Secondary && FormsList != null)
                {
                    builder.OpenRegion(48);
                    RenderFormCards(builder, "Annuity", "C", "forms-card-center-buttons",
                        "btn btn-outline-primary btn-sm me-2 mb-2",
                        "btn btn-primary btn-sm mb-2 cursor-pointer");
                    builder.CloseRegion();
                }
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.OpenElement(49, "div");
            // The modal always stays in the tree; whether it shows depends only on modalClass and
            // the display value in modalDisplay, for example "display:" + "block" + "; overflow-y:
            // auto;".
            builder.AddAttribute(50, "class", "modal " + modalClass);
            builder.AddAttribute(51, "tabindex", "-1");
            builder.AddAttribute(52, "role", "dialog");
            builder.AddAttribute(53, "style", "display:" + modalDisplay + "; overflow-y: auto;");
            builder.AddAttribute(54, "aria-modal", "true");
            builder.OpenElement(55, "div");
            builder.AddAttribute(56, "class", "modal-dialog");
            builder.AddAttribute(57, "role", "document");
            builder.OpenElement(58, "div");
            builder.AddAttribute(59, "class", "modal-content");
            builder.OpenElement(60, "div");
            builder.AddAttribute(61, "class", "modal-header");
            builder.AddMarkupContent(62, "<h2 class=\"modal-title\">Submitting your form online</h2>\n                ");
            builder.OpenElement(63, "button");
            builder.AddAttribute(64, "type", "button");
            builder.AddAttribute(65, "class", "btn-close");
            builder.AddAttribute(66, "data-dismiss", "modal");
            builder.AddAttribute(67, "aria-label", "Close");
            // The header close button and the Cancel button below both call ModalClose.
            builder.AddAttribute(68, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ModalClose));
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(69, "\n            ");
            builder.AddMarkupContent(70, "<div class=\"modal-body\"><p>We are redirecting you to our trusted partner Docusign’s web site, docusign.com. Once there, you will be able to fill out the appropriate fields and submit your form online through their secure web platform.</p></div>\n            ");
            builder.OpenElement(71, "div");
            builder.AddAttribute(72, "class", "modal-footer");
            builder.OpenElement(73, "button");
            builder.AddAttribute(74, "id", "docusign-button");
            // GoToDocusign takes no arguments here, so it relies on state held by the base class,
            // presumably whatever ModalOpen recorded.
            builder.AddAttribute(75, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, GoToDocusign));
            builder.AddAttribute(76, "type", "button");
            builder.AddAttribute(77, "class", "btn btn-primary btn-border-thick");
            builder.AddAttribute(78, "aria-label", "Continue to DocuSign");
            builder.AddContent(79, "Continue to DocuSign");
            builder.CloseElement();
            builder.AddMarkupContent(80, "\n                ");
            builder.OpenElement(81, "button");
            builder.AddAttribute(82, "type", "button");
            builder.AddAttribute(83, "class", "btn btn-outline-primary btn-border-thick");
            builder.AddAttribute(84, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ModalClose));
            builder.AddAttribute(85, "aria-label", "Close modal");
            builder.AddContent(86, "Cancel");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            // The backdrop is rendered as a sibling after the modal rather than inside it, and is
            // controlled separately through showBackdrop.
            if (showBackdrop)
            {
                builder.AddMarkupContent(87, "<div class=\"modal-backdrop fade show\"></div>");
            }
        }

        /// <summary>
        /// Emits one Bootstrap column card per form whose CategoryCode and CompanyCode both match,
        /// in ascending Order. The three class arguments let each call site style the footer layout
        /// and the two buttons. It must run inside an OpenRegion, because its sequence numbers
        /// start at 0.
        /// </summary>
        private void RenderFormCards(RenderTreeBuilder builder, string categoryCode, string companyCode,
            string footerClass, string downloadButtonClass, string completeButtonClass)
        {
            // The query is lazy and only runs in the foreach below. If no form matches, nothing
            // renders and the row stays empty. OrderBy is stable, so forms with equal Order keep
            // their FormsList order.
            var forms = FormsList
                .Where(c => c.CategoryCode == categoryCode && c.CompanyCode == companyCode)
                .OrderBy(c => c.Order);

            foreach (var form in forms)
            {
                // Every iteration reuses sequence numbers 0 to 31 and sets no key, so cards are
                // matched by position when the list changes between renders.
                builder.OpenElement(0, "div");
                builder.AddAttribute(1, "class", "col");
                builder.OpenElement(2, "div");
                builder.AddAttribute(3, "class", "card border h-100");

                builder.OpenElement(4, "div");
                builder.AddAttribute(5, "class", "card-body d-flex flex-column");
                builder.OpenElement(6, "h3");
                builder.AddAttribute(7, "class", "h5 card-title text-primary");
                builder.AddContent(8, form.FormName);
                builder.CloseElement();
                builder.AddMarkupContent(9, "\n                                ");
                builder.OpenElement(10, "div");
                builder.AddAttribute(11, "class", "mt-1 mb-3 card-text");
                builder.AddContent(12, form.PublicDescription);
                builder.CloseElement();
                // The subtext block is optional, and it is omitted when SubDescription is null or
                // empty.
                if (!string.IsNullOrEmpty(form.SubDescription))
                {
                    builder.OpenElement(13, "div");
                    builder.AddAttribute(14, "class", "mt-1 mb-3 card-text forms-subtext");
                    builder.AddContent(15, form.SubDescription);
                    builder.CloseElement();
                }
                builder.CloseElement();
                builder.AddMarkupContent(16, "\n                            ");

                builder.OpenElement(17, "div");
                // For example, footerClass "forms-card-left-buttons" gives "card-footer
                // bg-transparent border-1 forms-card-left-buttons p-3".
                builder.AddAttribute(18, "class", "card-footer bg-transparent border-1 " + footerClass + " p-3");
                builder.OpenElement(19, "a");
                // This id is the target that the tab menu passes to ScrollToSection, for example
                // "download-K-107".
                builder.AddAttribute(20, "id", "download-" + form.FormCode);
                // The file name is lowercased and appended directly to the base URL, so FormFile
                // "Form.PDF" becomes FormCDNURL + "form.pdf". FormFile must be non-null, because
                // ToLower is called on it.
                builder.AddAttribute(21, "href", GlobalVariables.FormCDNURL + form.FormFile.ToLower());
                builder.AddAttribute(22, "class", downloadButtonClass);
                builder.AddAttribute(23, "aria-label", "Download the " + form.FormName);
                builder.AddAttribute(24, "target", "_blank");
                builder.AddMarkupContent(25, "<i class=\"fas fa-cloud-download-alt text-secondary\"></i> Download\n                                ");
                builder.CloseElement();
                // The online option appears only for forms that have a SignatureUrl; the others
                // show just the download link.
                if (!string.IsNullOrEmpty(form.SignatureUrl))
                {
                    builder.OpenElement(26, "a");
                    // The href does nothing when followed, so the click is handled only by the
                    // onclick callback.
                    builder.AddAttribute(27, "href", "javascript:void(0);");
                    // A foreach variable is new on each iteration, so each lambda captures its own
                    // form and opens the modal with that card's SignatureUrl and FormCode.
                    builder.AddAttribute(28, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ModalOpen(form.SignatureUrl, form.FormCode)));
                    builder.AddAttribute(29, "class", completeButtonClass);
                    builder.AddAttribute(30, "aria-label", "Complete the " + form.FormName + " online");
                    builder.AddContent(31, "Complete online");
                    builder.CloseElement();
                }
                // These three closes end the footer, the card and the column, in that order,
                // balancing the opens at 212, 188 and 186.
                builder.CloseElement();

                builder.CloseElement();
                builder.CloseElement();
            }
        }
    }
}
