/*
 * Renders the policyholder's agent contact page: a PageGnome header, then one card per
 * PolicyAgentSummary with the policy ID, the insured name, and the agent and agency with callable
 * phone links. BuildRenderTree picks one of two layouts from GlobalVariables.CurrentProject.
 * AddSummaryCard builds each card and hands the labeled columns to AddLabeledColumn and the
 * name-plus-phone rows to AddPhoneContact. Each helper wraps its output in a render-tree region,
 * so its own sequence numbers start at 0 whatever number the caller used.
 */
using My.AppMain.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using My.Shared.Infrastructure;
using System.Web;

namespace My.AppMain.Pages
{
    [Authorize(Policy = "Policyholder")]
    [Route("/contact-my-agent")]
    public class ContactAgent : ContactAgentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The header always renders; the reference capture assigns Gnome when the PageGnome
            // instance is created, so Gnome is unset before the first render.
            builder.OpenComponent<PageGnome>(0);
            builder.AddComponentParameter(1, "PageTitle", "Contact My Agent");
            builder.AddAttribute(2, "Title", (RenderFragment)(title => title.AddContent(3, "Contact Agent")));
            builder.AddAttribute(4, "Description", (RenderFragment)(description => description.AddContent(5, "Agent information by policy")));
            builder.AddComponentReferenceCapture(6, component => Gnome = (PageGnome)component);
            builder.CloseComponent();

            // While PolicySummaries is null only the header is shown; an empty list gets past this
            // check and yields an empty container in the AppMain layout, or nothing in the other
            // layout.
            if (PolicySummaries == null)
            {
                return;
            }

            if (GlobalVariables.CurrentProject == WasmProject.AppMain)
            {
                builder.OpenElement(7, "div");
                builder.AddAttribute(8, "class", "page-container");
                foreach (PolicyAgentSummary summary in PolicySummaries)
                {
                    // Every card reuses sequence 9, which Blazor allows inside a loop; without
                    // keys, cards are matched to earlier renders by position.
                    AddSummaryCard(builder, 9, summary, true);
                }
                builder.CloseElement();
                return;
            }

            // Outside AppMain the cards have no page-container wrapper, use the highlighted layout
            // and use sequence 10, so they never share a number with the AppMain branch.
            foreach (PolicyAgentSummary summary in PolicySummaries)
            {
                AddSummaryCard(builder, 10, summary, false);
            }
        }

        private void AddSummaryCard(RenderTreeBuilder builder, int sequence, PolicyAgentSummary summary, bool standardLayout)
        {
            string spacing = standardLayout ? "me-3 mb-3" : "me-3 mb-2";

            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            // The two layouts use different sequence numbers for their class and style attributes,
            // so the diff treats them as distinct frames when the layout changes.
            if (standardLayout)
            {
                builder.AddAttribute(1, "class", "card border rounded mb-3");
            }
            else
            {
                builder.AddAttribute(2, "class", "card border-highlight bg-highlight");
                builder.AddAttribute(3, "style", "background-color: #f5f5f5;");
            }
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "card-body d-flex justify-content-start align-items-center flex-wrap");
            AddLabeledColumn(builder, 6, spacing, "100px", "Policy", summary.PolicyID);
            builder.AddMarkupContent(7, " ");
            AddLabeledColumn(builder, 8, spacing, "200px", "Insured", summary.InsuredName);
            builder.AddMarkupContent(9, " ");
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", standardLayout ? "d-flex flex-column flex-grow-1 mt-1" : "d-flex flex-column flex-grow-1");
            builder.AddMarkupContent(12, "<span class=\"fw-bold\">Agent Contact Information</span> ");
            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "d-flex");
            builder.AddMarkupContent(15, "<span class=\"fw-bold\">Agent:</span> ");
            AddPhoneContact(builder, 16, summary.AgentName, summary.AgentPhoneNumber, standardLayout);
            builder.CloseElement();
            builder.AddMarkupContent(17, " ");
            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "class", "d-flex");
            if (standardLayout)
            {
                builder.AddMarkupContent(20, "<span class=\"fw-bold\">Agency:</span>");
                // Only an exactly empty AgencyName hides the agency contact here; a null name
                // still renders it, and the highlighted layout below always renders it.
                if (summary.AgencyName != "")
                {
                    AddPhoneContact(builder, 21, summary.AgencyName, summary.AgencyPhoneNumber, true);
                }
            }
            else
            {
                builder.AddMarkupContent(22, "<span class=\"fw-bold\">Agency:</span> ");
                AddPhoneContact(builder, 23, summary.AgencyName, summary.AgencyPhoneNumber, false);
            }
            // These four closes end, in order, the agency row, the contact column, the card body
            // and the card div.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// The label is concatenated into raw markup, while value is added as content and rendered
        /// as text. For spacing "me-3 mb-3" and minWidth "100px", the div gets class "d-flex
        /// flex-column me-3 mb-3" and style "min-width: 100px;".
        /// </summary>
        private static void AddLabeledColumn(RenderTreeBuilder builder, int sequence, string spacing, string minWidth, string label, object value)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "d-flex flex-column " + spacing);
            builder.AddAttribute(2, "style", "min-width: " + minWidth + ";");
            builder.AddMarkupContent(3, "<span class=\"fw-bold\">" + label + "</span> ");
            builder.OpenElement(4, "div");
            builder.AddContent(5, value);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        private void AddPhoneContact(RenderTreeBuilder builder, int sequence, string name, string phoneNumber, bool withAriaLabel)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "span");
            builder.AddAttribute(1, "class", "ms-2");
            // The visible name goes through ToTitleCase, but the aria-label below uses name
            // unchanged.
            builder.AddContent(2, ToTitleCase(name));
            builder.AddMarkupContent(3, " ");
            builder.OpenElement(4, "a");
            builder.AddAttribute(5, "style", "text-wrap:nowrap;");
            // The tel: link uses the phone number exactly as stored, with no reformatting.
            builder.AddAttribute(6, "href", "tel:" + phoneNumber);
            if (withAriaLabel)
            {
                builder.AddAttribute(7, "aria-label", "Call " + name + " at " + phoneNumber);
            }
            builder.AddContent(8, phoneNumber);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }
    }
}
