/*
 * Builds the signed-in page header by hand with a RenderTreeBuilder. It emits a logo link, a
 * desktop link list, a login/logout component, a collapsible mobile menu, and a connect modal
 * placed after the nav. Both the desktop and the mobile copies of the menu are always emitted, and
 * CSS breakpoint classes decide which one is visible. State and handlers come from inherited
 * members such as IsLsEnabled, User, oktaUser, Features, CymeTiaUrl, ShowLSPopup, ToggleChevron,
 * ChevronIconClass and BeginSignOut. Fixed parts go out as markup strings driven by Bootstrap data
 * attributes, while parts that depend on state or need C# handlers are built frame by frame.
 */
using BlazorApplicationInsights;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.AspNetCore.Components.Web;
using My.AppMain;
using My.AppMain.Components;
using My.Shared;

namespace My.Norrivan.Shared;

/// <summary>
/// The top navigation menu
/// </summary>
public class LoggedInTopNav : LoggedInTopNavBase
{
    /// <summary>
    /// Sequence numbers here are fixed literals that Blazor's diff uses to match old and new
    /// frames. Each branch below uses its own range so that switching between the CymeTia
    /// states replaces nodes instead of patching them in place. Give any new frame a new number
    /// rather than renumbering existing ones.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Root element of the header. Every OpenElement here must be matched by a CloseElement in
        // the same nesting order, and this one is only closed by the last of the five closes near
        // the end of the method.
        builder.OpenElement(0, "nav");
        builder.AddAttribute(1, "class", "loggedInTopNav px-md-4 px-2 py-3 border-bottom border-borderDark");
        builder.AddAttribute(2, "role", "navigation");
        // A flex row holding three columns: the logo at w-25, the desktop menu at w-50, and login
        // plus the mobile toggle at w-25.
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "d-flex align-items-baseline w-100");

        // Logo
        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "flex-shrink-1 flex-sm-grow-1 w-25");
        builder.OpenElement(7, "a");
        // The logo's href comes from GlobalVariables.ToRootDomainHref, the same helper the
        // disabled branches use, so it is not one of this app's own relative routes.
        builder.AddAttribute(8, "href", GlobalVariables.ToRootDomainHref("home"));
        builder.AddAttribute(9, "aria-label", "NORRIVAN Home Page");
        // The whole inline SVG goes out as one markup frame. Blazor does not diff inside it, so
        // any change to this string replaces the block as a unit.
        builder.AddMarkupContent(10, "<svg class=\"logo\" viewBox=\"0 0 290 87\" version=\"1.1\" xmlns=\"http://www.w3.org/2000/svg\" xmlns:xlink=\"http://www.w3.org/1999/xlink\"><g stroke=\"none\" stroke-width=\"1\" fill-rule=\"evenodd\"><path d=\"M282.379,7.08 L282.379,5 L283.767,5 C284.476,5 285.231,5.154 285.231,5.986 C285.231,7.019 284.46,7.08 283.597,7.08 L282.379,7.08 Z M282.379,7.944 L283.551,7.944 L285.323,10.857 L286.464,10.857 L284.553,7.898 C285.539,7.774 286.294,7.25 286.294,6.048 C286.294,4.722 285.509,4.136 283.921,4.136 L281.362,4.136 L281.362,10.857 L282.379,10.857 L282.379,7.944 Z M278.865,7.482 C278.865,4.722 280.946,2.641 283.613,2.641 C286.249,2.641 288.329,4.722 288.329,7.482 C288.329,10.287 286.249,12.353 283.613,12.353 C280.946,12.353 278.865,10.287 278.865,7.482 Z M283.613,13.323 C286.787,13.323 289.501,10.857 289.501,7.482 C289.501,4.136 286.787,1.67 283.613,1.67 C280.406,1.67 277.693,4.136 277.693,7.482 C277.693,10.857 280.406,13.323 283.613,13.323 L283.613,13.323 Z\"></path>\n                        <path d=\"M67.902,85.891 L114.88,85.891 C145.665,85.395 155.877,73.243 155.877,62.827 C155.877,48.69 140.558,42.49 128.303,40.754 L128.303,40.506 C134.43,38.894 150.916,35.67 150.916,21.906 C150.916,2.562 121.154,2.066 112.984,2.066 L67.902,2.066 L67.902,5.166 C74.614,5.537 80.741,5.786 80.741,13.97 L80.741,73.987 C80.741,81.551 76.072,82.047 67.902,82.791 L67.902,85.891 Z M104.084,11.862 C104.231,9.01 104.376,5.786 111.817,5.786 C123.634,5.786 126.843,13.102 126.843,21.782 C126.843,34.43 123.634,39.638 104.084,39.638 L104.084,11.862 Z M104.084,43.358 L108.461,43.358 C117.944,43.73 130.783,45.591 130.783,63.323 C130.783,70.887 128.886,81.923 112.838,81.923 C106.711,81.923 104.084,79.939 104.084,74.359 L104.084,43.358 L104.084,43.358 Z\"></path>\n                        <path d=\"M65.262,26.94 L65.262,0.659 L60.949,0.659 C60.23,2.961 59.511,4.777 56.205,4.777 C52.036,4.777 45.28,0.78 33.78,0.78 C6.465,0.78 2.008,17.252 2.008,24.639 C2.008,30.21 2.008,40.626 26.591,50.557 L36.223,54.432 C45.567,58.187 52.324,61.093 52.324,69.207 C52.324,70.782 51.605,82.772 34.355,82.772 C16.097,82.772 7.759,69.087 4.885,56.854 L0.715,56.854 L0.715,86.769 L4.885,86.769 C5.459,84.831 6.178,82.651 9.197,82.651 C13.654,82.651 20.122,86.769 33.78,86.769 C60.23,86.769 69.43,72.114 69.43,61.456 C69.43,48.256 58.505,41.231 53.617,39.173 L32.485,30.331 C20.41,25.245 17.678,22.58 17.678,16.04 C17.678,8.168 25.585,4.535 33.06,4.535 C50.024,4.535 58.649,18.463 61.237,26.94 L65.262,26.94\"></path>\n                        <path d=\"M224.116,56.591 L220.697,56.591 C215.273,70.534 212.666,80.776 194.861,80.776 C186.961,80.776 186.301,81.079 186.301,75.156 L186.301,16.916 C186.301,6.058 192.537,4.644 200.792,4.274 L200.792,1.189 L151.128,1.189 L151.128,4.274 C156.433,4.644 163.849,6.181 163.849,14.325 L163.849,74.046 C163.849,81.572 157.73,81.942 151.128,82.806 L151.128,85.891 L219.282,85.891 L224.116,56.591\"></path>\n                        <path d=\"M259.891,71.451 L259.891,17.012 C259.891,6.154 266.127,4.74 274.381,4.37 L274.381,1.285 L224.716,1.285 L224.716,4.37 C230.023,4.74 237.438,6.277 237.438,14.421 C237.438,14.421 237.357,70.868 237.438,70.868 L237.438,72.756 C237.438,80.899 230.023,82.436 224.716,82.806 L224.716,85.891 L274.381,85.891 L274.381,82.806 C266.19,82.439 259.985,81.044 259.892,70.408 L259.891,71.451\"></path></g></svg>");
        builder.CloseElement();
        builder.CloseElement();
        // Whitespace-only markup frames like this one keep the spacing between inline elements
        // that a template would produce; removing them can shift layout slightly.
        builder.AddMarkupContent(11, "\n        ");

        // Desktop navigation
        builder.OpenElement(12, "div");
        // d-none plus d-md-block hides this list below the md breakpoint. The mobile block further
        // down uses d-md-none, so exactly one of the two menus is visible at any width.
        builder.AddAttribute(13, "class", "flex-grow-1 d-flex justify-content-center w-50 d-none d-md-block");
        builder.OpenElement(14, "ul");
        builder.AddAttribute(15, "id", "mainnav");
        builder.AddAttribute(16, "class", "nav justify-content-center");

        builder.OpenElement(17, "li");
        builder.AddAttribute(18, "class", "nav-item");
        // NavLink renders an anchor and adds an active CSS class when the current URI matches its
        // href. With NavLinkMatch.All the whole URI must match, not just a prefix.
        builder.OpenComponent<NavLink>(19);
        builder.AddComponentParameter(20, "class", "nav-link");
        // An empty href resolves to the document's base URI, so combined with NavLinkMatch.All the
        // Home link is marked active only at the app's root path.
        builder.AddComponentParameter(21, "href", "");
        builder.AddComponentParameter(22, "Match", NavLinkMatch.All);
        // ChildContent is passed as a RenderFragment. The sequence number 24 inside the lambda
        // belongs to that fragment's own frame list, not to this method's numbering.
        builder.AddAttribute(23, "ChildContent", (RenderFragment)(content => content.AddContent(24, "Home")));
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(25, "\n                ");

        // The Policies dropdown is fixed markup opened by Bootstrap's data-bs-toggle="dropdown"
        // script in the browser, with no Blazor event involved. Its hrefs are relative, so they
        // resolve against the base URI.
        builder.AddMarkupContent(26, "<li class=\"nav-item\"><a class=\"btn btn-link dropdown-toggle nav-link text-decoration-none norrivan-dropdown-toggle\" role=\"button\" data-bs-toggle=\"dropdown\" aria-expanded=\"false\" tabindex=\"0\">Policies</a>\n                    <ul class=\"dropdown-menu dropdown-menu-desktop dropdown-menu-navigation rounded-3\"><li><a href=\"my-policies\" class=\"text-nowrap small text-decoration-none fw-semibold px-4 py-2 my-1 d-block w-100 hover-bold\"><img src=\"/images/file-alt.svg\" class=\"icon-sm me-2\" alt=\"My policies icon\">My policies\n                            </a></li>\n                        <li><a href=\"my-documents\" class=\"text-nowrap small text-decoration-none fw-semibold px-4 py-2 my-1 d-block w-100 hover-bold\"><img src=\"/images/copy-alt.svg\" class=\"icon-sm me-2\" alt=\"My documents icon\">My documents\n                            </a></li>\n                        <li><a href=\"contact-my-agent\" class=\"text-nowrap small text-decoration-none fw-semibold px-4 py-2 my-1 d-block w-100 hover-bold\"><img src=\"/images/person.svg\" class=\"icon-sm me-2\" alt=\"Contact Agent icon\">Contact Agent\n                            </a></li></ul></li>\n                ");

        // This li wraps whichever of the three branches below runs and is closed once after them,
        // so every branch must leave the builder at the same nesting depth.
        builder.OpenElement(27, "li");
        builder.AddAttribute(28, "class", "nav-item");
        // The CymeTia entry has three states, and the mobile block below repeats them, so
        // change both together. If the feature is off, show a marketing link on the root domain.
        // If neither the signed-in user nor the impersonated user has a CymeTiaId, show a
        // link that opens the connect dialog. Otherwise show the dropdown with the flagged items.
        if (!IsLsEnabled)
        {
            builder.OpenElement(29, "a");
            builder.AddAttribute(30, "class", "nav-link");
            // When CymeTia is disabled, the link points to the root-domain page, not to a
            // route inside this app.
            builder.AddAttribute(31, "href", GlobalVariables.ToRootDomainHref("life-insurance/cymetia"));
            builder.AddContent(32, "CymeTia");
            builder.CloseElement();
        }
        else if (string.IsNullOrEmpty(User.CymeTiaId) && string.IsNullOrEmpty(oktaUser.ImpersonatedUser.CymeTiaId))
        {
            builder.OpenElement(33, "a");
            // javascript:void(0) keeps the anchor clickable and styled as a link while the browser
            // does not navigate, leaving the click to the Blazor handler.
            builder.AddAttribute(34, "href", "javascript:void(0);");
            builder.AddAttribute(35, "class", "nav-link cursor-pointer");
            // The callback is created with this component as its receiver, so Blazor dispatches
            // the click through this component rather than through whatever component rendered the
            // markup.
            builder.AddAttribute(36, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ShowLSPopup));
            builder.AddContent(37, "CymeTia");
            builder.CloseElement();
        }
        else
        {
            // The toggle anchor is fixed markup, but the list after it is built frame by frame
            // because each item depends on a feature flag evaluated at render time.
            builder.AddMarkupContent(38, "<a class=\"btn btn-link dropdown-toggle nav-link text-decoration-none norrivan-dropdown-toggle\" role=\"button\" data-bs-toggle=\"dropdown\" aria-expanded=\"false\" tabindex=\"0\">CymeTia</a>\n                        ");
            builder.OpenElement(39, "ul");
            builder.AddAttribute(40, "class", "dropdown-menu dropdown-menu-desktop dropdown-menu-navigation rounded-3");
            // Features.FlagEnabled is evaluated on every render and each flag is checked on its
            // own. With all three off, the dropdown still renders, but with an empty ul.
            if (Features.FlagEnabled("CymeTiaDashboard"))
            {
                builder.OpenElement(41, "li");
                builder.AddAttribute(42, "class", "nav-item");
                builder.OpenElement(43, "a");
                builder.AddAttribute(44, "class", "text-nowrap small text-decoration-none fw-medium px-4 py-2 my-1 d-block w-100 hover-bold");
                // CymeTiaUrl is set in the base class. The trailing icon marks the link as
                // external.
                builder.AddAttribute(45, "href", CymeTiaUrl);
                builder.AddMarkupContent(46, "<img src=\"/images/cymetia.svg\" class=\"icon-sm me-2\" alt=\"CymeTia dashboard icon\">Dashboard\n                                        <i class=\"fa-solid fa-arrow-up-right-from-square icon-super\"></i>");
                builder.CloseElement();
                builder.CloseElement();
            }
            if (Features.FlagEnabled("CymeTiaVault"))
            {
                // When the vault flag is on, the item is added as a single markup frame. Its
                // relative href resolves against the base URI like the Policies links.
                builder.AddMarkupContent(47, "<li><a class=\"text-nowrap small text-decoration-none fw-medium px-4 py-2 my-1 d-block w-100 hover-bold\" href=\"my-digital-vault\"><img src=\"/images/shield-checked.svg\" class=\"icon-sm me-2\" alt=\"CymeTia vault icon\">Digital Vault\n                                    </a></li>");
            }
            if (Features.FlagEnabled("CymeTiaEstatePlanning"))
            {
                builder.AddMarkupContent(48, "<li><a class=\"text-nowrap small text-decoration-none fw-medium px-4 py-2 my-1 d-block w-100 hover-bold\" href=\"estate-planning\"><img src=\"/images/estate-planning.svg\" class=\"icon-sm me-2\" alt=\"Estate planning icon\">Estate planning\n                                    </a></li>");
            }
            // Closes the dropdown ul opened at sequence 39. The li from sequence 27 stays open
            // until after the if/else chain.
            builder.CloseElement();
        }
        // Closes the nav-item li for all three branches.
        builder.CloseElement();
        builder.AddMarkupContent(49, "\n                ");

        builder.OpenElement(50, "li");
        builder.AddAttribute(51, "class", "nav-item");
        builder.OpenComponent<NavLink>(52);
        builder.AddComponentParameter(53, "class", "nav-link");
        // A leading slash makes this path root-relative rather than base-relative, unlike the
        // other links. The query string is part of the href that NavLink compares against the
        // current URI.
        builder.AddComponentParameter(54, "href", "/Schedule-Payment?policyId=0");
        builder.AddComponentParameter(55, "Match", NavLinkMatch.All);
        builder.AddAttribute(56, "ChildContent", (RenderFragment)(content => content.AddContent(57, "Payments")));
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(58, "\n                ");

        builder.OpenElement(59, "li");
        builder.AddAttribute(60, "class", "nav-item");
        builder.OpenComponent<NavLink>(61);
        builder.AddComponentParameter(62, "class", "nav-link");
        builder.AddComponentParameter(63, "href", "forms");
        builder.AddComponentParameter(64, "Match", NavLinkMatch.All);
        builder.AddAttribute(65, "ChildContent", (RenderFragment)(content => content.AddContent(66, "Forms")));
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(67, "\n                ");

        builder.OpenElement(68, "li");
        builder.AddAttribute(69, "class", "nav-item");
        builder.OpenComponent<NavLink>(70);
        builder.AddComponentParameter(71, "class", "nav-link");
        builder.AddComponentParameter(72, "href", "faq");
        builder.AddComponentParameter(73, "Match", NavLinkMatch.All);
        builder.AddAttribute(74, "ChildContent", (RenderFragment)(content => content.AddContent(75, "FAQ")));
        builder.CloseComponent();
        builder.CloseElement();

        // Closes the mainnav ul.
        builder.CloseElement();
        // Closes the desktop column div.
        builder.CloseElement();
        builder.AddMarkupContent(76, "\n        ");

        // Login / logout and mobile menu
        builder.OpenElement(77, "div");
        builder.AddAttribute(78, "class", "flex-grow-1 flex-md-shrink-1 d-flex justify-content-end w-25");
        // The login/logout component is rendered with no parameters, so everything it shows comes
        // from its own code.
        builder.OpenComponent<OktaLoginLogout>(79);
        builder.CloseComponent();
        builder.AddMarkupContent(80, "\n\n            ");

        // This wrapper is visible only below the md breakpoint and holds the hamburger button and
        // the collapsible menu.
        builder.OpenElement(81, "div");
        builder.AddAttribute(82, "class", "d-sm-block d-md-none");
        // The hamburger uses Bootstrap's collapse toggle with href="#mobileMenu", so it must keep
        // matching the id of the ul that follows.
        builder.AddMarkupContent(83, "<a class=\"btn btn-link fw-bold text-decoration-none text-primary\" role=\"button\" data-bs-toggle=\"collapse\" href=\"#mobileMenu\" aria-controls=\"collapseExample\" aria-expanded=\"false\"><span class=\"fs-3\"><i class=\"fa-solid fa-bars\"></i></span></a>\n\n                ");
        builder.OpenElement(84, "ul");
        builder.AddAttribute(85, "id", "mobileMenu");
        // The ul uses the collapse class for its show/hide behaviour and borrows dropdown-menu
        // only for styling. The inline left:0 pins it to the left edge of its positioned
        // container.
        builder.AddAttribute(86, "class", "collapse dropdown-menu w-100 mt-3 border border-primary rounded-0 border-start-0 border-end-0 px-4 pb-5");
        builder.AddAttribute(87, "style", "left:0;");
        builder.AddMarkupContent(88, "<li class=\"border-bottom border-borderDark \"><a class=\"nav-link text-primary px-0 py-3 fw-bold\" href=\"dashboard\">Home</a></li>\n                    ");

        // The Policies item holds both a Bootstrap collapse toggle for its submenu and a Blazor
        // click handler that flips the chevron icon.
        builder.OpenElement(89, "li");
        builder.AddAttribute(90, "id", "policiesMenuParent");
        builder.AddAttribute(91, "class", "border-bottom border-borderDark mobile-subnav");
        // ToggleChevron("policies") and ChevronIconClass("policies") on the icon below use the
        // same key. Changing one key without the other leaves the icon out of step with its
        // submenu.
        builder.AddAttribute(92, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ToggleChevron("policies")));
        // Stopping propagation keeps a click on this submenu item from also being handled as a
        // click on the elements that contain it.
        builder.AddEventStopPropagationAttribute(93, "onclick", true);
        builder.OpenElement(94, "a");
        builder.AddAttribute(95, "class", "nav-link text-primary px-0 py-3 fw-bold");
        builder.AddAttribute(96, "data-bs-toggle", "collapse");
        // The href and aria-controls here must match the id of the policiesMenu ul emitted just
        // below, or Bootstrap's collapse toggle finds no target.
        builder.AddAttribute(97, "href", "#policiesMenu");
        builder.AddAttribute(98, "role", "button");
        builder.AddAttribute(99, "aria-expanded", "false");
        builder.AddAttribute(100, "aria-controls", "policiesMenu");
        builder.AddContent(101, "Policies");
        builder.OpenElement(102, "i");
        // The icon class is recomputed on every render, so the chevron changes only after a
        // re-render that follows the ToggleChevron click.
        builder.AddAttribute(103, "class", "fa-solid nav-chevron " + ChevronIconClass("policies") + " ms-2");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(104, "\n                        ");
        // These are the same three Policies links as the desktop dropdown, with mobile styling.
        // Edit them together with the desktop block.
        builder.AddMarkupContent(105, "<ul id=\"policiesMenu\" class=\"collapse pb-3 list-style-none\"><li><a class=\"nav-link text-primary fw-bold p-0 mb-2 hover-bold\" href=\"my-policies\"><img src=\"/images/file-alt.svg\" class=\"icon-sm me-2\" alt=\"My policies icon\">My policies\n                                </a></li>\n                            <li><a class=\"nav-link text-primary fw-bold p-0 mb-2 hover-bold\" href=\"my-documents\"><img src=\"/images/copy-alt.svg\" class=\"icon-sm me-2\" alt=\"My documents icon\">My documents\n                                </a></li>\n                            <li><a class=\"nav-link text-primary fw-bold p-0 mb-2 hover-bold\" href=\"contact-my-agent\"><img src=\"/images/person.svg\" class=\"icon-sm me-2\" alt=\"Contact Agent icon\">Contact Agent\n                                </a></li></ul>");
        // Closes the policiesMenuParent li.
        builder.CloseElement();

        // Repeats the three-way condition from the desktop menu in the same order. Each branch
        // emits exactly one complete li.
        if (!IsLsEnabled)
        {
            builder.OpenElement(106, "li");
            builder.AddAttribute(107, "class", "border-bottom border-borderDark");
            builder.OpenElement(108, "a");
            builder.AddAttribute(109, "class", "nav-link text-primary fw-bold p-0 mb-2");
            builder.AddAttribute(110, "href", GlobalVariables.ToRootDomainHref("life-insurance/cymetia"));
            builder.AddContent(111, "CymeTia");
            builder.CloseElement();
            builder.CloseElement();
        }
        else if (string.IsNullOrEmpty(User.CymeTiaId) && string.IsNullOrEmpty(oktaUser.ImpersonatedUser.CymeTiaId))
        {
            builder.OpenElement(112, "li");
            builder.AddAttribute(113, "class", "border-bottom border-borderDark");
            // Unlike the desktop connect link, this state uses a NavLink with no href. The class
            // and onclick values are passed as parameters that NavLink puts on its anchor.
            builder.OpenComponent<NavLink>(114);
            builder.AddComponentParameter(115, "class", "nav-link text-primary px-0 py-3 fw-bold");
            builder.AddComponentParameter(116, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ShowLSPopup));
            builder.AddComponentParameter(117, "Match", NavLinkMatch.All);
            builder.AddAttribute(118, "ChildContent", (RenderFragment)(content => content.AddContent(119, "CymeTia")));
            builder.CloseComponent();
            builder.CloseElement();
        }
        else
        {
            builder.OpenElement(120, "li");
            builder.AddAttribute(121, "class", "border-bottom border-borderDark mobile-subnav");
            // This li is paired with the "cymetia" key in ChevronIconClass below, the same way the
            // Policies item uses "policies".
            builder.AddAttribute(122, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ToggleChevron("cymetia")));
            builder.AddEventStopPropagationAttribute(123, "onclick", true);
            builder.OpenElement(124, "a");
            builder.AddAttribute(125, "id", "lsMenuParent");
            builder.AddAttribute(126, "class", "nav-link text-primary px-0 py-3 fw-bold");
            builder.AddAttribute(127, "data-bs-toggle", "collapse");
            // The href and aria-controls target the lsMenu ul built below, and its id has to stay
            // in sync with them.
            builder.AddAttribute(128, "href", "#lsMenu");
            builder.AddAttribute(129, "role", "button");
            builder.AddAttribute(130, "aria-expanded", "false");
            builder.AddAttribute(131, "aria-controls", "lsMenu");
            builder.AddContent(132, "CymeTia");
            builder.OpenElement(133, "i");
            builder.AddAttribute(134, "class", "fa-solid nav-chevron " + ChevronIconClass("cymetia") + " ms-2");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(135, "\n                            ");
            builder.OpenElement(136, "ul");
            builder.AddAttribute(137, "id", "lsMenu");
            builder.AddAttribute(138, "class", "collapse pb-3 list-style-none");
            // The same three flags as the desktop dropdown, checked in the same order. Because the
            // markup is separate, adding an item means editing both blocks.
            if (Features.FlagEnabled("CymeTiaDashboard"))
            {
                builder.OpenElement(139, "li");
                builder.AddAttribute(140, "class", "nav-item");
                builder.OpenElement(141, "a");
                builder.AddAttribute(142, "class", "nav-link text-primary fw-bold p-0 mb-2 hover-bold");
                builder.AddAttribute(143, "href", CymeTiaUrl);
                builder.AddMarkupContent(144, "<img src=\"/images/cymetia.svg\" class=\"icon-sm me-2\" alt=\"CymeTia dashboard icon\"> Dashboard <i class=\"fa-solid fa-arrow-up-right-from-square icon-super\"></i>");
                builder.CloseElement();
                builder.CloseElement();
            }
            if (Features.FlagEnabled("CymeTiaVault"))
            {
                builder.AddMarkupContent(145, "<li><a class=\"nav-link text-primary fw-bold p-0 mb-2 hover-bold\" href=\"my-digital-vault\"><img src=\"/images/shield-checked.svg\" class=\"icon-sm me-2\" alt=\"CymeTia vault icon\"> Digital Vault</a></li>");
            }
            if (Features.FlagEnabled("CymeTiaEstatePlanning"))
            {
                builder.AddMarkupContent(146, "<li><a class=\"nav-link text-primary fw-bold p-0 mb-2 hover-bold\" href=\"estate-planning\"><img src=\"/images/estate-planning.svg\" class=\"icon-sm me-2\" alt=\"Estate planning icon\"> Estate planning</a></li>");
            }
            // Closes the lsMenu ul.
            builder.CloseElement();
            // Closes the li opened at sequence 120.
            builder.CloseElement();
        }

        // The remaining mobile links are fixed markup. The Payments link uses the same
        // root-relative path and query as the desktop NavLink.
        builder.AddMarkupContent(147, "<li><a class=\"nav-link text-primary px-0 py-3 border-bottom border-borderDark fw-bold\" href=\"/Schedule-Payment?policyId=0\">Payments</a></li>\n                    ");
        builder.AddMarkupContent(148, "<li><a class=\"nav-link text-primary px-0 py-3 border-bottom border-borderDark fw-bold\" href=\"forms\">Forms</a></li>\n                    ");
        builder.AddMarkupContent(149, "<li><a class=\"nav-link text-primary px-0 py-3 border-bottom border-borderDark fw-bold\" href=\"faq\">FAQ</a></li>\n                    ");
        // Account settings appears in this mobile list but not in the desktop mainnav ul above.
        builder.AddMarkupContent(150, "<li><a class=\"nav-link text-primary px-0 py-3 border-bottom border-borderDark fw-bold\" href=\"account-settings\">Account settings</a></li>\n                    ");
        builder.OpenElement(151, "li");
        builder.OpenElement(152, "a");
        builder.AddAttribute(153, "class", "nav-link text-primary px-0 py-3 border-bottom border-borderDark fw-bold");
        // Logout is a Blazor click handler rather than an href, so sign-out runs through the
        // inherited BeginSignOut method.
        builder.AddAttribute(154, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, BeginSignOut));
        builder.AddMarkupContent(155, "<i class=\"fa-solid fa-arrow-right-from-bracket me-2\"></i>Logout");
        builder.CloseElement();
        builder.CloseElement();

        // Closes the mobileMenu ul.
        builder.CloseElement();
        // Closes the mobile-only wrapper div.
        builder.CloseElement();
        // Closes the right-hand column div.
        builder.CloseElement();
        // Closes the flex row div.
        builder.CloseElement();
        // Closes the root nav element.
        builder.CloseElement();
        builder.AddMarkupContent(156, "\n\n");

        // The modal is rendered as a sibling after the nav, not inside it, so it stays out of the
        // header's flex layout and the collapsed mobile menu.
        builder.OpenComponent<LSConnectModal>(157);
        // Blazor fills component references only after the render completes. LSConnectModal is
        // therefore unset while this method runs for the first time and is usable only from code
        // that runs afterwards.
        builder.AddComponentReferenceCapture(158, modal => LSConnectModal = (LSConnectModal)modal);
        builder.CloseComponent();
    }
}
