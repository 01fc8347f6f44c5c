/*
 * Renders the left navigation menu as a Bootstrap-styled list whose items depend on the user's
 * authorization, using state and helpers inherited from LeftNavBase. When ShowMenu is true, three
 * AuthorizeView blocks are emitted in order into one outer list. The first holds links for users
 * who are not authorized, the second a single link gated by the CustomerService policy, and the
 * third the full menu gated by the Policyholder policy. Inside the policyholder block, collapsible
 * submenus pair Bootstrap's client-side collapse with ToggleChevron and ChevronIconClass, which
 * share a key per section. Base-class flags and Features.FlagEnabled checks decide which links
 * appear and where several of them point.
 */
#pragma warning disable 1591

namespace My.Norrivan.Shared
{
    public class LeftNav : global::My.Norrivan.Shared.LeftNavBase
    {
        #pragma warning disable 1998
        /// <summary>
        /// The renderer calls this on each render of the component and diffs the new frames against
        /// the previous ones. The first integer in each builder call is a sequence number tied to a
        /// fixed position in this method. The numbers here are unique and rise through the method,
        /// and the diff uses them to line up old and new frames, so any new item needs numbers of
        /// its own. Warning 1998 is turned off around the method because it contains no await.
        /// </summary>
        protected override void BuildRenderTree(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // When ShowMenu is false nothing is emitted, not even the outer list, so every item
            // below depends on it. The menu appears or vanishes only when the component re-renders
            // after ShowMenu changes.
            if(ShowMenu)
            {
                // Outer list that holds all three AuthorizeView blocks; it stays open until the
                // last CloseElement, so the items from every block end up as siblings in one ul.
                __builder.OpenElement(0, "ul");
                __builder.AddAttribute(1, "class", "nav flex-column");
                // AuthorizeView with no Policy set, and only its NotAuthorized fragment supplied.
                // With no policy or roles the view treats any authenticated user as authorized, so
                // these items show only for a user who is not authenticated, and the block adds
                // nothing otherwise.
                __builder.OpenComponent<global::Microsoft.AspNetCore.Components.Authorization.AuthorizeView>(2);
                // The context argument is the AuthenticationState the view passes in; none of
                // these fragments read it. Each item follows one pattern: an li with class
                // nav-item, a NavLink with class nav-link, an href, Match set to All and a text
                // label as ChildContent.
                __builder.AddAttribute(3, "NotAuthorized", (global::Microsoft.AspNetCore.Components.RenderFragment<Microsoft.AspNetCore.Components.Authorization.AuthenticationState>)((context) => (__builder2) => {
                    __builder2.OpenElement(4, "li");
                    __builder2.AddAttribute(5, "class", "nav-item");
                    // NavLink renders an anchor and adds the active class when the current URL
                    // matches its href; with NavLinkMatch.All the whole URL must match, not just a
                    // prefix.
                    __builder2.OpenComponent<global::Microsoft.AspNetCore.Components.Routing.NavLink>(6);
                    __builder2.AddComponentParameter(7, "class", "nav-link");
                    // An empty href resolves to the document's base URI, so this Login item links
                    // to the app root and, with Match.All, is highlighted only on that root page.
                    __builder2.AddComponentParameter(8, "href", "");
                    // RuntimeHelpers.TypeCheck just returns its argument; its role is to make the
                    // Match value checked as a NavLinkMatch at build time.
                    __builder2.AddComponentParameter(9, "Match", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.Routing.NavLinkMatch>(global::Microsoft.AspNetCore.Components.Routing.NavLinkMatch.All));
                    __builder2.AddAttribute(10, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                        __builder3.AddContent(11, "Login");
                    }
                    ));
                    __builder2.CloseComponent();
                    __builder2.CloseElement();
                    // Whitespace text between list items, which keeps the spacing the markup had;
                    // it adds no element.
                    __builder2.AddMarkupContent(12, "\n                ");
                    __builder2.OpenElement(13, "li");
                    __builder2.AddAttribute(14, "class", "nav-item");
                    __builder2.OpenComponent<global::Microsoft.AspNetCore.Components.Routing.NavLink>(15);
                    __builder2.AddComponentParameter(16, "class", "nav-link");
                    // Relative hrefs such as register and pay resolve against the document's base
                    // URI; for example, with a base of /app/ this link goes to /app/register.
                    __builder2.AddComponentParameter(17, "href", "register");
                    __builder2.AddComponentParameter(18, "Match", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.Routing.NavLinkMatch>(global::Microsoft.AspNetCore.Components.Routing.NavLinkMatch.All));
                    __builder2.AddAttribute(19, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                        __builder3.AddContent(20, "Register");
                    }
                    ));
                    __builder2.CloseComponent();
                    __builder2.CloseElement();
                    __builder2.AddMarkupContent(21, "\n                ");
                    __builder2.OpenElement(22, "li");
                    __builder2.AddAttribute(23, "class", "nav-item");
                    __builder2.OpenComponent<global::Microsoft.AspNetCore.Components.Routing.NavLink>(24);
                    __builder2.AddComponentParameter(25, "class", "nav-link");
                    __builder2.AddComponentParameter(26, "href", "pay");
                    __builder2.AddComponentParameter(27, "Match", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.Routing.NavLinkMatch>(global::Microsoft.AspNetCore.Components.Routing.NavLinkMatch.All));
                    __builder2.AddAttribute(28, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                        __builder3.AddContent(29, "Make a payment");
                    }
                    ));
                    __builder2.CloseComponent();
                    __builder2.CloseElement();
                    __builder2.AddMarkupContent(30, "\n                ");
                    __builder2.OpenElement(31, "li");
                    __builder2.AddAttribute(32, "class", "nav-item");
                    __builder2.OpenComponent<global::Microsoft.AspNetCore.Components.Routing.NavLink>(33);
                    __builder2.AddComponentParameter(34, "class", "nav-link");
                    // ACEUrl comes from LeftNavBase and is read on every render, so the Start a
                    // claim link follows its current value; the policyholder block uses the same
                    // value for the same label.
                    __builder2.AddComponentParameter(35, "href", ACEUrl);
                    __builder2.AddComponentParameter(36, "Match", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.Routing.NavLinkMatch>(global::Microsoft.AspNetCore.Components.Routing.NavLinkMatch.All));
                    __builder2.AddAttribute(37, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                        __builder3.AddContent(38, "Start a claim");
                    }
                    ));
                    __builder2.CloseComponent();
                    __builder2.CloseElement();
                    __builder2.AddMarkupContent(39, "\n                ");
                    __builder2.OpenElement(40, "li");
                    __builder2.AddAttribute(41, "class", "nav-item");
                    __builder2.OpenComponent<global::Microsoft.AspNetCore.Components.Routing.NavLink>(42);
                    __builder2.AddComponentParameter(43, "class", "nav-link");
                    __builder2.AddComponentParameter(44, "href", "forms");
                    __builder2.AddComponentParameter(45, "Match", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.Routing.NavLinkMatch>(global::Microsoft.AspNetCore.Components.Routing.NavLinkMatch.All));
                    __builder2.AddAttribute(46, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                        __builder3.AddContent(47, "Forms");
                    }
                    ));
                    __builder2.CloseComponent();
                    __builder2.CloseElement();
                    __builder2.AddMarkupContent(48, "\n                ");
                    __builder2.OpenElement(49, "li");
                    __builder2.AddAttribute(50, "class", "nav-item");
                    __builder2.OpenComponent<global::Microsoft.AspNetCore.Components.Routing.NavLink>(51);
                    __builder2.AddComponentParameter(52, "class", "nav-link");
                    __builder2.AddComponentParameter(53, "href", "privacy");
                    __builder2.AddComponentParameter(54, "Match", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.Routing.NavLinkMatch>(global::Microsoft.AspNetCore.Components.Routing.NavLinkMatch.All));
                    __builder2.AddAttribute(55, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                        __builder3.AddContent(56, "Privacy preferences");
                    }
                    ));
                    __builder2.CloseComponent();
                    __builder2.CloseElement();
                    __builder2.AddMarkupContent(57, "\n                ");
                    __builder2.OpenElement(58, "li");
                    __builder2.AddAttribute(59, "class", "nav-item");
                    __builder2.OpenComponent<global::Microsoft.AspNetCore.Components.Routing.NavLink>(60);
                    __builder2.AddComponentParameter(61, "class", "nav-link");
                    __builder2.AddComponentParameter(62, "href", "faq");
                    __builder2.AddComponentParameter(63, "Match", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.Routing.NavLinkMatch>(global::Microsoft.AspNetCore.Components.Routing.NavLinkMatch.All));
                    __builder2.AddAttribute(64, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                        __builder3.AddContent(65, "Account FAQs");
                    }
                    ));
                    __builder2.CloseComponent();
                    __builder2.CloseElement();
                    __builder2.AddMarkupContent(66, "\n                ");
                    __builder2.OpenElement(67, "li");
                    __builder2.AddAttribute(68, "class", "nav-item");
                    __builder2.OpenComponent<global::Microsoft.AspNetCore.Components.Routing.NavLink>(69);
                    __builder2.AddComponentParameter(70, "class", "nav-link");
                    // A NavLink can take an absolute address; Blazor's link handling only
                    // intercepts addresses under the base URI, so following this one is a full
                    // browser navigation away from the app.
                    __builder2.AddComponentParameter(71, "href", "https://www.insurer.example/life-insurance/cymetia/");
                    __builder2.AddComponentParameter(72, "Match", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.Routing.NavLinkMatch>(global::Microsoft.AspNetCore.Components.Routing.NavLinkMatch.All));
                    __builder2.AddAttribute(73, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                        __builder3.AddContent(74, "CymeTia");
                    }
                    ));
                    __builder2.CloseComponent();
                    __builder2.CloseElement();
                }
                ));
                __builder.CloseComponent();
                __builder.AddMarkupContent(75, "\n        ");
                // Second AuthorizeView, gated by the CustomerService policy: its ChildContent
                // shows the Find customer link only when that policy passes. The three views are
                // evaluated independently, so a user who satisfies both this policy and
                // Policyholder gets both sets of items in the same list.
                __builder.OpenComponent<global::Microsoft.AspNetCore.Components.Authorization.AuthorizeView>(76);
                __builder.AddComponentParameter(77, "Policy", "CustomerService");
                __builder.AddAttribute(78, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment<Microsoft.AspNetCore.Components.Authorization.AuthenticationState>)((context) => (__builder2) => {
                    __builder2.OpenElement(79, "li");
                    __builder2.AddAttribute(80, "class", "nav-item");
                    __builder2.OpenComponent<global::Microsoft.AspNetCore.Components.Routing.NavLink>(81);
                    __builder2.AddComponentParameter(82, "class", "nav-link");
                    // Relative route like the others; with Match.All the item is marked active
                    // only on the exact find-customer page, not on pages below it.
                    __builder2.AddComponentParameter(83, "href", "find-customer");
                    __builder2.AddComponentParameter(84, "Match", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.Routing.NavLinkMatch>(global::Microsoft.AspNetCore.Components.Routing.NavLinkMatch.All));
                    __builder2.AddAttribute(85, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                        __builder3.AddContent(86, "Find customer");
                    }
                    ));
                    __builder2.CloseComponent();
                    __builder2.CloseElement();
                }
                ));
                __builder.CloseComponent();
                __builder.AddMarkupContent(87, "\n        ");
                // Third AuthorizeView, gated by the Policyholder policy, holding the main account
                // menu. Its content goes through the Authorized fragment rather than ChildContent;
                // AuthorizeView accepts either one, and nothing is shown when the policy fails
                // because no NotAuthorized fragment is given.
                __builder.OpenComponent<global::Microsoft.AspNetCore.Components.Authorization.AuthorizeView>(88);
                __builder.AddComponentParameter(89, "Policy", "Policyholder");
                __builder.AddAttribute(90, "Authorized", (global::Microsoft.AspNetCore.Components.RenderFragment<Microsoft.AspNetCore.Components.Authorization.AuthenticationState>)((context) => (__builder2) => {
                    // The first policyholder item hosts a component that receives no parameters,
                    // inside an li that also carries the leftnav-mobile class.
                    __builder2.OpenElement(91, "li");
                    __builder2.AddAttribute(92, "class", "nav-item leftnav-mobile");
                    __builder2.OpenComponent<global::My.AppMain.Components.OktaLoginLogoutLeftNav>(93);
                    __builder2.CloseComponent();
                    __builder2.CloseElement();
                    __builder2.AddMarkupContent(94, "\n                ");
                    __builder2.OpenElement(95, "li");
                    __builder2.AddAttribute(96, "class", "nav-item");
                    __builder2.OpenComponent<global::Microsoft.AspNetCore.Components.Routing.NavLink>(97);
                    __builder2.AddComponentParameter(98, "class", "nav-link");
                    __builder2.AddComponentParameter(99, "href", "my-policies");
                    __builder2.AddComponentParameter(100, "Match", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.Routing.NavLinkMatch>(global::Microsoft.AspNetCore.Components.Routing.NavLinkMatch.All));
                    __builder2.AddAttribute(101, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                        // MyPolicies, from LeftNavBase, supplies the label text; AddContent writes
                        // a string as escaped text, so any markup in it is shown literally rather
                        // than parsed.
                        __builder3.AddContent(102, MyPolicies);
                    }
                    ));
                    __builder2.CloseComponent();
                    __builder2.CloseElement();
                    __builder2.AddMarkupContent(103, "\n\n                ");
                    // Collapsible My account section. This li holds only the toggle, and the next
                    // sibling li, with id headerSubMenu, holds the submenu items. The anchor's
                    // href and aria-controls both point at headerSubMenu, so renaming the id means
                    // changing all three values together.
                    __builder2.OpenElement(104, "li");
                    __builder2.AddAttribute(105, "class", "nav-item");
                    // The click handler sits on the li, not the anchor, so it runs for any click
                    // in the row. Because the callback is created with this component as receiver,
                    // the component re-renders after ToggleChevron("header") returns, and
                    // ChevronIconClass("header") then supplies the new icon class.
                    __builder2.AddAttribute(106, "onclick", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, 
                                                                                  () => ToggleChevron("header")
                    ));
                    // Stops the click from bubbling to handlers on enclosing elements, so opening
                    // or closing a section does not also fire any onclick further up the tree.
                    Microsoft.AspNetCore.Components.Web.WebRenderTreeBuilderExtensions.AddEventStopPropagationAttribute(__builder2, 107, "onclick", true);
                    __builder2.OpenElement(108, "a");
                    __builder2.AddAttribute(109, "class", "nav-link");
                    // Bootstrap's collapse plugin opens and closes the target on the client. The
                    // renderer diffs against its own previous output, not the live page, so values
                    // that never change here, such as aria-expanded="false" and the submenu's
                    // collapse class, are not written again on re-render, and the state Bootstrap
                    // has set survives.
                    __builder2.AddAttribute(110, "data-bs-toggle", "collapse");
                    __builder2.AddAttribute(111, "href", "#headerSubMenu");
                    __builder2.AddAttribute(112, "role", "button");
                    __builder2.AddAttribute(113, "aria-expanded", "false");
                    __builder2.AddAttribute(114, "aria-controls", "headerSubMenu");
                    __builder2.AddContent(115, "My account");
                    __builder2.OpenElement(116, "i");
                    // The chevron class is rebuilt on each render from ChevronIconClass with the
                    // key header; for example, if it returns a class X, the element gets "fa-solid
                    // nav-chevron X ms-2". Each section passes the same key to ToggleChevron and
                    // ChevronIconClass: header, payment or cymetia.
                    __builder2.AddAttribute(117, "class", "fa-solid nav-chevron " + (
                                                                                      ChevronIconClass("header")
                    ) + " ms-2");
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                    // These three closes end the icon, the anchor and the toggle li, in that
                    // order, so the submenu li that follows is a sibling of the toggle, not its
                    // child.
                    __builder2.CloseElement();
                    __builder2.AddMarkupContent(118, "\n                ");
                    __builder2.OpenElement(119, "li");
                    // Starts hidden through Bootstrap's collapse class; the nested list and its
                    // items are always in the page, only shown or hidden.
                    __builder2.AddAttribute(120, "class", "collapse");
                    __builder2.AddAttribute(121, "id", "headerSubMenu");
                    __builder2.OpenElement(122, "ul");
                    __builder2.AddAttribute(123, "class", "nav flex-column ms-3");
                         // The AddressInBlazor flag chooses where Address points: the address-info
                         // page when on, the WebForms AddressInfo page when off. Both branches
                         // render the same label and icon, but each has its own sequence numbers,
                         // so turning the flag makes the diff treat the item as a different one.
                         if (Features.FlagEnabled("AddressInBlazor"))
                        {
                        __builder2.OpenElement(124, "li");
                        __builder2.AddAttribute(125, "class", "nav-item");
                        __builder2.OpenComponent<global::Microsoft.AspNetCore.Components.Routing.NavLink>(126);
                        __builder2.AddComponentParameter(127, "class", "nav-link");
                        __builder2.AddComponentParameter(128, "href", "address-info");
                        __builder2.AddComponentParameter(129, "Match", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.Routing.NavLinkMatch>(global::Microsoft.AspNetCore.Components.Routing.NavLinkMatch.All));
                        __builder2.AddAttribute(130, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                            // AddMarkupContent inserts this string as raw HTML, which is how the
                            // icon image and the label sit together inside the link; unlike
                            // AddContent it does no escaping, so only fixed markup belongs here.
                            __builder3.AddMarkupContent(131, "<img src=\"/images/postcard.svg\" class=\"left-nav-icon\">Address");
                        }
                        ));
                        __builder2.CloseComponent();
                        __builder2.CloseElement();
                        }
                        else
                        {
                        __builder2.OpenElement(132, "li");
                        __builder2.AddAttribute(133, "class", "nav-item");
                        __builder2.OpenComponent<global::Microsoft.AspNetCore.Components.Routing.NavLink>(134);
                        __builder2.AddComponentParameter(135, "class", "nav-link");
                        __builder2.AddComponentParameter(136, "href", "WebForms/s/AddressInfo");
                        __builder2.AddComponentParameter(137, "Match", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.Routing.NavLinkMatch>(global::Microsoft.AspNetCore.Components.Routing.NavLinkMatch.All));
                        __builder2.AddAttribute(138, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                            __builder3.AddMarkupContent(139, "<img src=\"/images/postcard.svg\" class=\"left-nav-icon\">Address");
                        }
                        ));
                        __builder2.CloseComponent();
                        __builder2.CloseElement();
                        }
                    __builder2.OpenElement(140, "li");
                    __builder2.AddAttribute(141, "class", "nav-item");
                    __builder2.OpenComponent<global::Microsoft.AspNetCore.Components.Routing.NavLink>(142);
                    __builder2.AddComponentParameter(143, "class", "nav-link");
                    __builder2.AddComponentParameter(144, "href", "update-contact-details");
                    __builder2.AddComponentParameter(145, "Match", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.Routing.NavLinkMatch>(global::Microsoft.AspNetCore.Components.Routing.NavLinkMatch.All));
                    __builder2.AddAttribute(146, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                        __builder3.AddMarkupContent(147, "<img src=\"/images/comments-alt.svg\" class=\"left-nav-icon\">Phone and Email");
                    }
                    ));
                    __builder2.CloseComponent();
                    __builder2.CloseElement();
                    __builder2.AddMarkupContent(148, "\n                        ");
                    __builder2.OpenElement(149, "li");
                    __builder2.AddAttribute(150, "class", "nav-item");
                    __builder2.OpenComponent<global::Microsoft.AspNetCore.Components.Routing.NavLink>(151);
                    __builder2.AddComponentParameter(152, "class", "nav-link");
                    __builder2.AddComponentParameter(153, "href", "contact-preferences");
                    __builder2.AddComponentParameter(154, "Match", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.Routing.NavLinkMatch>(global::Microsoft.AspNetCore.Components.Routing.NavLinkMatch.All));
                    __builder2.AddAttribute(155, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                        __builder3.AddMarkupContent(156, "<img src=\"/images/layers-alt.svg\" class=\"left-nav-icon\">Contact preferences");
                    }
                    ));
                    __builder2.CloseComponent();
                    __builder2.CloseElement();
                         // Paperless settings needs both conditions: hasDirectBill true and
                         // hasAnnuities false. For example, hasDirectBill true with hasAnnuities
                         // true hides it, and hasDirectBill false hides it whatever hasAnnuities
                         // is.
                         if (hasDirectBill && !hasAnnuities)
                        {
                        __builder2.OpenElement(157, "li");
                        __builder2.AddAttribute(158, "class", "nav-item");
                        __builder2.OpenComponent<global::Microsoft.AspNetCore.Components.Routing.NavLink>(159);
                        __builder2.AddComponentParameter(160, "class", "nav-link");
                        __builder2.AddComponentParameter(161, "href", "paperless-billing");
                        __builder2.AddComponentParameter(162, "Match", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.Routing.NavLinkMatch>(global::Microsoft.AspNetCore.Components.Routing.NavLinkMatch.All));
                        __builder2.AddAttribute(163, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                            __builder3.AddMarkupContent(164, "<img src=\"/images/file-minus.svg\" class=\"left-nav-icon\">Paperless settings");
                        }
                        ));
                        __builder2.CloseComponent();
                        __builder2.CloseElement();
                        }
                    // Password, Privacy preferences and FAQs follow with no conditions, so they
                    // always end the My account submenu whatever the flags above decided.
                    __builder2.OpenElement(165, "li");
                    __builder2.AddAttribute(166, "class", "nav-item");
                    __builder2.OpenComponent<global::Microsoft.AspNetCore.Components.Routing.NavLink>(167);
                    __builder2.AddComponentParameter(168, "class", "nav-link");
                    __builder2.AddComponentParameter(169, "href", "change-password");
                    __builder2.AddComponentParameter(170, "Match", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.Routing.NavLinkMatch>(global::Microsoft.AspNetCore.Components.Routing.NavLinkMatch.All));
                    __builder2.AddAttribute(171, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                        __builder3.AddMarkupContent(172, "<img src=\"/images/lock-alt.svg\" class=\"left-nav-icon\">Password");
                    }
                    ));
                    __builder2.CloseComponent();
                    __builder2.CloseElement();
                    __builder2.AddMarkupContent(173, "\n                        ");
                    __builder2.OpenElement(174, "li");
                    __builder2.AddAttribute(175, "class", "nav-item");
                    __builder2.OpenComponent<global::Microsoft.AspNetCore.Components.Routing.NavLink>(176);
                    __builder2.AddComponentParameter(177, "class", "nav-link");
                    // Same privacy route as the not-authorized list, here with an icon, so both
                    // blocks lead to one page.
                    __builder2.AddComponentParameter(178, "href", "privacy");
                    __builder2.AddComponentParameter(179, "Match", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.Routing.NavLinkMatch>(global::Microsoft.AspNetCore.Components.Routing.NavLinkMatch.All));
                    __builder2.AddAttribute(180, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                        __builder3.AddMarkupContent(181, "<img src=\"/images/keyhole-circle.svg\" class=\"left-nav-icon\">Privacy preferences");
                    }
                    ));
                    __builder2.CloseComponent();
                    __builder2.CloseElement();
                    __builder2.AddMarkupContent(182, "\n                        ");
                    __builder2.OpenElement(183, "li");
                    __builder2.AddAttribute(184, "class", "nav-item");
                    __builder2.OpenComponent<global::Microsoft.AspNetCore.Components.Routing.NavLink>(185);
                    __builder2.AddComponentParameter(186, "class", "nav-link");
                    __builder2.AddComponentParameter(187, "href", "faq");
                    __builder2.AddComponentParameter(188, "Match", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.Routing.NavLinkMatch>(global::Microsoft.AspNetCore.Components.Routing.NavLinkMatch.All));
                    __builder2.AddAttribute(189, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                        __builder3.AddMarkupContent(190, "<img src=\"/images/shield-question.svg\" class=\"left-nav-icon\">FAQs");
                    }
                    ));
                    __builder2.CloseComponent();
                    __builder2.CloseElement();
                    // These two closes end the headerSubMenu list and its li; any new submenu item
                    // must come before them, or it lands outside the collapsible section.
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                     // The whole Payments section, toggle and submenu, is left out when
                     // hasAnnuities is true, the same flag that hides Paperless settings above.
                     // Its structure mirrors My account, with payment as the chevron key and
                     // paymentSubMenu as the target id.
                     if(!hasAnnuities)
                    {
                    __builder2.OpenElement(191, "li");
                    __builder2.AddAttribute(192, "class", "nav-item");
                    __builder2.AddAttribute(193, "onclick", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, 
                                                                                            () => ToggleChevron("payment")
                    ));
                    Microsoft.AspNetCore.Components.Web.WebRenderTreeBuilderExtensions.AddEventStopPropagationAttribute(__builder2, 194, "onclick", true);
                    __builder2.OpenElement(195, "a");
                    __builder2.AddAttribute(196, "class", "nav-link");
                    __builder2.AddAttribute(197, "data-bs-toggle", "collapse");
                    __builder2.AddAttribute(198, "href", "#paymentSubMenu");
                    __builder2.AddAttribute(199, "role", "button");
                    __builder2.AddAttribute(200, "aria-expanded", "false");
                    __builder2.AddAttribute(201, "aria-controls", "paymentSubMenu");
                    __builder2.AddContent(202, "Payments");
                    __builder2.OpenElement(203, "i");
                    __builder2.AddAttribute(204, "class", "fa-solid nav-chevron " + (
                                                                                              ChevronIconClass("payment")
                    ) + " ms-2");
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                    __builder2.AddMarkupContent(205, "\n                    ");
                    __builder2.OpenElement(206, "li");
                    __builder2.AddAttribute(207, "class", "collapse");
                    __builder2.AddAttribute(208, "id", "paymentSubMenu");
                    __builder2.OpenElement(209, "ul");
                    __builder2.AddAttribute(210, "class", "nav flex-column ms-3");
                    __builder2.OpenElement(211, "li");
                    __builder2.AddAttribute(212, "class", "nav-item");
                    __builder2.OpenComponent<global::Microsoft.AspNetCore.Components.Routing.NavLink>(213);
                    __builder2.AddComponentParameter(214, "class", "nav-link");
                    // The payment links use relative WebForms paths, so they resolve against the
                    // base URI like the other relative hrefs.
                    __builder2.AddComponentParameter(215, "href", "WebForms/s/SchedulePayment");
                    __builder2.AddComponentParameter(216, "Match", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.Routing.NavLinkMatch>(global::Microsoft.AspNetCore.Components.Routing.NavLinkMatch.All));
                    __builder2.AddAttribute(217, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                        __builder3.AddContent(218, "Make a payment");
                    }
                    ));
                    __builder2.CloseComponent();
                    __builder2.CloseElement();
                    __builder2.AddMarkupContent(219, "\n                        ");
                    __builder2.OpenElement(220, "li");
                    __builder2.AddAttribute(221, "class", "nav-item");
                    __builder2.OpenComponent<global::Microsoft.AspNetCore.Components.Routing.NavLink>(222);
                    __builder2.AddComponentParameter(223, "class", "nav-link");
                    __builder2.AddComponentParameter(224, "href", "WebForms/s/Payments");
                    __builder2.AddComponentParameter(225, "Match", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.Routing.NavLinkMatch>(global::Microsoft.AspNetCore.Components.Routing.NavLinkMatch.All));
                    __builder2.AddAttribute(226, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                        __builder3.AddContent(227, "Pending payments");
                    }
                    ));
                    __builder2.CloseComponent();
                    __builder2.CloseElement();
                    __builder2.AddMarkupContent(228, "\n                        ");
                    __builder2.OpenElement(229, "li");
                    __builder2.AddAttribute(230, "class", "nav-item");
                    __builder2.OpenComponent<global::Microsoft.AspNetCore.Components.Routing.NavLink>(231);
                    __builder2.AddComponentParameter(232, "class", "nav-link");
                    __builder2.AddComponentParameter(233, "href", "WebForms/s/BankInfo");
                    __builder2.AddComponentParameter(234, "Match", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.Routing.NavLinkMatch>(global::Microsoft.AspNetCore.Components.Routing.NavLinkMatch.All));
                    __builder2.AddAttribute(235, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                        __builder3.AddContent(236, "Payment methods");
                    }
                    ));
                    __builder2.CloseComponent();
                    __builder2.CloseElement();
                    // Closes paymentSubMenu's list and li; both sit inside the hasAnnuities check,
                    // so the section is added or left out as one.
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                    }
                     // The three conditions cover every combination of IsLsEnabled and an empty or
                     // filled CymeTiaId, so exactly one CymeTia entry renders. When the
                     // feature is off, the link goes to the WebForms partner page.
                     if (!IsLsEnabled)
                    {
                    // First CymeTia branch: a plain NavLink to the WebForms partner path, with no
                    // modal and no submenu.
                    __builder2.OpenElement(237, "li");
                    __builder2.AddAttribute(238, "class", "nav-item");
                    __builder2.OpenComponent<global::Microsoft.AspNetCore.Components.Routing.NavLink>(239);
                    __builder2.AddComponentParameter(240, "class", "nav-link");
                    __builder2.AddComponentParameter(241, "href", "WebForms/p/Partner");
                    __builder2.AddComponentParameter(242, "Match", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.Routing.NavLinkMatch>(global::Microsoft.AspNetCore.Components.Routing.NavLinkMatch.All));
                    __builder2.AddAttribute(243, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                        __builder3.AddContent(244, "CymeTia");
                    }
                    ));
                    __builder2.CloseComponent();
                    __builder2.CloseElement();
                    }
                    else if (IsLsEnabled && string.IsNullOrEmpty(User.CymeTiaId))
                    {
                    __builder2.OpenElement(245, "li");
                    __builder2.AddAttribute(246, "class", "nav-item");
                    __builder2.OpenComponent<global::Microsoft.AspNetCore.Components.Routing.NavLink>(247);
                    // This item has no href, and an anchor without one shows no pointer cursor on
                    // its own; the cursor-pointer class supplies it.
                    __builder2.AddComponentParameter(248, "class", "nav-link cursor-pointer");
                    // NavLink passes parameters it does not declare on to its anchor, so this
                    // onclick lands there and a click runs ShowLSPopup instead of navigating. With
                    // this component as receiver, the component re-renders after the handler.
                    __builder2.AddComponentParameter(249, "onclick", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, ShowLSPopup));
                    __builder2.AddComponentParameter(250, "Match", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.Routing.NavLinkMatch>(global::Microsoft.AspNetCore.Components.Routing.NavLinkMatch.All));
                    __builder2.AddAttribute(251, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                        __builder3.AddContent(252, "CymeTia");
                    }
                    ));
                    __builder2.CloseComponent();
                    __builder2.CloseElement();
                    __builder2.AddMarkupContent(253, "\n                    ");
                    // The connect modal is rendered only in this branch, right after the item. Its
                    // reference is captured into the LSConnectModal field once it renders; this
                    // code assigns the field only here, and nothing here clears it when a
                    // different branch renders instead.
                    __builder2.OpenComponent<global::My.AppMain.Components.LSConnectModal>(254);
                    __builder2.AddComponentReferenceCapture(255, (__value) => {
                                         LSConnectModal = (global::My.AppMain.Components.LSConnectModal)__value;
                    }
                    );
                    __builder2.CloseComponent();
                    }
                    else if (IsLsEnabled && !string.IsNullOrEmpty(User.CymeTiaId))
                    {
                    // When an id is present, CymeTia becomes a third collapsible section built
                    // like My account and Payments, with cymetiaSubMenu as the target id.
                    __builder2.OpenElement(256, "li");
                    __builder2.AddAttribute(257, "class", "nav-item");
                    // The handler passes the key cymetia, the same key ChevronIconClass reads
                    // below for this section's icon.
                    __builder2.AddAttribute(258, "onclick", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, 
                                                                                                       () => ToggleChevron("cymetia")
                    ));
                    Microsoft.AspNetCore.Components.Web.WebRenderTreeBuilderExtensions.AddEventStopPropagationAttribute(__builder2, 259, "onclick", true);
                    __builder2.OpenElement(260, "a");
                    __builder2.AddAttribute(261, "class", "nav-link");
                    __builder2.AddAttribute(262, "data-bs-toggle", "collapse");
                    __builder2.AddAttribute(263, "href", "#cymetiaSubMenu");
                    __builder2.AddAttribute(264, "role", "button");
                    __builder2.AddAttribute(265, "aria-expanded", "false");
                    __builder2.AddAttribute(266, "aria-controls", "cymetiaSubMenu");
                    __builder2.AddContent(267, "CymeTia");
                    __builder2.OpenElement(268, "i");
                    __builder2.AddAttribute(269, "class", "fa-solid nav-chevron " + (
                                                                                                     ChevronIconClass("cymetia")
                    ) + " ms-2");
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                    __builder2.AddMarkupContent(270, "\n                    ");
                    __builder2.OpenElement(271, "li");
                    __builder2.AddAttribute(272, "class", "collapse");
                    __builder2.AddAttribute(273, "id", "cymetiaSubMenu");
                    __builder2.OpenElement(274, "ul");
                    __builder2.AddAttribute(275, "class", "nav flex-column ms-3");
                         // Each submenu entry has its own feature flag, and the flags are checked
                         // independently; with all three off, the section still renders its toggle
                         // over an empty list.
                         if(Features.FlagEnabled("CymeTiaDashboard"))
                        {
                        __builder2.OpenElement(276, "li");
                        __builder2.AddAttribute(277, "class", "nav-item");
                        // Dashboard is a plain anchor, not a NavLink, so it never gets an active
                        // class; its href is CymeTiaUrl from LeftNavBase, and the markup inside
                        // adds a Font Awesome icon after the label.
                        __builder2.OpenElement(278, "a");
                        __builder2.AddAttribute(279, "class", "nav-link");
                        __builder2.AddAttribute(280, "href", 
                                                 CymeTiaUrl
                        );
                        __builder2.AddMarkupContent(281, "Dashboard <i class=\"fa-solid fa-arrow-up-right-from-square icon-super\"></i>");
                        __builder2.CloseElement();
                        __builder2.CloseElement();
                        }
                         if (Features.FlagEnabled("CymeTiaEstatePlanning"))
                        {
                        // These hrefs start with a slash, so they resolve from the site root and
                        // ignore any base path, unlike the relative hrefs elsewhere; for example,
                        // with a base of /app/ the link goes to /estate-planning, not
                        // /app/estate-planning. They are plain anchors, so they get no active
                        // class either.
                        __builder2.AddMarkupContent(282, "<li class=\"nav-item\"><a class=\"nav-link\" href=\"/estate-planning\">Estate Planning</a></li>");
                        }
                         if (Features.FlagEnabled("CymeTiaVault"))
                        {
                        __builder2.AddMarkupContent(283, "<li class=\"nav-item\"><a class=\"nav-link\" href=\"/my-digital-vault\">My Digital Vault</a></li>");
                        }
                    __builder2.CloseElement();
                    // Closes cymetiaSubMenu's list and li inside the third branch, so this section
                    // exists only when IsLsEnabled is true and the id is present.
                    __builder2.CloseElement();
                    }
                    // The links from here on render for every policyholder, whatever the
                    // CymeTia branch above.
                    __builder2.OpenElement(284, "li");
                    __builder2.AddAttribute(285, "class", "nav-item");
                    __builder2.OpenComponent<global::Microsoft.AspNetCore.Components.Routing.NavLink>(286);
                    __builder2.AddComponentParameter(287, "class", "nav-link");
                    __builder2.AddComponentParameter(288, "href", "my-documents");
                    __builder2.AddComponentParameter(289, "Match", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.Routing.NavLinkMatch>(global::Microsoft.AspNetCore.Components.Routing.NavLinkMatch.All));
                    __builder2.AddAttribute(290, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                        __builder3.AddContent(291, "My documents");
                    }
                    ));
                    __builder2.CloseComponent();
                    __builder2.CloseElement();
                    __builder2.AddMarkupContent(292, "\n                ");
                    __builder2.OpenElement(293, "li");
                    __builder2.AddAttribute(294, "class", "nav-item");
                    __builder2.OpenComponent<global::Microsoft.AspNetCore.Components.Routing.NavLink>(295);
                    __builder2.AddComponentParameter(296, "class", "nav-link");
                    __builder2.AddComponentParameter(297, "href", "forms");
                    __builder2.AddComponentParameter(298, "Match", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.Routing.NavLinkMatch>(global::Microsoft.AspNetCore.Components.Routing.NavLinkMatch.All));
                    __builder2.AddAttribute(299, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                        __builder3.AddContent(300, "Forms");
                    }
                    ));
                    __builder2.CloseComponent();
                    __builder2.CloseElement();
                    __builder2.AddMarkupContent(301, "\n                ");
                    __builder2.OpenElement(302, "li");
                    __builder2.AddAttribute(303, "class", "nav-item");
                    __builder2.OpenComponent<global::Microsoft.AspNetCore.Components.Routing.NavLink>(304);
                    __builder2.AddComponentParameter(305, "class", "nav-link");
                    // Same ACEUrl and label as the not-authorized list, so both audiences reach
                    // the claim page through the one base-class value.
                    __builder2.AddComponentParameter(306, "href", ACEUrl);
                    __builder2.AddComponentParameter(307, "Match", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.Routing.NavLinkMatch>(global::Microsoft.AspNetCore.Components.Routing.NavLinkMatch.All));
                    __builder2.AddAttribute(308, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                        __builder3.AddContent(309, "Start a claim");
                    }
                    ));
                    __builder2.CloseComponent();
                    __builder2.CloseElement();
                    __builder2.AddMarkupContent(310, "\n                ");
                    __builder2.OpenElement(311, "li");
                    __builder2.AddAttribute(312, "class", "nav-item");
                    __builder2.OpenComponent<global::Microsoft.AspNetCore.Components.Routing.NavLink>(313);
                    __builder2.AddComponentParameter(314, "class", "nav-link");
                    // Last policyholder item; any item added after it still belongs inside this
                    // Authorized fragment, before the view is closed.
                    __builder2.AddComponentParameter(315, "href", "contact-my-agent");
                    __builder2.AddComponentParameter(316, "Match", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.Routing.NavLinkMatch>(global::Microsoft.AspNetCore.Components.Routing.NavLinkMatch.All));
                    __builder2.AddAttribute(317, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                        __builder3.AddContent(318, "Contact my agent");
                    }
                    ));
                    __builder2.CloseComponent();
                    __builder2.CloseElement();
                }
                ));
                // Closes the Policyholder AuthorizeView and then the outer list; both closes sit
                // inside the ShowMenu branch, matching where the list was opened.
                __builder.CloseComponent();
                __builder.CloseElement();
            }
        }
        #pragma warning restore 1998
    }
}
#pragma warning restore 1591
