/*
 * Renders the row of navigation tiles for the Crystal project and renders nothing for any other
 * project. The base class supplies isLoggedIn, IsLsEnabled, User and ShowLSPopup, and this render
 * method only reads them, so changes to them reach the page on the next render. Signed-in users
 * get policy, payment and document tiles plus up to two vault tiles. Visitors get payment, claim,
 * forms, FAQ and privacy tiles. The vault tiles either open a connect modal, whose instance is
 * captured into LSConnectModal, or link straight to the vault and estate pages.
 */
using My.Shared.Infrastructure;

namespace My.AppMain.Components;
public class NavigationLinks : NavigationLinksBase
{
    /// <summary>
    /// Each number passed to the builder marks a fixed source position that Blazor uses when
    /// diffing, so the numbers stay unique and in source order across every branch. Reusing a
    /// number in two branches would let the renderer match unrelated frames.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        // For any other project the method emits no frames, so the component renders empty.
        if (GlobalVariables.CurrentProject == WasmProject.Crystal)
        {
            // This wrapper is shared by the signed-in and visitor layouts and is closed by the
            // last CloseElement after the if/else.
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "navigation-links");

            // isLoggedIn chooses the tile set. Each branch opens two nested divs and closes both
            // before it ends, which keeps the element nesting balanced.
            if (isLoggedIn)
            {
                __builder.OpenElement(2, "div");
                __builder.AddAttribute(3, "class");
                __builder.OpenElement(4, "div");
                __builder.AddAttribute(5, "class", "d-flex flex-column flex-md-row navigation-links-container rounded px-sm-0 fw-bold bg-white w-100");
                // Static tiles go in as single markup frames because nothing in them changes
                // between renders. The trailing newline and spaces keep whitespace between the
                // inline anchors.
                __builder.AddMarkupContent(6, "<a href=\"my-policies\" class=\"flex-even text-md-center px-3 py-3 py-md-5 px-sm-2 text-decoration-none text-primary navigation-links-border-first\"><span class=\"d-sm-inline d-md-block\"><img src=\"/images/file-alt.svg\" class=\"icon-sm\" alt=\"My policies icon\"></span>\n                        <span class=\"navigation-links-text d-sm-inline d-md-block\">My policies <i class=\"fas fa-chevron-right fa-sm ms-1 float-end float-md-none mt-3 mt-md-0\"></i></span></a>\n                    ");
                // The payment tile always sends policyId=0 in its query string.
                __builder.AddMarkupContent(7, "<a href=\"/Schedule-Payment?policyId=0\" class=\"flex-even text-md-center px-3 py-3 py-md-5 text-decoration-none text-primary navigation-links-border\"><span class=\"d-sm-inline d-md-block\"><img src=\"/images/money-stack.svg\" class=\"icon-sm\" alt=\"Make a payment icon\"></span>\n                        <span class=\"navigation-links-text d-md-block\">Payments <i class=\"fas fa-chevron-right fa-sm ms-1 float-end float-md-none mt-3 mt-md-0\"></i></span></a>\n                    ");
                __builder.AddMarkupContent(8, "<a href=\"my-documents\" class=\"flex-even text-md-center px-3 py-3 py-md-5 text-decoration-none text-primary navigation-links-border\"><span class=\"d-sm-inline d-md-block\"><img src=\"/images/copy-alt.svg\" class=\"icon-sm\" alt=\"Documents & forms icon\"></span>\n                        <span class=\"navigation-links-text d-md-block\">My documents <i class=\"fas fa-chevron-right fa-sm ms-1 float-end float-md-none mt-3 mt-md-0\"></i></span></a>");

                // The CymeTia links appear only when the feature is enabled. A null or empty
                // CymeTiaId means the user has no linked vault, so both links open the
                // connect popup rather than navigating anywhere.
                if (IsLsEnabled && string.IsNullOrEmpty(User.CymeTiaId))
                {
                    // Anchors that need an event handler are built element by element, because a
                    // markup frame cannot carry a callback.
                    __builder.OpenElement(9, "a");
                    // An href of javascript:void(0) keeps the anchor clickable without navigating,
                    // so only the onclick handler acts.
                    __builder.AddAttribute(10, "href", "javascript:void(0);");
                    // Both the CymeTia and Estate planning links raise the same ShowLSPopup
                    // callback.
                    __builder.AddAttribute(11, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, ShowLSPopup));
                    __builder.AddAttribute(12, "class", "flex-even text-md-center px-3 py-3 py-md-5 text-decoration-none text-primary navigation-links-border");
                    __builder.AddMarkupContent(13, "<span class=\"d-sm-inline d-md-block\"><img src=\"/images/shield-checked.svg\" class=\"icon-sm\" alt=\"CymeTia icon\"></span>\n                            ");
                    __builder.AddMarkupContent(14, "<span class=\"navigation-links-text d-md-block\">CymeTia <i class=\"fas fa-chevron-right fa-sm ms-1 float-end float-md-none mt-3 mt-md-0\"></i></span>");
                    __builder.CloseElement();
                    __builder.AddMarkupContent(15, "\n                        ");
                    __builder.OpenElement(16, "a");
                    __builder.AddAttribute(17, "href", "javascript:void(0);");
                    // Passing this as the receiver makes Blazor re-render this component after
                    // ShowLSPopup completes.
                    __builder.AddAttribute(18, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, ShowLSPopup));
                    __builder.AddAttribute(19, "class", "flex-even text-md-center px-3 py-3 py-md-5 text-decoration-none text-primary navigation-links-border");
                    __builder.AddMarkupContent(20, "<span class=\"d-sm-inline d-md-block\"><img src=\"/images/estate-planning.svg\" class=\"icon-sm\" alt=\"Settings & privacy icon\"></span>\n                            ");
                    __builder.AddMarkupContent(21, "<span class=\"navigation-links-text d-md-block\">Estate planning <i class=\"fas fa-chevron-right fa-sm ms-1 float-end float-md-none mt-3 mt-md-0\"></i></span>");
                    __builder.CloseElement();
                    __builder.AddMarkupContent(22, "\n                        ");
                    // The modal is rendered only in this branch, so LSConnectModal is set only
                    // after a render where the user has no CymeTiaId.
                    __builder.OpenComponent<LSConnectModal>(23);
                    // The capture callback runs when the modal is attached, so LSConnectModal is
                    // not assigned while this method first builds the tree. It can be used only
                    // after a render that included the modal has completed.
                    __builder.AddComponentReferenceCapture(24, (__value) => {
                        LSConnectModal = (LSConnectModal)__value;
                    }
                    );
                    __builder.CloseComponent();
                }
                else if (IsLsEnabled && !string.IsNullOrEmpty(User.CymeTiaId))
                {
                    // With a linked vault, both tiles become plain links with no handler, and no
                    // modal is rendered.
                    __builder.AddMarkupContent(25, "<a href=\"my-digital-vault\" class=\"flex-even text-md-center px-3 py-3 py-md-5 text-decoration-none text-primary navigation-links-border\"><span class=\"d-sm-inline d-md-block\"><img src=\"/images/shield-checked.svg\" class=\"icon-sm\" alt=\"CymeTia icon\"></span>\n                            <span class=\"navigation-links-text d-md-block\">CymeTia <span class=\"fw-medium\">Vault</span><i class=\"fas fa-chevron-right fa-sm ms-1 float-end float-md-none mt-3 mt-md-0\"></i></span></a>\n                        ");
                    __builder.AddMarkupContent(26, "<a href=\"estate-planning\" class=\"flex-even text-md-center px-3 py-3 py-md-5 text-decoration-none text-primary navigation-links-border\"><span class=\"d-sm-inline d-md-block\"><img src=\"/images/estate-planning.svg\" class=\"icon-sm\" alt=\"Settings & privacy icon\"></span>\n                            <span class=\"navigation-links-text d-md-block\">Estate planning <i class=\"fas fa-chevron-right fa-sm ms-1 float-end float-md-none mt-3 mt-md-0\"></i></span></a>");
                }

                // These two calls close the inner container and the signed-in wrapper. They are
                // reached whether or not a vault branch ran, so with IsLsEnabled false a signed-in
                // user sees only the three fixed tiles.
                __builder.CloseElement();
                __builder.CloseElement();
            }
            else
            {
                // The visitor layout has five tiles. Like the signed-in branch, it opens two divs
                // that are closed at the end of the branch.
                __builder.OpenElement(27, "div");
                __builder.AddAttribute(28, "class", "mb-4 mb-md-0");
                __builder.OpenElement(29, "div");
                __builder.AddAttribute(30, "class", "d-flex flex-column flex-md-row navigation-links-container rounded px-sm-0 fw-bold bg-white w-100");
                __builder.AddMarkupContent(31, "<a href=\"pay\" class=\"flex-even text-md-center px-3 py-3 py-md-5 text-decoration-none text-primary navigation-links-border-first\"><span class=\"d-sm-inline d-md-block\"><img src=\"/images/money-stack.svg\" class=\"icon-sm\" alt=\"Make a payment icon\"></span>\n                        <span class=\"navigation-links-text d-sm-inline d-md-block\">Make a payment <i class=\"fas fa-chevron-right fa-sm ms-1 float-end float-md-none mt-3 mt-md-0\"></i></span></a>\n                    ");
                // The claim tile's href comes from GlobalVariables.AceURL at render time, so it is
                // built as an element with an attribute rather than as fixed markup.
                __builder.OpenElement(32, "a");
                __builder.AddAttribute(33, "href", GlobalVariables.AceURL);
                __builder.AddAttribute(34, "class", "flex-even text-md-center px-3 py-3 py-md-5 text-decoration-none text-primary navigation-links-border");
                __builder.AddMarkupContent(35, "<span class=\"d-sm-inline d-md-block\"><img src=\"/images/file-plus.svg\" class=\"icon-sm\" alt=\"Start a claim icon\"></span>\n                        ");
                __builder.AddMarkupContent(36, "<span class=\"navigation-links-text d-md-block\">Start a claim <i class=\"fas fa-chevron-right fa-sm ms-1 float-end float-md-none mt-3 mt-md-0\"></i></span>");
                __builder.CloseElement();
                __builder.AddMarkupContent(37, "\n                    ");
                __builder.AddMarkupContent(38, "<a href=\"forms\" class=\"flex-even text-md-center px-3 py-3 py-md-5 text-decoration-none text-primary navigation-links-border\"><span class=\"d-sm-inline d-md-block\"><img src=\"/images/file-alt.svg\" class=\"icon-sm\" alt=\"Forms icon\"></span>\n                        <span class=\"navigation-links-text d-md-block\">Forms <i class=\"fas fa-chevron-right fa-sm ms-1 float-end float-md-none mt-3 mt-md-0\"></i></span></a>\n                    ");
                __builder.AddMarkupContent(39, "<a href=\"faq\" class=\"flex-even text-md-center px-3 py-3 py-md-5 text-decoration-none text-primary navigation-links-border\"><span class=\"d-sm-inline d-md-block\"><img src=\"/images/shield-checked.svg\" class=\"icon-sm\" alt=\"CymeTia icon\"></span>\n                        <span class=\"navigation-links-text d-md-block\">Account FAQ <i class=\"fas fa-chevron-right fa-sm ms-1 float-end float-md-none mt-3 mt-md-0\"></i></span></a>\n                    ");
                __builder.AddMarkupContent(40, "<a href=\"privacy\" class=\"flex-even text-md-center px-3 py-3 py-md-5 text-decoration-none text-primary navigation-links-border\"><span class=\"d-sm-inline d-md-block\"><img src=\"/images/cog.svg\" class=\"icon-sm\" alt=\"Privacy icon\"></span>\n                        <span class=\"navigation-links-text d-md-block\">Privacy preferences <i class=\"fas fa-chevron-right fa-sm ms-1 float-end float-md-none mt-3 mt-md-0\"></i></span></a>");
                __builder.CloseElement();
                __builder.CloseElement();
            }

            // This closes the outer navigation-links div opened at the start of the Crystal
            // branch.
            __builder.CloseElement();
        }
    }
}
