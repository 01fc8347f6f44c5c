/*
 * Renders the full site footer as a hand-built Blazor render tree. A navigation block holds a logo
 * with social links beside five columns of links, and is followed by a legal notice and a row of
 * policy links. That row ends with a screen-sharing trigger and a Cobrowse child component. Most
 * internal hrefs come from GlobalVariables.ToRootDomainHref, while a few fixed paths and absolute
 * URLs are written straight into literal markup. OpenCobrowseModal and the Cobrowse member come
 * from the FooterBase hierarchy, and a reference capture fills Cobrowse when the child is built.
 * Sequence numbers run 0 to 146 in source order, and every OpenElement is paired with a
 * CloseElement.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using My.AppMain;
using My.AppMain.Components;

namespace My.Norrivan.Shared
{
    public class OneNavFooter : FooterBase
    {
        /// <summary>
        /// Inline SVG logo inserted raw by AddMarkupContent, so it is not encoded and must stay
        /// well-formed markup. SlimOneNav keeps its own separate copy, so editing this one leaves
        /// that one unchanged.
        /// </summary>
        private const string LogoMarkup = "<svg class=\"logo\" viewBox=\"0 0 290 87\" version=\"1.1\" xmlns=\"http://www.w3.org/2000/svg\" xmlns:xlink=\"http://www.w3.org/1999/xlink\"><g stroke=\"none\" stroke-width=\"1\" fill-rule=\"evenodd\"><path d=\"M282.379,7.08 L282.379,5 L283.767,5 C284.476,5 285.231,5.154 285.231,5.986 C285.231,7.019 284.46,7.08 283.597,7.08 L282.379,7.08 Z M282.379,7.944 L283.551,7.944 L285.323,10.857 L286.464,10.857 L284.553,7.898 C285.539,7.774 286.294,7.25 286.294,6.048 C286.294,4.722 285.509,4.136 283.921,4.136 L281.362,4.136 L281.362,10.857 L282.379,10.857 L282.379,7.944 Z M278.865,7.482 C278.865,4.722 280.946,2.641 283.613,2.641 C286.249,2.641 288.329,4.722 288.329,7.482 C288.329,10.287 286.249,12.353 283.613,12.353 C280.946,12.353 278.865,10.287 278.865,7.482 Z M283.613,13.323 C286.787,13.323 289.501,10.857 289.501,7.482 C289.501,4.136 286.787,1.67 283.613,1.67 C280.406,1.67 277.693,4.136 277.693,7.482 C277.693,10.857 280.406,13.323 283.613,13.323 L283.613,13.323 Z\"></path>\n                            <path d=\"M67.902,85.891 L114.88,85.891 C145.665,85.395 155.877,73.243 155.877,62.827 C155.877,48.69 140.558,42.49 128.303,40.754 L128.303,40.506 C134.43,38.894 150.916,35.67 150.916,21.906 C150.916,2.562 121.154,2.066 112.984,2.066 L67.902,2.066 L67.902,5.166 C74.614,5.537 80.741,5.786 80.741,13.97 L80.741,73.987 C80.741,81.551 76.072,82.047 67.902,82.791 L67.902,85.891 Z M104.084,11.862 C104.231,9.01 104.376,5.786 111.817,5.786 C123.634,5.786 126.843,13.102 126.843,21.782 C126.843,34.43 123.634,39.638 104.084,39.638 L104.084,11.862 Z M104.084,43.358 L108.461,43.358 C117.944,43.73 130.783,45.591 130.783,63.323 C130.783,70.887 128.886,81.923 112.838,81.923 C106.711,81.923 104.084,79.939 104.084,74.359 L104.084,43.358 L104.084,43.358 Z\"></path>\n                            <path d=\"M65.262,26.94 L65.262,0.659 L60.949,0.659 C60.23,2.961 59.511,4.777 56.205,4.777 C52.036,4.777 45.28,0.78 33.78,0.78 C6.465,0.78 2.008,17.252 2.008,24.639 C2.008,30.21 2.008,40.626 26.591,50.557 L36.223,54.432 C45.567,58.187 52.324,61.093 52.324,69.207 C52.324,70.782 51.605,82.772 34.355,82.772 C16.097,82.772 7.759,69.087 4.885,56.854 L0.715,56.854 L0.715,86.769 L4.885,86.769 C5.459,84.831 6.178,82.651 9.197,82.651 C13.654,82.651 20.122,86.769 33.78,86.769 C60.23,86.769 69.43,72.114 69.43,61.456 C69.43,48.256 58.505,41.231 53.617,39.173 L32.485,30.331 C20.41,25.245 17.678,22.58 17.678,16.04 C17.678,8.168 25.585,4.535 33.06,4.535 C50.024,4.535 58.649,18.463 61.237,26.94 L65.262,26.94\"></path>\n                            <path d=\"M224.116,56.591 L220.697,56.591 C215.273,70.534 212.666,80.776 194.861,80.776 C186.961,80.776 186.301,81.079 186.301,75.156 L186.301,16.916 C186.301,6.058 192.537,4.644 200.792,4.274 L200.792,1.189 L151.128,1.189 L151.128,4.274 C156.433,4.644 163.849,6.181 163.849,14.325 L163.849,74.046 C163.849,81.572 157.73,81.942 151.128,82.806 L151.128,85.891 L219.282,85.891 L224.116,56.591\"></path>\n                            <path d=\"M259.891,71.451 L259.891,17.012 C259.891,6.154 266.127,4.74 274.381,4.37 L274.381,1.285 L224.716,1.285 L224.716,4.37 C230.023,4.74 237.438,6.277 237.438,14.421 C237.438,14.421 237.357,70.868 237.438,70.868 L237.438,72.756 C237.438,80.899 230.023,82.436 224.716,82.806 L224.716,85.891 L274.381,85.891 L274.381,82.806 C266.19,82.439 259.985,81.044 259.892,70.408 L259.891,71.451\"></path></g></svg>";

        /// <summary>
        /// Replaces the base rendering entirely: base.BuildRenderTree is never called, so only the
        /// frames built here appear.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Outer wrapper, closed by the very last CloseElement. The tree nests as wrapper, then
            // a centered div, then the nav of link groups. The legal notice and the terms row are
            // siblings of that nav inside the centered div.
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "onenav-footer px-4 border-top border-bordercolor");
            // Centered container; it stays open past the nav so the notice and the terms row land
            // inside it, and it closes just before the wrapper.
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "onenav-footer-centered");
            // Nav holding the social column and the link menu. It is closed by the second of the
            // two CloseElement calls that follow the last link group.
            builder.OpenElement(4, "nav");
            builder.AddAttribute(5, "class", "link-groups d-flex py-4");
            builder.AddAttribute(6, "role", "navigation");

            // Social column: the logo link first, then static taglines and icon links; it closes
            // right after the social markup.
            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "link-group link-group-socials me-4");
            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "mb-2");
            // The home link wraps only the SVG, which carries no text, so the aria-label is the
            // link's only accessible name.
            builder.OpenElement(11, "a");
            builder.AddAttribute(12, "href", GlobalVariables.ToRootDomainHref("home"));
            builder.AddAttribute(13, "aria-label", "NORRIVAN Home Page");
            builder.AddMarkupContent(14, LogoMarkup);
            builder.CloseElement();
            // Closes the anchor and then its mb-2 wrapper, so the following markup becomes a
            // sibling of that wrapper within the social column.
            builder.CloseElement();
            // Whitespace-only markup frames keep the emitted HTML indented; a browser collapses
            // them between these block elements.
            builder.AddMarkupContent(15, "\n            ");
            builder.AddMarkupContent(16, "<div class=\"logo-blurb\">Insuring lives.</div>\n            ");
            builder.AddMarkupContent(17, "<div class=\"logo-blurb\">Protecting families.</div>\n            ");
            // Social links are static markup. target="_blank" opens a new tab, and rel="noopener"
            // keeps that tab from reaching this page through window.opener. Each icon is an empty
            // i element, so the aria-label is each link's only accessible name.
            builder.AddMarkupContent(18, "<div class=\"d-flex justify-content-between mt-3\"><a href=\"https://www.facebook.com/contosoassurance\" rel=\"noopener\" target=\"_blank\" aria-label=\"Visit us on Facebook\"><i class=\"social-icon facebook\"></i></a>\n                <a href=\"https://twitter.com/contosoassurance\" rel=\"noopener\" target=\"_blank\" aria-label=\"Visit us on Twitter\"><i class=\"social-icon twitter\"></i></a>\n                <a href=\"https://www.instagram.com/contosoassurance/\" rel=\"noopener\" target=\"_blank\" aria-label=\"Visit us on Instagram\"><i class=\"social-icon instagram\"></i></a>\n                <a href=\"https://www.linkedin.com/company/contoso-assurance/\" rel=\"noopener\" target=\"_blank\" aria-label=\"Visit us on LinkedIn\"><i class=\"social-icon linkedin\"></i></a></div>");
            builder.CloseElement();
            builder.AddMarkupContent(19, "\n        ");

            // Link menu holding five link-group columns, each a header div plus a flex column of
            // anchors. It is closed by the first of the two CloseElement calls after the last
            // group.
            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "class", "link-menu d-flex");

            builder.OpenElement(22, "div");
            builder.AddAttribute(23, "class", "link-group");
            // Group headers are plain static text, so they go in as raw markup together with the
            // trailing whitespace.
            builder.AddMarkupContent(24, "<div class=\"link-group-header mb-2\">About NORRIVAN</div>\n                ");
            builder.OpenElement(25, "div");
            builder.AddAttribute(26, "class", "d-flex flex-column");
            // Anchors whose href is computed at render time are built element by element.
            // AddContent encodes the label as text, while fixed anchors use AddMarkupContent,
            // which inserts raw HTML without encoding.
            builder.OpenElement(27, "a");
            builder.AddAttribute(28, "href", GlobalVariables.ToRootDomainHref("annual-presidents-letter"));
            builder.AddContent(29, "President's Letter");
            builder.CloseElement();
            builder.AddMarkupContent(30, "\n                    ");
            builder.OpenElement(31, "a");
            builder.AddAttribute(32, "href", GlobalVariables.ToRootDomainHref("about-us/the-norrivan-idea"));
            builder.AddContent(33, "The NORRIVAN Idea");
            builder.CloseElement();
            builder.AddMarkupContent(34, "\n                    ");
            builder.OpenElement(35, "a");
            builder.AddAttribute(36, "href", GlobalVariables.ToRootDomainHref("about-us/strength-and-ratings"));
            builder.AddContent(37, "Strength and ratings");
            builder.CloseElement();
            builder.AddMarkupContent(38, "\n                    ");
            builder.OpenElement(39, "a");
            builder.AddAttribute(40, "href", GlobalVariables.ToRootDomainHref("annual-meeting-of-members"));
            builder.AddContent(41, "Annual Meeting");
            builder.CloseElement();
            builder.AddMarkupContent(42, "\n                    ");
            builder.OpenElement(43, "a");
            builder.AddAttribute(44, "href", GlobalVariables.ToRootDomainHref("blog/category/press"));
            builder.AddContent(45, "Press");
            builder.CloseElement();
            // Two closes per group: the first ends the flex column of anchors, the second ends the
            // link-group div.
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(46, "\n            ");

            builder.OpenElement(47, "div");
            builder.AddAttribute(48, "class", "link-group");
            builder.AddMarkupContent(49, "<div class=\"link-group-header mb-2\">Accounts</div>\n                ");
            builder.OpenElement(50, "div");
            builder.AddAttribute(51, "class", "d-flex flex-column");
            // These fixed paths skip ToRootDomainHref: they are root-relative, so the browser
            // resolves them against the current origin.
            builder.AddMarkupContent(52, "<a href=\"/\">Login</a>\n                    ");
            builder.AddMarkupContent(53, "<a href=\"/register\">Register</a>\n                    ");
            builder.AddMarkupContent(54, "<a href=\"/pay\">Make a payment</a>\n                    ");
            builder.OpenElement(55, "a");
            // The claim link takes its href from GlobalVariables.AceURL as read at render time.
            // Because this group mixes computed and fixed anchors, element calls and markup calls
            // alternate here.
            builder.AddAttribute(56, "href", GlobalVariables.AceURL);
            builder.AddContent(57, "Start a claim");
            builder.CloseElement();
            builder.AddMarkupContent(58, "\n                    ");
            builder.AddMarkupContent(59, "<a href=\"/forms\">Forms</a>");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(60, "\n            ");

            builder.OpenElement(61, "div");
            builder.AddAttribute(62, "class", "link-group");
            builder.AddMarkupContent(63, "<div class=\"link-group-header mb-2\">Our products</div>\n                ");
            builder.OpenElement(64, "div");
            builder.AddAttribute(65, "class", "d-flex flex-column");
            builder.OpenElement(66, "a");
            builder.AddAttribute(67, "href", GlobalVariables.ToRootDomainHref("life-insurance/term-life-insurance"));
            builder.AddContent(68, "Term Life Insurance");
            builder.CloseElement();
            builder.AddMarkupContent(69, "\n                    ");
            builder.OpenElement(70, "a");
            // Some paths passed here end in a slash and others do not; each string reaches
            // ToRootDomainHref exactly as written.
            builder.AddAttribute(71, "href", GlobalVariables.ToRootDomainHref("life-insurance/norrivan-simple-term-life-insurance/"));
            builder.AddContent(72, "Simple Term Life Insurance");
            builder.CloseElement();
            builder.AddMarkupContent(73, "\n                    ");
            builder.OpenElement(74, "a");
            builder.AddAttribute(75, "href", GlobalVariables.ToRootDomainHref("life-insurance/norrivan-whole-life-insurance"));
            builder.AddContent(76, "Whole Life Insurance");
            builder.CloseElement();
            builder.AddMarkupContent(77, "\n                    ");
            builder.OpenElement(78, "a");
            builder.AddAttribute(79, "href", GlobalVariables.ToRootDomainHref("life-insurance/cymetia"));
            builder.AddContent(80, "CymeTia");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(81, "\n            ");

            builder.OpenElement(82, "div");
            builder.AddAttribute(83, "class", "link-group");
            builder.AddMarkupContent(84, "<div class=\"link-group-header mb-2\">Tools</div>\n                ");
            builder.OpenElement(85, "div");
            builder.AddAttribute(86, "class", "d-flex flex-column");
            builder.OpenElement(87, "a");
            builder.AddAttribute(88, "href", GlobalVariables.ToRootDomainHref("life-insurance-calculator/questions"));
            builder.AddContent(89, "Coverage calculator");
            builder.CloseElement();
            builder.AddMarkupContent(90, "\n                        ");
            builder.OpenElement(91, "a");
            builder.AddAttribute(92, "href", GlobalVariables.ToRootDomainHref("affordability-calculator/"));
            builder.AddContent(93, "Affordability calculator");
            builder.CloseElement();
            builder.AddMarkupContent(94, "\n                    ");
            builder.OpenElement(95, "a");
            builder.AddAttribute(96, "href", GlobalVariables.ToRootDomainHref("quote"));
            builder.AddContent(97, "Get your quote");
            builder.CloseElement();
            builder.AddMarkupContent(98, "\n                    ");
            // Absolute external URL written straight into markup. It bypasses GlobalVariables, so
            // a change to it means editing this literal.
            builder.AddMarkupContent(99, "<a href=\"https://apply.insurer.example/prescreen/needs/\">Apply now</a>");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(100, "\n            ");

            builder.OpenElement(101, "div");
            builder.AddAttribute(102, "class", "link-group");
            builder.AddMarkupContent(103, "<div class=\"link-group-header mb-2\">Help</div>\n                ");
            builder.OpenElement(104, "div");
            builder.AddAttribute(105, "class", "d-flex flex-column");
            builder.OpenElement(106, "a");
            builder.AddAttribute(107, "href", GlobalVariables.ToRootDomainHref("support/contact-us"));
            builder.AddContent(108, "Contact us");
            builder.CloseElement();
            builder.AddMarkupContent(109, "\n                        ");
            builder.OpenElement(110, "a");
            builder.AddAttribute(111, "href", GlobalVariables.ToRootDomainHref("support/customer-hub"));
            builder.AddContent(112, "Customer Hub");
            builder.CloseElement();
            builder.AddMarkupContent(113, "\n                    ");
            builder.OpenElement(114, "a");
            builder.AddAttribute(115, "href", GlobalVariables.ToRootDomainHref("accessibility-statement"));
            builder.AddContent(116, "Accessibility");
            builder.CloseElement();
            builder.AddMarkupContent(117, "\n                    ");
            // Like the apply link, this absolute URL lives only in this literal and is the last
            // anchor of the final group.
            builder.AddMarkupContent(118, "<a href=\"https://brokerage.insurer.example\">Brokers</a>");
            builder.CloseElement();
            builder.CloseElement();

            // These two closes end the link menu and then the nav, in that order. Dropping or
            // swapping either one would misnest every frame after it.
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(119, "\n        ");
            // Legal notice emitted as one raw markup string with role contentinfo. Its text is
            // fixed, so any change means editing this literal.
            builder.AddMarkupContent(120, "<div class=\"trademark\" role=\"contentinfo\">\n            Contoso Assurance Group, Anytown, ST. NAIC #00000. Products and features may not be available in all states © 2023 All rights reserved. NORRIVAN and The Plainspoken Policy Company are registered trademarks of Contoso Assurance Group, which is in no way affiliated with Fabrikam Coverage Corp. #23-4110 4/23\n    </div>\n        ");

            // Terms row: a second navigation region holding the policy links, the screen-share
            // trigger and the Cobrowse component.
            builder.OpenElement(121, "div");
            builder.AddAttribute(122, "class", "terms py-4");
            builder.AddAttribute(123, "role", "navigation");
            builder.OpenElement(124, "a");
            builder.AddAttribute(125, "href", GlobalVariables.ToRootDomainHref("privacy-policy"));
            builder.AddAttribute(126, "class", "me-2");
            builder.AddContent(127, "Privacy policy");
            builder.CloseElement();
            builder.AddMarkupContent(128, "\n        ");
            builder.OpenElement(129, "a");
            builder.AddAttribute(130, "href", GlobalVariables.ToRootDomainHref("terms-and-conditions"));
            builder.AddAttribute(131, "class", "me-2");
            builder.AddContent(132, "Terms and conditions");
            builder.CloseElement();
            builder.AddMarkupContent(133, "\n        ");
            builder.OpenElement(134, "a");
            builder.AddAttribute(135, "href", GlobalVariables.ToRootDomainHref("texting-terms"));
            builder.AddAttribute(136, "class", "me-2");
            builder.AddContent(137, "Texting terms");
            builder.CloseElement();
            builder.AddMarkupContent(138, "\n        ");
            builder.AddMarkupContent(139, "<a href=\"/compensation\" class=\"me-2\">Executive compensation</a>\n        ");
            builder.OpenElement(140, "a");
            // javascript:void(0) gives the anchor an href, so it stays focusable and styled as a
            // link. Clicking it navigates nowhere, and only the onclick callback runs.
            builder.AddAttribute(141, "href", "javascript:void(0);");
            // Passing this as the receiver routes the click to OpenCobrowseModal and makes this
            // component the owner the framework notifies once the handler completes.
            builder.AddAttribute(142, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OpenCobrowseModal));
            builder.AddContent(143, "Share my Screen");
            builder.CloseElement();
            builder.AddMarkupContent(144, "\n        ");
            // Cobrowse child placed inside the terms row; it gets no parameters.
            builder.OpenComponent<Cobrowse>(145);
            // The reference capture assigns the child instance to the Cobrowse member once this
            // render creates the child. It runs again with the new instance if the child is ever
            // recreated.
            builder.AddComponentReferenceCapture(146, reference => Cobrowse = (Cobrowse)reference);
            builder.CloseComponent();
            builder.CloseElement();

            // Closes the centered div and then the outer wrapper, balancing the first two
            // OpenElement calls.
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
