/*
 * Renders the contact page: a PageGnome header, a call-center block with hours, phone, fax and two
 * email addresses, and three mailing-address blocks. All values come from
 * GlobalVariables.ContactInfo and GlobalVariables.CorporateIdentity, and AddMailingAddress renders
 * each address block inside its own region.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using My.AppMain.Components;
using My.Shared.Infrastructure;

namespace My.AppMain.Pages
{
    /// <summary>
    /// Unlike the two preference and agent pages, this page carries no Authorize attribute.
    /// </summary>
    [Route("/contact-us")]
    public class ContactUs : ContactUsBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageGnome>(0);
            builder.AddComponentParameter(1, "PageTitle", "Contact Us");
            builder.AddAttribute(2, "Title", (RenderFragment)(title => title.AddContent(3, "Contact Us")));
            builder.CloseComponent();
            builder.AddMarkupContent(4, "\n\n");

            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "page-container");

            builder.OpenElement(7, "div");
            builder.AddMarkupContent(8, "<h2 class=\"text-primary-dark\">Customer Service Call Center</h2> ");
            builder.OpenElement(9, "p");
            builder.AddContent(10, GlobalVariables.ContactInfo.CustomerServiceHours);
            builder.AddMarkupContent(11, "<br> Phone ");
            builder.OpenElement(12, "a");
            // Phone and email values serve as both the link target and the visible text; the fax
            // number is plain text with no link.
            builder.AddAttribute(13, "href", "tel:" + GlobalVariables.ContactInfo.CustomerServicePhone);
            builder.AddContent(14, GlobalVariables.ContactInfo.CustomerServicePhone);
            builder.CloseElement();
            builder.AddMarkupContent(15, "<br> Fax ");
            builder.AddContent(16, GlobalVariables.ContactInfo.CustomerServiceFax);
            builder.AddMarkupContent(17, "<br> Customer Inquiries ");
            builder.OpenElement(18, "a");
            builder.AddAttribute(19, "href", "mailto:" + GlobalVariables.ContactInfo.CustomerServiceEmail);
            builder.AddContent(20, GlobalVariables.ContactInfo.CustomerServiceEmail);
            builder.CloseElement();
            builder.AddMarkupContent(21, "<br> Forms & Documents ");
            builder.OpenElement(22, "a");
            builder.AddAttribute(23, "href", "mailto:" + GlobalVariables.ContactInfo.RecordsDeptEmail);
            builder.AddContent(24, GlobalVariables.ContactInfo.RecordsDeptEmail);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.AddMarkupContent(25, " ");
            // Each address block gets its own outer sequence (26, 28, 30) and a region, so the
            // three calls share inner numbers 0 to 5 without conflicting.
            AddMailingAddress(builder, 26, "Premium Payments", AddressTypeEnum.Payment);
            builder.AddMarkupContent(27, " ");
            AddMailingAddress(builder, 28, "General Mail", AddressTypeEnum.CustomerService);
            builder.AddMarkupContent(29, " ");
            AddMailingAddress(builder, 30, "Overnight Mail", AddressTypeEnum.OvernightMail);

            builder.CloseElement();
        }

        private void AddMailingAddress(RenderTreeBuilder builder, int sequence, string heading, AddressTypeEnum addressType)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            // heading is concatenated into raw markup and is rendered as HTML; the three calls
            // above pass fixed literals.
            builder.AddMarkupContent(1, "<h2 class=\"text-primary-dark\">" + heading + "</h2> ");
            builder.OpenElement(2, "p");
            builder.AddContent(3, GlobalVariables.CorporateIdentity.CompanyShortName);
            builder.AddMarkupContent(4, "<br> ");
            // The address for addressType comes back as a multi-line string and goes through
            // formatAddressToHtml before it is added after the company short name.
            builder.AddContent(5, formatAddressToHtml(GlobalVariables.ContactInfo.GetContactAddressMultiLineString(addressType)));
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }
    }
}
