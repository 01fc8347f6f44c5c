/*
 * Renders a compact footer holding a legal notice and a row of policy links, with no logo or link
 * menu. The row ends with a screen-share anchor whose click calls the inherited OpenCobrowseModal.
 * It also holds a Cobrowse child whose instance the reference capture stores in the Cobrowse
 * member. The policy links match those in OneNavFooter's terms row but use the me-1 spacing class.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using My.AppMain;
using My.AppMain.Components;

namespace My.Norrivan.Shared
{
    public class SlimOneNavFooter : FooterBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "onenav-footer px-4 pt-3");
            // The notice is one fixed raw markup string whose text differs from OneNavFooter's
            // notice, so each has to be edited separately.
            builder.AddMarkupContent(2, "<div class=\"trademark me-4\" role=\"contentinfo\">\n        NORRIVAN and The Plainspoken Policy Company are registered trademarks of Contoso Assurance Group, which is in no way affiliated with Fabrikam Coverage Corp. Products and features may not be available in all states. © 2022 Contoso Assurance Group, 1 Example Road, Anytown, ST 00000. All rights reserved. NAIC Number: 00000.\n    </div>\n    ");

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "terms py-4");
            builder.AddAttribute(5, "role", "navigation");
            builder.OpenElement(6, "a");
            builder.AddAttribute(7, "href", GlobalVariables.ToRootDomainHref("privacy-policy"));
            builder.AddAttribute(8, "class", "me-1");
            builder.AddContent(9, "Privacy policy");
            builder.CloseElement();
            builder.AddMarkupContent(10, "\n        ");
            builder.OpenElement(11, "a");
            builder.AddAttribute(12, "href", GlobalVariables.ToRootDomainHref("terms-and-conditions"));
            builder.AddAttribute(13, "class", "me-1");
            builder.AddContent(14, "Terms and conditions");
            builder.CloseElement();
            builder.AddMarkupContent(15, "\n        ");
            builder.OpenElement(16, "a");
            builder.AddAttribute(17, "href", GlobalVariables.ToRootDomainHref("texting-terms"));
            builder.AddAttribute(18, "class", "me-1");
            builder.AddContent(19, "Texting terms");
            builder.CloseElement();
            builder.AddMarkupContent(20, "\n        ");
            builder.AddMarkupContent(21, "<a href=\"/compensation\" class=\"me-1\">Executive compensation</a>\n        ");
            builder.OpenElement(22, "a");
            // javascript:void(0) keeps the link from navigating, so only the onclick callback
            // runs.
            builder.AddAttribute(23, "href", "javascript:void(0);");
            builder.AddAttribute(24, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OpenCobrowseModal));
            builder.AddContent(25, "Share my Screen");
            builder.CloseElement();
            builder.AddMarkupContent(26, "\n        ");
            builder.OpenComponent<Cobrowse>(27);
            // Cobrowse is assigned the child instance when this render creates it.
            builder.AddComponentReferenceCapture(28, reference => Cobrowse = (Cobrowse)reference);
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
        }
    }
}
