/*
 * Renders the claim-start page, reachable at two routes, by building the render tree by hand. It
 * first emits a page header whose title is a render fragment. It then opens a container whose
 * intro text, customer service phone link and Continue link to the claim form appear only when the
 * running project is AppMain.
 */
using My.Shared.Interfaces.Infrastructure;
using My.Shared.Models.Requirement;
using My.Shared.Utilities;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using My.AppMain.Components;
using My.AppMain.Services;
using My.Shared.Infrastructure;
using Microsoft.Extensions.Logging;

namespace My.AppMain.Pages;

[Route("/start-a-claim")]
[Route("/claim")]

public class ReportDeath : ReportDeathBase
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers are fixed per source position so Blazor can match frames between
        // renders, and reusing or reordering them disrupts diffing.
        builder.OpenComponent<PageGnome>(0);
        builder.AddComponentParameter(1, "PageTitle", "Start a Claim");
        RenderFragment title = titleBuilder => titleBuilder.AddContent(3, "Claims");
        builder.AddAttribute(2, "Title", title);
        builder.CloseComponent();
        builder.AddMarkupContent(4, "\n");

        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "page-container");

        // For any other project, the container div is rendered empty.
        if (GlobalVariables.CurrentProject == WasmProject.AppMain)
        {
            var phone = GlobalVariables.ContactInfo.CustomerServicePhone;

            builder.AddMarkupContent(7, "<div class=\"mb-3\">\n            With every policy sold comes a long-standing promise of protection. If you're visiting this page, you may be going through a difficult time. Know that we are committed to making the claims process as easy as possible and are here to help support you along the way.\n        </div>\n        ");

            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "mb-4");
            builder.AddMarkupContent(10, "\n            To initiate a life insurance policy or annuity contract claim click on the Continue button below.\n            If you need assistance during the process, please call our Customer Service team at ");

            builder.OpenElement(11, "a");
            // The tel: scheme lets devices dial the number directly.
            builder.AddAttribute(12, "href", "tel:" + phone);
            builder.AddContent(13, phone);
            builder.CloseElement();

            builder.AddMarkupContent(14, ".\n        ");
            builder.CloseElement();

            builder.AddMarkupContent(15, "<a href=\"claim-form\" class=\"btn btn-primary\" aria-label=\"Start your claim now\">Continue</a>");
        }

        // Closes the page-container div opened at sequence 5.
        builder.CloseElement();
    }
}
