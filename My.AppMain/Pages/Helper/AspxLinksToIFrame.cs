/*
 * Maps a set of legacy .aspx paths onto one page component. That component adds only an empty
 * render tree to what AspxLinksToIFrameBase provides.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace My.AppMain.Pages.Helper
{
    // Routes for *.aspx pages using AspxLinksToIFrame
    [Route("/Error.aspx")]
    [Route("/Login.aspx")]
    [Route("/ReportDeath.aspx")]
    [Route("/DeathClaim.aspx")]
    [Route("/MakePayment.aspx")]
    [Route("/Forms.aspx")]
    [Route("/SystemError.aspx")]
    [Route("/Compensation.aspx")]
    [Route("/Privacy.aspx")]
    [Route("/MyAccounts.aspx")]
    [Route("/AddressInfo.aspx")]
    [Route("/SchedulePayment.aspx")]
    [Route("/ContactUs.aspx")]
    public class AspxLinksToIFrame : AspxLinksToIFrameBase
    {
        /// <summary>
        /// Every route above resolves here. This override writes no markup.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
        }
    }
}
