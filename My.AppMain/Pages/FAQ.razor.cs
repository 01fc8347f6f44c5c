/*
 * Renders the FAQ page as two columns: category links on the left and an FAQ accordion on the
 * right filled from GetSelectedFAQs. Clicking a link calls SelectCategory with that link's own
 * category. The next render then marks the matching link active and refills the accordion. Two
 * categories are listed only when the running project is AppMain. A disclosure with
 * customer-service contacts is appended only while selectedCategory is LSQuestions.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using My.AppMain.Components;
using My.AppMain.Models;
using My.Shared.Infrastructure;

namespace My.AppMain.Pages;

/// <summary>
/// Three routes, including an .aspx-style path, all resolve to this same page.
/// </summary>
[Route("/faq")]
[Route("/ask")]
[Route("/FAQ.aspx")]
public class FAQ : FAQBase
{
    /// <summary>
    /// Whitespace text emitted between some of the category links.
    /// </summary>
    private const string LinkSeparator = "\n                ";

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageGnome>(0);
        builder.AddComponentParameter(1, "PageTitle", "Frequently Asked Questions");
        builder.AddAttribute(2, "Title", (RenderFragment)(titleBuilder => titleBuilder.AddContent(3, "Frequently Asked Questions")));
        builder.AddComponentReferenceCapture(4, value => Gnome = (PageGnome)value);
        builder.CloseComponent();
        builder.AddMarkupContent(5, "\n\n");

        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "id", "faqPage");
        builder.AddAttribute(8, "class", "page-container");
        builder.OpenElement(9, "div");
        builder.AddAttribute(10, "class", "row");

        // Category navigation
        builder.OpenElement(11, "div");
        builder.AddAttribute(12, "class", "col-md-3");
        builder.OpenElement(13, "nav");
        builder.AddAttribute(14, "class", "nav flex-column");
        // Each link call uses one outer sequence for its region; the gaps between the literals 15,
        // 20, 25 and so on are unused numbers. That is allowed as long as each source position
        // keeps its own number.
        AddCategoryLink(builder, 15, "LifeInsurance", "Life insurance");
        builder.AddMarkupContent(19, LinkSeparator);
        AddCategoryLink(builder, 20, "Annuities", "Annuities");
        builder.AddMarkupContent(24, LinkSeparator);
        AddCategoryLink(builder, 25, "AccidentalDeathBenefit", "Accidental Death benefit");
        // The conditional links keep fixed sequences 29 and 42, so whether they are rendered never
        // shifts the numbers of the links around them.
        if (GlobalVariables.CurrentProject == WasmProject.AppMain)
        {
            AddCategoryLink(builder, 29, "BillPay", "Billing and payments");
        }
        AddCategoryLink(builder, 33, "TechnicalQuestions", "Technical questions");
        builder.AddMarkupContent(37, LinkSeparator);
        AddCategoryLink(builder, 38, "TaxQuestions", "Tax questions");
        if (GlobalVariables.CurrentProject == WasmProject.AppMain)
        {
            AddCategoryLink(builder, 42, "LSQuestions", "HeritageGuard questions");
        }
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(46, "\n        ");

        // Questions of the selected category
        builder.OpenElement(47, "div");
        builder.AddAttribute(48, "class", "col-md-9 mt-md-0 mt-4");
        builder.OpenElement(49, "section");
        builder.AddAttribute(50, "class", "faq-section");
        builder.OpenComponent<FaqAccordion>(51);
        // GetSelectedFAQs is called on every render, so the accordion follows selectedCategory
        // without separate list state here.
        builder.AddComponentParameter(52, "FaqItems", GetSelectedFAQs());
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();

        // The disclosure is attached below the FAQ column, inside the row, only for the
        // LSQuestions category.
        if (selectedCategory == "LSQuestions")
        {
            AddPartnerDisclosure(builder, 53);
        }

        builder.CloseElement();
        builder.CloseElement();
    }

    private void AddCategoryLink(RenderTreeBuilder builder, int sequence, string category, string text)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "a");
        // The selected link gets the active class. The others keep a trailing space in their class
        // value, which has no effect on matching.
        builder.AddAttribute(1, "class", "nav-link " + (selectedCategory == category ? "active" : ""));
        // The lambda captures this call's category parameter, so each link selects its own
        // category rather than the last one rendered.
        builder.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SelectCategory(category)));
        builder.AddContent(3, text);
        builder.CloseElement();
        builder.CloseRegion();
    }

    private void AddPartnerDisclosure(RenderTreeBuilder builder, int sequence)
    {
        // Contact details are read once and used for both the email link and the phone link.
        var contactInfo = GlobalVariables.ContactInfo;

        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "text-primary mt-5");
        builder.AddMarkupContent(2, "\n                Harborview Mutual has partnered with HeritageGuard to provide certain products at no cost. Additional HeritageGuard products may also be available for purchase.Your relationship or agreements with HeritageGuard are separate from your relationship or agreements with Harborview Mutual. The kits you may be receiving access to through HeritageGuard are not intended to be legal, tax, or investment advice. You should consult your own legal, tax, or investment advisor regarding your personal situation. Products or Services offered under HeritageGuard are not insurance and are subject to change.For more information, please contact Harborview Mutual at ");
        builder.OpenElement(3, "a");
        // The email and phone are passed as attribute and text values, so the renderer encodes
        // them. Only the fixed surrounding text goes in as raw markup, and the mailto and tel
        // schemes hand the link to the mail client or dialer.
        builder.AddAttribute(4, "href", "mailto:" + contactInfo.CustomerServiceEmail);
        builder.AddContent(5, contactInfo.CustomerServiceEmail);
        builder.CloseElement();
        builder.AddContent(6, " or via telephone at ");
        builder.OpenElement(7, "a");
        builder.AddAttribute(8, "href", "tel:" + contactInfo.CustomerServicePhone);
        builder.AddContent(9, contactInfo.CustomerServicePhone);
        builder.CloseElement();
        builder.AddMarkupContent(10, ". HeritageGuard is a subsidiary of Harborview Mutual.\n            ");
        builder.CloseElement();
        builder.CloseRegion();
    }
}
