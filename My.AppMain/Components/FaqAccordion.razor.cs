/*
 * Renders a list of FAQ entries as collapsible cards. Header entries emit only their Answer text.
 * Every other entry gets a card whose header holds a question button and a chevron button, both
 * calling ToggleFAQ on that entry, plus a body. IsExpanded drives the card highlight, the chevron
 * direction and the body's visibility, so one re-render after a toggle updates all three together.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using My.AppMain.Models;
using My.Shared.Infrastructure;

namespace My.AppMain.Components
{
    public class FaqAccordion : FaqAccordionBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // FaqItems must be non-null, since foreach over null throws. An empty list renders
            // nothing.
            foreach (FAQItem faq in FaqItems)
            {
                // Header entries skip all card markup, and their Answer is added as encoded text.
                if (faq.IsHeader)
                {
                    builder.AddContent(0, faq.Answer);
                    continue;
                }

                builder.OpenElement(1, "div");
                // An expanded entry gets 'card mb-2 active-card', and a collapsed one gets 'card
                // mb-2 ' with a trailing space.
                builder.AddAttribute(2, "class", "card mb-2 " + (faq.IsExpanded ? "active-card" : ""));

                builder.OpenElement(3, "div");
                builder.AddAttribute(4, "class", "card-header d-flex justify-content-between");
                builder.AddAttribute(5, "id", "heading@faq.Id");
                builder.OpenElement(6, "h5");
                builder.AddAttribute(7, "class", "mb-0 flex-grow-1");
                builder.OpenElement(8, "button");
                builder.AddAttribute(9, "class", "btn btn-link text-left w-100");
                // Since C# 5, foreach gives each iteration a fresh faq variable, so each lambda
                // toggles its own entry rather than the last one in the list.
                builder.AddAttribute(10, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ToggleFAQ(faq)));
                builder.AddAttribute(11, "aria-expanded", "true");
                builder.AddAttribute(12, "aria-controls", "collapse@faq.Id");
                builder.AddContent(13, faq.Question);
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(14, "\n                ");
                builder.OpenElement(15, "button");
                builder.AddAttribute(16, "class", "btn toggle-icon " + (faq.IsExpanded ? "active" : ""));
                builder.AddAttribute(17, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ToggleFAQ(faq)));
                builder.OpenElement(18, "i");
                // The chevron points up when the entry is expanded and down when it is collapsed.
                builder.AddAttribute(19, "class", "fas " + (faq.IsExpanded ? "fa-chevron-up" : "fa-chevron-down"));
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(20, "\n\n            ");

                builder.OpenElement(21, "div");
                builder.AddAttribute(22, "id", "collapse@faq.Id");
                // The body's class becomes 'collapse show' when expanded and 'collapse '
                // otherwise, which shows or hides it.
                builder.AddAttribute(23, "class", "collapse " + (faq.IsExpanded ? "show" : ""));
                builder.AddAttribute(24, "aria-labelledby", "heading@faq.Id");
                builder.AddAttribute(25, "data-parent", "#faqAccordion");
                builder.OpenElement(26, "div");
                builder.AddAttribute(27, "class", "card-body");
                builder.AddContent(28, faq.Answer);
                // The extra paragraph shows only for items that ask for it and only in the
                // MyNORRIVAN project.
                if (faq.RequiresAdditionalInfo && GlobalVariables.CurrentProject == WasmProject.MyNORRIVAN)
                {
                    builder.OpenElement(29, "p");
                    builder.AddContent(30, faq.AdditionalInfoForMyNORRIVAN);
                    builder.CloseElement();
                }
                builder.CloseElement();
                builder.CloseElement();

                builder.CloseElement();
            }
        }
    }
}
