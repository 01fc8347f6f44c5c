/*
 * Emits a style block followed by a card that holds a logo image, a heading, one of two
 * promotional paragraphs and a button. In each paragraph the product name links to a root-domain
 * page, and the inline sign-up link and the button both point at RegistrationLink.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using My.Shared.Infrastructure;

namespace My.AppMain.Components
{
    /// <summary>
    /// A sign-up card for the CymeTia vault; ContentVersion picks between two wordings, and
    /// every link opens RegistrationLink or the product page in a new tab.
    /// </summary>
    public class CymeTiaCard : CymeTiaCardBase
    {
        /// <summary>
        /// This CSS is added as raw markup on every render of the card, so its class rules apply to
        /// the whole page, not to this component alone.
        /// </summary>
        private const string CardStyles = @"<style>
    .lscard {
        background-color: #f9f9f9;
        box-shadow: 0 2px 2px 0 rgba(0,0,0,0.1);
        transition: 0.3s;
        border-radius: 5px; /* 5px rounded corners */
    }

    .ls-logo-bg {
        width: 20%;
        position: relative;
        float: left;
    }

    .lscard-content-container {
        top: 25px;
        position: relative;
        padding: 10px;
        overflow: hidden;
        min-height:244px;
    }

    a.lscard-btn {
        display: block;
        cursor: pointer;
        width: 250px;
        height: 35px;
        background: #0f2f6f;
        border: #0f2f6f;
        border-width: 2px;
        padding: 10px;
        text-align: center;
        border-radius: 4px;
        color: #fff;
        line-height: 13px;
        font-weight: 700
    }

    a.lscard-btn:hover {
        background:#0376ce;
    }

    .lscard a {
        text-decoration: none;
    }
</style>
";

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // A verbatim literal keeps the source file's own line endings, so converting CRLF to
            // LF makes the emitted markup the same however the file was checked out.
            builder.AddMarkupContent(0, CardStyles.Replace("\r\n", "\n"));

            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "lscard overflow-hidden");
            builder.AddMarkupContent(3, "<img class=\"ls-logo-bg\" src=\"images/ls-logo-bg.svg\" alt=\"cymetia background image\">\n    ");

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "lscard-content-container");
            builder.AddMarkupContent(6, "<h2>Get your free CymeTia account</h2>");

            // The product link is built once and shared by both wordings.
            string cymeTiaHref = GlobalVariables.ToRootDomainHref("life-insurance/cymetia/");

            // Only 0 selects the first wording. Any other value, such as 1 or -1, falls through to
            // the second.
            if (ContentVersion == 0)
            {
                builder.OpenElement(7, "p");
                builder.AddContent(8, "Organize your chaos with ");
                builder.OpenElement(9, "a");
                builder.AddAttribute(10, "href", cymeTiaHref);
                builder.AddAttribute(11, "target", "_blank");
                builder.AddContent(12, "CymeTia");
                builder.CloseElement();
                builder.AddContent(13, ", our secure digital vault. ");
                builder.OpenElement(14, "a");
                builder.AddAttribute(15, "href", RegistrationLink);
                builder.AddAttribute(16, "target", "_blank");
                builder.AddContent(17, "Register for your free account");
                builder.CloseElement();
                builder.AddContent(18, " today and enjoy unlimited access to your policy and essential documents anytime, anywhere.");
                builder.CloseElement();
            }
            else
            {
                // The second wording uses its own sequence range, 19 to 30, so switching
                // ContentVersion replaces the paragraph rather than patching the first one.
                builder.OpenElement(19, "p");
                builder.AddContent(20, "Discover the power of ");
                builder.OpenElement(21, "a");
                builder.AddAttribute(22, "href", cymeTiaHref);
                builder.AddAttribute(23, "target", "_blank");
                builder.AddContent(24, "CymeTia");
                builder.CloseElement();
                builder.AddContent(25, ", the secure digital platform that streamlines your essential documents, accounts, and final wishes into one easy-to-use dashboard. ");
                builder.OpenElement(26, "a");
                builder.AddAttribute(27, "href", RegistrationLink);
                builder.AddAttribute(28, "target", "_blank");
                builder.AddContent(29, "Sign up for your free account");
                builder.CloseElement();
                builder.AddContent(30, " today and add your policy for unlimted access on-the-go.");
                builder.CloseElement();
            }

            // The button renders for both wordings.
            builder.OpenElement(31, "a");
            builder.AddAttribute(32, "class", "lscard-btn");
            builder.AddAttribute(33, "role", "button");
            builder.AddAttribute(34, "href", RegistrationLink);
            builder.AddAttribute(35, "target", "_blank");
            builder.AddContent(36, "Get CymeTia now");
            builder.CloseElement();

            // These two calls close the content container and then the outer card div.
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
