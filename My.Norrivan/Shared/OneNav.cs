/*
 * Renders the site-wide top navigation: a fixed bar with the logo, a few top-level links, quote
 * and apply buttons and a menu icon, followed by a float-out menu with its own login control,
 * action buttons and three link sections. The menu icon, the close × and every AddMenuLink link
 * share one callback that calls ToggleMenu. The float menu's class list ends with
 * MenuDisplayClass, read on each render. Link lists are static arrays of path and label pairs:
 * AddRootLink turns a path into an href through GlobalVariables.ToRootDomainHref, while
 * AddMenuLink writes a ready href and also toggles the menu on click. AddMenuSection, AddButton,
 * AddRootLink and AddMenuLink each open a region at the caller's sequence, so their own numbering
 * restarts at 0.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using My.AppMain;
using My.AppMain.Components;

namespace My.Norrivan.Shared;

public class OneNav : OneNavBase
{
    /// <summary>
    /// Logo markup is inserted verbatim with AddMarkupContent, so it renders as one markup block
    /// rather than as separately diffed elements.
    /// </summary>
    private const string LogoSvg =
        "<svg class=\"logo\" viewBox=\"0 0 290 87\" version=\"1.1\" xmlns=\"http://www.w3.org/2000/svg\" xmlns:xlink=\"http://www.w3.org/1999/xlink\"><g stroke=\"none\" stroke-width=\"1\" fill-rule=\"evenodd\">"
        + "<path d=\"M282.379,7.08 L282.379,5 L283.767,5 C284.476,5 285.231,5.154 285.231,5.986 C285.231,7.019 284.46,7.08 283.597,7.08 L282.379,7.08 Z M282.379,7.944 L283.551,7.944 L285.323,10.857 L286.464,10.857 L284.553,7.898 C285.539,7.774 286.294,7.25 286.294,6.048 C286.294,4.722 285.509,4.136 283.921,4.136 L281.362,4.136 L281.362,10.857 L282.379,10.857 L282.379,7.944 Z M278.865,7.482 C278.865,4.722 280.946,2.641 283.613,2.641 C286.249,2.641 288.329,4.722 288.329,7.482 C288.329,10.287 286.249,12.353 283.613,12.353 C280.946,12.353 278.865,10.287 278.865,7.482 Z M283.613,13.323 C286.787,13.323 289.501,10.857 289.501,7.482 C289.501,4.136 286.787,1.67 283.613,1.67 C280.406,1.67 277.693,4.136 277.693,7.482 C277.693,10.857 280.406,13.323 283.613,13.323 L283.613,13.323 Z\"></path>\n                        "
        + "<path d=\"M67.902,85.891 L114.88,85.891 C145.665,85.395 155.877,73.243 155.877,62.827 C155.877,48.69 140.558,42.49 128.303,40.754 L128.303,40.506 C134.43,38.894 150.916,35.67 150.916,21.906 C150.916,2.562 121.154,2.066 112.984,2.066 L67.902,2.066 L67.902,5.166 C74.614,5.537 80.741,5.786 80.741,13.97 L80.741,73.987 C80.741,81.551 76.072,82.047 67.902,82.791 L67.902,85.891 Z M104.084,11.862 C104.231,9.01 104.376,5.786 111.817,5.786 C123.634,5.786 126.843,13.102 126.843,21.782 C126.843,34.43 123.634,39.638 104.084,39.638 L104.084,11.862 Z M104.084,43.358 L108.461,43.358 C117.944,43.73 130.783,45.591 130.783,63.323 C130.783,70.887 128.886,81.923 112.838,81.923 C106.711,81.923 104.084,79.939 104.084,74.359 L104.084,43.358 L104.084,43.358 Z\"></path>\n                        "
        + "<path d=\"M65.262,26.94 L65.262,0.659 L60.949,0.659 C60.23,2.961 59.511,4.777 56.205,4.777 C52.036,4.777 45.28,0.78 33.78,0.78 C6.465,0.78 2.008,17.252 2.008,24.639 C2.008,30.21 2.008,40.626 26.591,50.557 L36.223,54.432 C45.567,58.187 52.324,61.093 52.324,69.207 C52.324,70.782 51.605,82.772 34.355,82.772 C16.097,82.772 7.759,69.087 4.885,56.854 L0.715,56.854 L0.715,86.769 L4.885,86.769 C5.459,84.831 6.178,82.651 9.197,82.651 C13.654,82.651 20.122,86.769 33.78,86.769 C60.23,86.769 69.43,72.114 69.43,61.456 C69.43,48.256 58.505,41.231 53.617,39.173 L32.485,30.331 C20.41,25.245 17.678,22.58 17.678,16.04 C17.678,8.168 25.585,4.535 33.06,4.535 C50.024,4.535 58.649,18.463 61.237,26.94 L65.262,26.94\"></path>\n                        "
        + "<path d=\"M224.116,56.591 L220.697,56.591 C215.273,70.534 212.666,80.776 194.861,80.776 C186.961,80.776 186.301,81.079 186.301,75.156 L186.301,16.916 C186.301,6.058 192.537,4.644 200.792,4.274 L200.792,1.189 L151.128,1.189 L151.128,4.274 C156.433,4.644 163.849,6.181 163.849,14.325 L163.849,74.046 C163.849,81.572 157.73,81.942 151.128,82.806 L151.128,85.891 L219.282,85.891 L224.116,56.591\"></path>\n                        "
        + "<path d=\"M259.891,71.451 L259.891,17.012 C259.891,6.154 266.127,4.74 274.381,4.37 L274.381,1.285 L224.716,1.285 L224.716,4.37 C230.023,4.74 237.438,6.277 237.438,14.421 C237.438,14.421 237.357,70.868 237.438,70.868 L237.438,72.756 C237.438,80.899 230.023,82.436 224.716,82.806 L224.716,85.891 L274.381,85.891 L274.381,82.806 C266.19,82.439 259.985,81.044 259.892,70.408 L259.891,71.451\"></path></g></svg>";

    /// <summary>
    /// Icon markup for the toggle link in the fixed bar, inserted verbatim in the same way.
    /// </summary>
    private const string MenuIconSvg =
        "<svg version=\"1.1\" viewBox=\"0 0 33 20\" width=\"28px\" xmlns=\"http://www.w3.org/2000/svg\"><g fill-rule=\"nonzero\" id=\"menu-icon\"><path d=\"M2,4 L26,4 C27.104,4 28,3.104 28,2 C28,0.896 27.104,0 26,0 L2,0 C0.896,0 0,0.896 0,2 C0,3.104 0.896,4 2,4 Z M26,8 L2,8 C0.896,8 0,8.896 0,10 C0,11.104 0.896,12 2,12 L26,12 C27.104,12 28,11.104 28,10 C28,8.896 27.104,8 26,8 Z M26,16 L2,16 C0.896,16 0,16.896 0,18 C0,19.104 0.896,20 2,20 L26,20 C27.104,20 28,19.104 28,18 C28,16.896 27.104,16 26,16 Z\"></path></g></svg>";

    /// <summary>
    /// Path and label pairs for the About us section, in display order. The paths are relative and
    /// resolved through ToRootDomainHref. Adding a pair needs no other change, because AddRootLinks
    /// iterates the whole array.
    /// </summary>
    private static readonly (string Path, string Text)[] AboutUsLinks =
    {
        ("about-us/what-our-customers-say", "What our customers say"),
        ("about-us/the-norrivan-idea", "The NORRIVAN Idea"),
        ("about-us/partnering-with-norrivan", "Partnering with NORRIVAN"),
        ("about-us/norrivan-foundation", "NORRIVAN Charitable Foundation"),
        ("about-us/strength-and-ratings", "Strength and ratings"),
        ("about-us/work-with-us", "Work with us"),
        ("blog/category/press", "Press"),
    };

    /// <summary>
    /// Links for the Life insurance section, rendered in array order by the same AddRootLinks path.
    /// </summary>
    private static readonly (string Path, string Text)[] LifeInsuranceLinks =
    {
        ("life-insurance/types-of-life-insurance", "Types of life insurance"),
        ("life-insurance/term-life-insurance", "NORRIVAN Term Life Insurance"),
        ("life-insurance/norrivan-simple-term-life-insurance/", "NORRIVAN Simple Term Life Insurance"),
        ("life-insurance/norrivan-whole-life-insurance", "NORRIVAN Whole Life Insurance"),
        ("life-insurance/accelerated-underwriting", "Accelerated underwriting"),
        ("life-insurance/riders", "Life insurance riders"),
        ("life-insurance/cymetia/", "CymeTia"),
    };

    /// <summary>
    /// First group of the Support section. RenderSupportLinks places the payment and claim links
    /// after these and MoreSupportLinks last.
    /// </summary>
    private static readonly (string Path, string Text)[] SupportLinks =
    {
        ("support/contact-us", "Contact us"),
        ("support/customer-hub", "NORRIVAN Customer Hub"),
        ("support/life-insurance-solutions-center", "Life Insurance Solutions Center"),
    };

    /// <summary>
    /// Tail of the Support section, rendered after the payment and claim links.
    /// </summary>
    private static readonly (string Path, string Text)[] MoreSupportLinks =
    {
        ("affordability-calculator", "Find policies by price"),
        ("blog", "Blog"),
    };

    /// <summary>
    /// Creates a new EventCallback on every access, with this component as receiver, so ToggleMenu
    /// is dispatched through it. It is used by the menu icon, the close × and every AddMenuLink
    /// anchor.
    /// </summary>
    private EventCallback<MouseEventArgs> ToggleMenuCallback =>
        EventCallback.Factory.Create<MouseEventArgs>(this, ToggleMenu);

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The fixed bar and the float menu are siblings, each in its own region so both helpers
        // can number from 0. The float menu is always rendered, and only its class changes.
        builder.OpenRegion(0);
        RenderFixedBar(builder);
        builder.CloseRegion();
        builder.AddMarkupContent(1, " ");
        builder.OpenRegion(2);
        RenderFloatMenu(builder);
        builder.CloseRegion();
    }

    private void RenderFixedBar(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "nav");
        builder.AddAttribute(1, "class", "onenav-fixed-bar ps-4 pe-3");
        builder.AddAttribute(2, "role", "navigation");
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "d-flex align-items-baseline w-100");

        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "flex-grow-1");
        builder.OpenElement(7, "a");
        // The logo anchor points to the home path on the root domain and holds the logo SVG as raw
        // markup.
        builder.AddAttribute(8, "href", GlobalVariables.ToRootDomainHref("home"));
        builder.AddAttribute(9, "aria-label", "NORRIVAN Home Page");
        builder.AddMarkupContent(10, LogoSvg);
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(11, " ");

        builder.OpenElement(12, "div");
        builder.OpenElement(13, "span");
        // The text links sit in the hide-for-mobile span. The quote button's span omits that
        // class, unlike the text links and the apply button.
        builder.AddAttribute(14, "class", "expanded-options hide-for-mobile");
        AddRootLink(builder, 15, "about-us", "About us");
        builder.AddMarkupContent(16, " ");
        // The optional fourth argument becomes the class attribute. Where it is omitted, the null
        // value makes Blazor leave the attribute out.
        AddRootLink(builder, 17, "life-insurance", "See our products", "mx-2");
        builder.AddMarkupContent(18, " ");
        AddRootLink(builder, 19, "support/contact-us/", "Contact us", "me-3");
        builder.CloseElement();
        builder.AddMarkupContent(20, " ");
        builder.OpenElement(21, "span");
        builder.AddAttribute(22, "class", "expanded-options");
        AddRootLink(builder, 23, "quote", "Get your quote", "btn me-3");
        builder.CloseElement();
        builder.AddMarkupContent(24, " ");
        // Apply now is fixed markup with an absolute href, so it does not pass through
        // ToRootDomainHref.
        builder.AddMarkupContent(25, "<span class=\"expanded-options hide-for-mobile\"><a href=\"https://apply.insurer.example/prescreen/needs\" class=\"btn me-3\">Apply now</a></span>");
        builder.CloseElement();
        builder.AddMarkupContent(26, " ");

        builder.OpenElement(27, "a");
        // onclick gets the toggle callback, and the javascript:void(0) href keeps the anchor from
        // navigating. The button role and aria-label describe the anchor to assistive technology.
        builder.AddAttribute(28, "onclick", ToggleMenuCallback);
        builder.AddAttribute(29, "href", "javascript:void(0);");
        builder.AddAttribute(30, "class", "pe-0 cursor-pointer");
        builder.AddAttribute(31, "role", "button");
        builder.AddAttribute(32, "aria-label", "Open global NORRIVAN menu");
        builder.AddMarkupContent(33, MenuIconSvg);
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
    }

    private void RenderFloatMenu(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "nav");
        // MenuDisplayClass is concatenated on each render, so the visibility class follows the
        // base class's value at that moment while the nav element itself stays in the DOM.
        builder.AddAttribute(1, "class", "onenav-float-menu w-100 position-absolute px-3 " + MenuDisplayClass);
        builder.AddAttribute(2, "role", "navigation");
        builder.AddAttribute(3, "aria-label", "Corporate Wide Navigation");

        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "login-logout-bar d-flex justify-content-end align-items-baseline w-100 mx-2 my-1");
        // The float menu carries its own login/logout control, separate from the one the layout
        // puts in its signed-out header.
        builder.OpenComponent<OktaLoginLogout>(6);
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(7, " ");

        builder.OpenElement(8, "div");
        builder.AddAttribute(9, "class", "d-flex justify-content-center w-100 mt-3");
        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "buttons section-body-groups d-flex justify-content-evenly w-100");
        builder.AddAttribute(12, "style", "max-width: 900px;");
        // The buttons row has two root-domain buttons from AddButton, then apply and call-agent as
        // fixed markup, because their absolute and tel: hrefs are not passed through
        // ToRootDomainHref.
        AddButton(builder, 13, "section-body ps-3", "life-insurance-calculator/questions", "Coverage calculator");
        builder.AddMarkupContent(14, " ");
        AddButton(builder, 15, "section-body ps-3 get-quote-btn", "quote", "Get your quote");
        builder.AddMarkupContent(16, " ");
        builder.AddMarkupContent(17, "<div class=\"section-body ps-3\"><a href=\"https://apply.insurer.example/prescreen/needs/\" class=\"btn\">Apply now</a></div> ");
        builder.AddMarkupContent(18, "<div class=\"section-body ps-3 call-agent-btn\"><a href=\"tel:555-010-0100\" class=\"btn\">Call an agent</a></div>");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(19, " ");

        builder.OpenElement(20, "div");
        builder.AddAttribute(21, "class", "d-flex justify-content-center w-100 mt-3");
        builder.OpenElement(22, "div");
        builder.AddAttribute(23, "class", "section-body-groups d-flex justify-content-evenly w-100");
        builder.AddAttribute(24, "style", "max-width: 900px;");
        // Each section gets a header link plus a RenderFragment that fills its links column. The
        // lambdas bind the static arrays, and Support uses RenderSupportLinks because it mixes
        // root links with menu links.
        AddMenuSection(builder, 25, "about-us", "About us", b => AddRootLinks(b, AboutUsLinks));
        builder.AddMarkupContent(26, " ");
        AddMenuSection(builder, 27, "life-insurance", "Life insurance", b => AddRootLinks(b, LifeInsuranceLinks));
        builder.AddMarkupContent(28, " ");
        AddMenuSection(builder, 29, "support", "Support", RenderSupportLinks);
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(30, " ");

        builder.OpenElement(31, "div");
        builder.AddAttribute(32, "class", "close-menu d-flex justify-content-end ");
        builder.OpenElement(33, "a");
        // The close × reuses the same toggle callback as the menu icon, so both call ToggleMenu
        // and there is no separate close handler.
        builder.AddAttribute(34, "onclick", ToggleMenuCallback);
        builder.AddAttribute(35, "href", "javascript:void(0);");
        builder.AddAttribute(36, "class", "px-4 pt-0 cursor-pointer");
        builder.AddAttribute(37, "style", "font-size: 2.7rem; font-weight:600");
        builder.AddAttribute(38, "role", "button");
        builder.AddAttribute(39, "aria-label", "Close global NORRIVAN menu");
        builder.AddContent(40, "×");
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
    }

    /// <summary>
    /// Mixes the two link kinds. SupportLinks and MoreSupportLinks each go in their own region,
    /// because AddRootLinks numbers from 0 and 1 without opening one. The payment and claim links
    /// go through AddMenuLink, which writes the given href as is and also calls ToggleMenu on
    /// click.
    /// </summary>
    private void RenderSupportLinks(RenderTreeBuilder builder)
    {
        builder.OpenRegion(0);
        AddRootLinks(builder, SupportLinks);
        builder.CloseRegion();
        builder.AddMarkupContent(1, " ");
        AddMenuLink(builder, 2, "/pay", "Make a payment");
        builder.AddMarkupContent(3, " ");
        AddMenuLink(builder, 4, GlobalVariables.AceURL, "Start a claim");
        builder.AddMarkupContent(5, " ");
        builder.OpenRegion(6);
        AddRootLinks(builder, MoreSupportLinks);
        builder.CloseRegion();
    }

    /// <summary>
    /// Emits one menu column: a bold header link to headerPath, then a div whose content is the
    /// links fragment. AddContent with a RenderFragment wraps it in its own region, so the
    /// fragment's sequence numbers start fresh.
    /// </summary>
    private void AddMenuSection(RenderTreeBuilder builder, int sequence, string headerPath, string headerText, RenderFragment links)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "section-body ps-3");
        AddRootLink(builder, 2, headerPath, headerText, "section-header text-white fw-bold");
        builder.AddMarkupContent(3, " ");
        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "section-links d-flex flex-column");
        builder.AddContent(6, links);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Emits one action button: a wrapper div with the caller's section classes around a root link
    /// styled as btn. For example, the quote call yields a div with section-body ps-3 get-quote-btn
    /// holding an anchor whose href is ToRootDomainHref of quote.
    /// </summary>
    private void AddButton(RenderTreeBuilder builder, int sequence, string sectionClass, string path, string text)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", sectionClass);
        AddRootLink(builder, 2, path, text, "btn");
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Writes each pair as a root link, with a single-space separator before every item except the
    /// first. The seven AboutUsLinks therefore produce seven anchors and six separators, and an
    /// empty array writes nothing. The method opens no region, so callers wrap it in one or call it
    /// from a fragment. Sequences 0 and 1 repeat on each iteration, as loops in a render tree do.
    /// </summary>
    private void AddRootLinks(RenderTreeBuilder builder, (string Path, string Text)[] links)
    {
        for (var i = 0; i < links.Length; i++)
        {
            if (i > 0)
            {
                builder.AddMarkupContent(0, " ");
            }

            AddRootLink(builder, 1, links[i].Path, links[i].Text);
        }
    }

    /// <summary>
    /// The whole anchor sits in a region at the caller's sequence, so repeated calls with the same
    /// sequence, as in AddRootLinks, each get a self-contained 0 to 3 numbering. A null cssClass is
    /// dropped from the output rather than rendered as an empty class.
    /// </summary>
    private void AddRootLink(RenderTreeBuilder builder, int sequence, string path, string text, string? cssClass = null)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "a");
        builder.AddAttribute(1, "href", GlobalVariables.ToRootDomainHref(path));
        builder.AddAttribute(2, "class", cssClass);
        builder.AddContent(3, text);
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Unlike AddRootLink, this writes href exactly as given, sets no class attribute, and also
    /// invokes ToggleMenu when clicked.
    /// </summary>
    private void AddMenuLink(RenderTreeBuilder builder, int sequence, string href, string text)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "a");
        builder.AddAttribute(1, "onclick", ToggleMenuCallback);
        builder.AddAttribute(2, "href", href);
        builder.AddContent(3, text);
        builder.CloseElement();
        builder.CloseRegion();
    }
}
