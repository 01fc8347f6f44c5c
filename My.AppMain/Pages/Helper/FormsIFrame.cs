/*
 * Renders the page for the webforms route. It shows an error alert when ErrorMessage is set and,
 * when TargetURL is set, an LSConnectModal followed by an iframe that loads TargetURL. The two
 * checks are independent, so the alert and the frame can appear together. The modal instance and
 * the iframe element are captured into the fields lsConnectModal and formsIFrame.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using My.AppMain.Components;

namespace My.AppMain.Pages.Helper
{
    // Route for webforms
    [Route("/webforms/{FormsAuthenticationIndicator}/{TargetPage}")]
    public class FormsIFrame : FormsIFrameBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            if (!string.IsNullOrEmpty(ErrorMessage))
            {
                __builder.OpenElement(0, "div");
                __builder.AddAttribute(1, "class", "alert alert-danger");
                __builder.AddContent(2, ErrorMessage);
                __builder.CloseElement();
            }
            // Without a TargetURL, neither the modal nor the iframe is rendered, so both captured
            // references keep their previous values.
            if (!string.IsNullOrEmpty(TargetURL))
            {
                __builder.OpenComponent<LSConnectModal>(3);
                // The renderer assigns this reference only after the component has been rendered,
                // so it is unset during the first build.
                __builder.AddComponentReferenceCapture(4, delegate (object __value)
                {
                    lsConnectModal = (LSConnectModal)__value;
                });
                __builder.CloseComponent();
                __builder.AddMarkupContent(5, "\n    ");
                __builder.OpenElement(6, "iframe");
                __builder.AddAttribute(7, "src", TargetURL);
                __builder.AddAttribute(8, "scrolling", "no");
                __builder.AddAttribute(9, "id", "formsFrame");
                __builder.AddAttribute(10, "title", Description());
                __builder.AddAttribute(11, "style", "height: 100%; width: 1px; min-width: 100%; overflow: hidden;");
                __builder.AddAttribute(12, "class", "page-container");
                // formsIFrame only points at the element after rendering, and only while TargetURL
                // is non-empty.
                __builder.AddElementReferenceCapture(13, (Microsoft.AspNetCore.Components.ElementReference __value) => {
                    formsIFrame = __value;
                });
                __builder.CloseElement();
            }
        }
    }
}
