/*
 * Renders the estate-planning page by building a Blazor render tree by hand. The tree holds a page
 * header component, fixed introductory markup, an FAQ accordion, one proceed action and an
 * authorization modal. Which action appears depends on isAEGAuthorized-style base-class state:
 * unauthorized users get a button wired to ModalOpen, authorized ones a button wired to
 * GoToEstateGuru. The modal's visibility, checkbox, error alert and backdrop are all read from
 * base-class fields on each render, so handlers change those fields and the next render shows the
 * result. Helpers open regions so each can number its own frames from zero.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using My.AppMain.Components;
using My.AppMain.Models;
using My.AppMain.Services;
using My.Shared.Dtos;
using My.Shared.Infrastructure;

namespace My.AppMain.Pages;

[Route("/estate-planning")]
public class EstatePlanning : EstatePlanningBase
{
    /// <summary>
    /// Raw anchor markup shared by the page text and the modal label. It is only passed to
    /// AddMarkupContent, so its HTML is emitted as is rather than escaped, and target _blank opens
    /// the terms in a new tab.
    /// </summary>
    private const string TermsLink =
        "<a href=\"https://my.estateguru.com/ss/terms.html\" target=\"_blank\" aria-label=\"Estate Guru Terms and Conditions\">Estate Guru Terms and Conditions</a>";

    /// <summary>
    /// Sequence numbers are fixed literals tied to each source position, which Blazor's diff uses
    /// to match frames between renders. Reusing one within the same scope would make the diff pair
    /// unrelated frames.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageGnome>(0);
        builder.AddComponentParameter(1, "PageTitle", GlobalVariables.CorporateIdentity.CompanyName + " Estate Planning");
        builder.AddAttribute(2, "Title", (RenderFragment)(titleBuilder => titleBuilder.AddContent(3, "Estate Planning Simplified")));
        // Stores the rendered header instance in Gnome. The reference is assigned only after the
        // component has rendered, so it is still unset while the first tree is being built.
        builder.AddComponentReferenceCapture(4, value => Gnome = (PageGnome)value);
        builder.CloseComponent();
        builder.AddMarkupContent(5, "\n\n");

        // This div stays open until the CloseElement after the modal, so the proceed action, the
        // closing text and the modal all sit inside the page container.
        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "id", "faqPage");
        builder.AddAttribute(8, "class", "page-container");
        builder.AddAttribute(9, "style", "max-width:850px;");
        builder.AddMarkupContent(10, "<h2 class=\"text-primary\"><span class=\"fw-bold\">Estate Guru</span> &mdash; <span class=\"fw-normal\">estate planning simplified</span></h2>\n\n    ");
        builder.AddMarkupContent(11, "<p>Our goal is to provide you with the peace of mind that comes from protecting the people you love and securing your legacy.</p>\n\n    ");
        builder.AddMarkupContent(12, "<p>We've teamed up with Estate Guru to offer you an affordable way to set up a will or trust, ensuring your last wishes are met. Plus, with your HeritageGuard subscription, Estate Guru throws in additional tools such as health care directives and a power of attorney form at no extra cost.</p>\n\n    ");

        builder.OpenElement(13, "div");
        builder.AddAttribute(14, "class", "row");
        builder.OpenElement(15, "div");
        builder.AddAttribute(16, "class", "col-md-12");
        builder.OpenElement(17, "section");
        builder.AddAttribute(18, "class", "faq-section");
        builder.OpenComponent<FaqAccordion>(19);
        builder.AddComponentParameter(20, "FaqItems", (IEnumerable<FAQItem>)EstatePlanningFAQs);
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.AddMarkupContent(21, "\n\n    <br>\n\n    ");
        builder.AddMarkupContent(22, "<p>To properly prepare documents to meet your needs, Estate Guru needs permission to access your account. Next, the platform will generate a series of questions to provide the tools and resources you need to self-create your will, trust, power of attorney or advance directive. This application will be able to store documents on your behalf and retrieve information about your profile.</p>\n\n    ");
        builder.AddMarkupContent(23, "<p class=\"fw-bold\">Begin mapping out your future today. By providing authorization, you acknowledge that you are agreeing to the " + TermsLink + ".</p>");

        // The two branches use different region sequences, 24 and 30, so switching from
        // unauthorized to authorized makes the diff replace the action instead of patching its
        // text and handler in place.
        if (!isEGAuthorized)
        {
            // Unauthorized path: the button is wired to ModalOpen, so the user sees the
            // authorization dialog before anything else happens.
            AddProceedAction(builder, 24, "Click here to proceed", EventCallback.Factory.Create<MouseEventArgs>(this, ModalOpen));
        }
        else
        {
            AddProceedAction(builder, 30, "Continue to Estate Planning", EventCallback.Factory.Create<MouseEventArgs>(this, GoToEstateGuru));
        }

        builder.AddMarkupContent(36, "<p class=\"text-end mb-0 compliance-code\">23-4378 PV 12/6/23</p>\n\n    ");

        // The modal is always part of the tree; whether it is visible is decided only by the
        // modalClass and modalDisplay strings it reads.
        AddAuthorizationModal(builder, 37);

        builder.CloseElement();

        // Added after the page container is closed, so the backdrop is a sibling of the page
        // rather than nested in it. Sequence 98 stays above every earlier literal in this method.
        if (showBackdrop)
        {
            builder.AddMarkupContent(98, "<div class=\"modal-backdrop fade show\"></div>");
        }
    }

    /// <summary>
    /// Renders one call-to-action inside its own region, so the inner frames are numbered from zero
    /// whatever outer sequence is passed in. The text goes through AddContent and is therefore
    /// HTML-escaped.
    /// </summary>
    private void AddProceedAction(RenderTreeBuilder builder, int sequence, string text, EventCallback<MouseEventArgs> onClick)
    {
        builder.OpenRegion(sequence);
        // When the holder is impersonated, a QuadeToSubmit component is rendered instead, and it
        // receives no click handler, so the click callback is never attached in that case.
        if (PolicyHolder.IsImpersonated)
        {
            builder.OpenComponent<QuadeToSubmit>(0);
            builder.AddComponentParameter(1, "ButtonText", text);
            builder.CloseComponent();
        }
        else
        {
            builder.OpenElement(2, "button");
            builder.AddAttribute(3, "class", "btn btn-secondary btn-lg");
            builder.AddAttribute(4, "onclick", onClick);
            builder.AddContent(5, text);
            builder.CloseElement();
        }
        builder.CloseRegion();
    }

    /// <summary>
    /// Builds the dialog markup directly, with its class suffix and CSS display value taken from
    /// base-class strings. Showing or hiding it therefore only needs those fields changed and a
    /// re-render, and the region keeps its inner numbering independent of the caller's sequence.
    /// </summary>
    private void AddAuthorizationModal(RenderTreeBuilder builder, int sequence)
    {
        builder.OpenRegion(sequence);

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "modal " + modalClass);
        builder.AddAttribute(2, "tabindex", "-1");
        builder.AddAttribute(3, "role", "dialog");
        // overflow-y auto lets a dialog taller than the viewport scroll inside the overlay.
        builder.AddAttribute(4, "style", "display:" + modalDisplay + "; overflow-y: auto;");
        builder.AddAttribute(5, "aria-modal", "true");

        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "modal-dialog modal-dialog-centered");
        builder.AddAttribute(8, "role", "document");

        builder.OpenElement(9, "div");
        builder.AddAttribute(10, "class", "modal-content");

        // Header
        builder.OpenElement(11, "div");
        builder.AddAttribute(12, "class", "modal-header");
        builder.AddMarkupContent(13, "<h2 class=\"modal-title\">\n                        Authorization Request\n                    </h2>\n                    ");
        builder.OpenElement(14, "button");
        builder.AddAttribute(15, "type", "button");
        builder.AddAttribute(16, "class", "btn-close");
        builder.AddAttribute(17, "data-dismiss", "modal");
        builder.AddAttribute(18, "aria-label", "Close");
        // The close icon and the Cancel button both call ModalClose, so either way of dismissing
        // leaves the same state.
        builder.AddAttribute(19, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ModalClose));
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(20, "\n            \n                ");

        // Body
        builder.OpenElement(21, "div");
        builder.AddAttribute(22, "class", "modal-body");
        builder.OpenElement(23, "div");
        builder.AddAttribute(24, "class", "mb-4 alert alert-danger");
        // The error alert is always rendered and toggled only through inline display. When
        // isAuthCheckedError is false it is hidden with display none.
        builder.AddAttribute(25, "style", "display:" + (isAuthCheckedError ? "block" : "none"));
        builder.AddMarkupContent(26, "<span role=\"alert\">You must accept the terms and conditions of use in order to continue.</span>");
        builder.CloseElement();
        builder.AddMarkupContent(27, "\n\n                    ");
        builder.AddMarkupContent(28, "<div class=\"row\"><div class=\"col\">\n                            Our partner, Estate Guru is requesting permission to access your account. This is so that you can build your estate plan right from your HeritageGuard account!\n                        </div></div>\n                \n                    ");
        builder.AddMarkupContent(29, "<div class=\"row mt-4 mb-3\"><div class=\"col\"><div class=\"alert alert-primary text-center border border-0\"><div class=\"fs-6 text-primary-dark\"><div class=\"pb-2 fw-bold\">This application will be able to:</div>\n                                    <div>Store documents on your behalf</div>\n                                    <div>Retrieve basic information about your profile</div></div></div></div></div>\n\n                    ");
        builder.OpenElement(30, "div");
        builder.AddAttribute(31, "class", "row");
        builder.OpenElement(32, "div");
        builder.AddAttribute(33, "class", "col");
        builder.OpenElement(34, "div");
        builder.AddAttribute(35, "class", "form-check fs-6");
        builder.OpenElement(36, "input");
        builder.AddAttribute(37, "class", "form-check-input");
        builder.AddAttribute(38, "type", "checkbox");
        builder.AddAttribute(39, "value", "");
        builder.AddAttribute(40, "id", "estateGuruAuthorize");
        // checked is rendered from isAuthChecked with no value binding. The field changes only
        // through the ToggleAuthorizationStatus click handler on the same input.
        builder.AddAttribute(41, "checked", isAuthChecked);
        builder.AddAttribute(42, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleAuthorizationStatus));
        builder.CloseElement();
        builder.AddMarkupContent(43, "\n                                ");
        builder.AddMarkupContent(44, "<label class=\"form-check-label\" for=\"estateGuruAuthorize\">\n                                    By clicking on authorize, you acknowledge that you are agreeing to the " + TermsLink + ".\n                                </label>");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(45, "\n\n                ");

        // Footer
        builder.OpenElement(46, "div");
        builder.AddAttribute(47, "class", "modal-footer");
        builder.OpenElement(48, "button");
        builder.AddAttribute(49, "type", "button");
        builder.AddAttribute(50, "class", "btn btn-primary");
        // Authorize uses the same GoToEstateGuru handler as the authorized Continue button.
        // Nothing in the markup disables this button, so any check of the checkbox or raising of
        // the error flag has to happen inside that handler.
        builder.AddAttribute(51, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, GoToEstateGuru));
        builder.AddAttribute(52, "aria-label", "Authorize Estate Guru");
        builder.AddMarkupContent(53, "Authorize <i class=\"svg svg-external-link ms-2 svg-super\"></i>");
        builder.CloseElement();
        builder.AddMarkupContent(54, "\n                    ");
        builder.OpenElement(55, "button");
        builder.AddAttribute(56, "type", "button");
        builder.AddAttribute(57, "class", "btn btn-outline-primary");
        builder.AddAttribute(58, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ModalClose));
        builder.AddAttribute(59, "aria-label", "Do not authorize Estate Guru");
        builder.AddContent(60, "Cancel");
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseRegion();
    }
}
