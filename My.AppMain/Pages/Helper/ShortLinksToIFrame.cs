/*
 * Maps three short link paths onto one component that adds only an empty render tree to
 * ShortLinksToIFrameBase.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace My.AppMain.Pages.Helper
{
    // Routes for short links using ShortLinksToIFrame
    [Route("/claim-form")]
    [Route("/make-a-payment")]
    [Route("/my-addresses")]
    public class ShortLinksToIFrame : ShortLinksToIFrameBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
        }
    }
}
