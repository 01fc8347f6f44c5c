/*
 * Drives e-delivery, the forms library, framed legacy pages and old-address redirects through
 * bUnit, against the in-process backend held by the Portal fixture, and checks both the rendered
 * markup and the backend store. The delivery tests first call Stage to reset the store entries for
 * client C1002, because the fixture and its store persist across every test in the class. Open
 * then signs in if a user is given, renders the routed App and navigates. Where a test passes
 * through the external signing page, it reads the return address from the navigation URI and posts
 * it to the backend itself. It then re-renders the App at the address the backend redirects to.
 */
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using My.AppMain.Pages;
using My.AppMain.Pages.Helper;
using My.Shared.Models;

namespace My.Tests;

/// <summary>E-delivery (delivery, signing, accept policy, thank-you), the forms library, the framed legacy pages and the old addresses.</summary>
public class DeliveryTests : IClassFixture<Portal>
{
    /// <summary>
    /// The one policy and envelope that Stage resets; the signing redirect, the accept-policy route
    /// and the backend's return redirect all carry both.
    /// </summary>
    private const string PolicyId = "L1002001", EnvelopeId = "env-1002-0001";
    /// <summary>
    /// Retry limit for WaitForAssertion in these tests, shorter than the 20-second default that
    /// Portal.Context sets.
    /// </summary>
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);
    /// <summary>
    /// xUnit gives every test in this class the same Portal, so store edits made by one test are
    /// still there for the next; the delivery tests call Stage to undo them.
    /// </summary>
    private readonly Portal portal;

    public DeliveryTests(Portal portal) => this.portal = portal;

    /// <summary>Puts mjones's delivery back to a stage: "pending" (to sign) or "signed" (to accept).</summary>
    private void Stage(string stage, string upsellAnswer = "")
    {
        // Data is fetched before the lock, but every change below is made while Gate is held, so
        // other code that locks Gate sees the reset as one step.
        var data = portal.Store.Data;
        lock (portal.Store.Gate)
        {
            // These indexers throw KeyNotFoundException if the data lacks C1002 or the policy,
            // which fails the test at setup.
            var delivery = data.EDelivery["C1002"];
            // Exactly one flag is set for "pending" or "signed"; any other stage string clears
            // both, the same state a completed delivery leaves.
            delivery.HasPendingEdelivery = stage == "pending";
            delivery.HasEdeliveryEDEL = stage == "signed";
            // Every offer gets the same answer: the default empty code leaves the offers open so
            // the page asks about coverage, while "N" marks them all kept, which lets the page
            // open straight at the signing step.
            data.UpsellOptions[PolicyId].ForEach(o => o.PolicyUpsellAcceptCode = upsellAnswer);
            // Removing before the conditional Add leaves the envelope listed at most once,
            // whatever earlier tests did; only the "signed" stage counts it as signed.
            data.SignedEnvelopes.Remove(EnvelopeId);
            if (stage == "signed") data.SignedEnvelopes.Add(EnvelopeId);
            // Clears any accept or decline choice a previous test recorded, so assertions on
            // PolicyAcceptChoices start from no entry.
            data.PolicyAcceptChoices.Remove(PolicyId);
            // Single throws unless the policy has exactly one requirement; resetting it to Open
            // undoes the Completed status the accept test leaves.
            data.Requirements[PolicyId].Single().Status = "Open";
        }
    }

    /// <summary>
    /// Signs in only when user is non-null, renders the routed App first and then navigates so the
    /// router reacts to the location change; the caller owns the returned context and must dispose
    /// it.
    /// </summary>
    private async Task<(BunitContext ctx, IRenderedComponent<My.Norrivan.App> app, NavigationManager nav)> Open(string user, string path)
    {
        var ctx = portal.Context(user == null ? null : await portal.SignIn(user));
        var app = ctx.Render<My.Norrivan.App>();
        var nav = ctx.Services.GetRequiredService<NavigationManager>();
        nav.NavigateTo(path);
        return (ctx, app, nav);
    }

    [Fact]
    public async Task KeepingTheCoverageAnswersEachOfferAndLeadsToSigning()
    {
        Stage("pending");
        var (ctx, app, _) = await Open("mjones", "/Delivery");
        using var _ctx = ctx;

        // Waits until the offers have loaded and the keep panel shows the current coverage amount.
        app.WaitForAssertion(() => Assert.Contains("300,000.00 coverage", app.Find("#collapse_keep").TextContent), Wait);
        // InvokeAsync runs the click on the renderer's dispatcher and Wait blocks until that call
        // returns; any async work that follows is left to the next WaitForAssertion.
        app.InvokeAsync(() => app.Find("#modalConfirmKeep .modal-footer .btn-secondary").Click()).Wait();

        // Keeping the coverage moves the page on to the signing step.
        app.WaitForAssertion(() => Assert.Contains("Your policy is ready to be reviewed and signed.", app.Markup), Wait);
        // Keeping answers every offer on the policy with "N", not just the one shown.
        Assert.All(portal.Store.Data.UpsellOptions[PolicyId], o => Assert.Equal("N", o.PolicyUpsellAcceptCode));
    }

    [Fact]
    public async Task IncreasingTheCoverageRecordsTheChosenAmountAndMode()
    {
        Stage("pending");
        var (ctx, app, _) = await Open("mjones", "/Delivery");
        using var _ctx = ctx;

        // Each offer is a button labelled with its premium and mode; this one, 110.50 quarterly,
        // is the offer whose 400,000.00 face amount the confirm modal shows below.
        app.WaitForAssertion(() => Assert.Contains("110.50 quarterly", app.Markup), Wait);
        app.InvokeAsync(() => app.FindAll("button").First(b => b.TextContent.Contains("110.50 quarterly")).Click()).Wait();
        // The confirm modal echoes the chosen offer before anything is saved: face amount
        // 400,000.00 and mode Quarterly.
        var confirm = app.Find("#modalConfirmUpsell .custom-card-body").TextContent;
        Assert.Contains("400,000.00", confirm);
        Assert.Contains("Quarterly", confirm);
        app.InvokeAsync(() => app.Find("#modalConfirmUpsell .modal-footer .btn-secondary").Click()).Wait();

        app.WaitForAssertion(() => Assert.Contains("Additional coverage option submitted", app.Markup), Wait);
        var offers = portal.Store.Data.UpsellOptions[PolicyId];
        // The chosen offer stores the mode code "Q" for Quarterly, and the other offer, 500,000,
        // is stored as "N"; Single throws if two offers share a face amount.
        Assert.Equal("Q", offers.Single(o => o.FaceAmt == 400000).PolicyUpsellAcceptCode);
        Assert.Equal("N", offers.Single(o => o.FaceAmt == 500000).PolicyUpsellAcceptCode);
    }

    [Fact]
    public async Task SigningAtDocuSignThenAcceptingCompletesTheRequirementAndThanks()
    {
        // Offers are pre-answered "N", so the page opens at the sign step.
        Stage("pending", "N");
        var (ctx, app, nav) = await Open("mjones", "/Delivery");
        using var _ctx = ctx;

        app.WaitForAssertion(() => Assert.Contains("Review and sign", app.Markup), Wait);
        // The large button on the signing step starts the redirect to the external signing page.
        app.InvokeAsync(() => app.Find("button.btn-lg").Click()).Wait();
        // The redirect targets the public-site host with the envelope id; StartsWith is used
        // because a returnUrl query parameter follows, which is read below.
        app.WaitForAssertion(() => Assert.StartsWith("http://localhost:5100/docusign/signing?envelopeId=env-1002-0001", nav.Uri), Wait);

        // The DocuSign stand-in's Finish button.
        var docuSign = portal.Api.CreateClient(new WebApplicationFactoryClientOptions { AllowAutoRedirect = false });
        // Posts back the return address the app itself put into the signing URL, so the redirect
        // checked next depends on what the app asked for.
        var returnUrl = System.Web.HttpUtility.ParseQueryString(new Uri(nav.Uri).Query)["returnUrl"];
        var finished = await docuSign.PostAsync("/docusign/signing", new FormUrlEncodedContent(new Dictionary<string, string> { ["envelopeId"] = EnvelopeId, ["returnUrl"] = returnUrl }));
        // With auto-redirect off, the 302's Location header is readable; the backend sends the
        // user to the accept-policy route on the app host with event=signing_complete.
        var back = finished.Headers.Location!.ToString();
        Assert.Equal("http://localhost/accept-policy/L1002001/env-1002-0001?event=signing_complete", back);

        // The browser loads the site again at the return address; the session cache stays.
        nav.NavigateTo(back);
        // A new App rendered in the same context reuses its service provider, so services holding
        // state from the first render are still there.
        app = ctx.Render<My.Norrivan.App>();
        app.WaitForAssertion(() => Assert.Contains("Do you accept this policy?", app.Markup), Wait);
        Assert.Contains("Policy #L1002001", app.Markup);
        app.InvokeAsync(() => app.Find("button[aria-label='Yes, I accept this policy']").Click()).Wait();

        app.WaitForAssertion(() => Assert.Contains("You've completed the delivery process for policy #", app.Markup), Wait);
        // The note may land after the thank-you text renders, so it is waited for rather than
        // asserted once.
        app.WaitForAssertion(() => Assert.Contains(portal.Store.Data.IRNotes, n => n.PolicyId == PolicyId && n.NoteCode == "COMPLETEEDEL"), Wait);
        // Acceptance completes the single requirement, records an opted-in choice and clears both
        // delivery flags.
        Assert.Equal("Completed", portal.Store.Data.Requirements[PolicyId].Single().Status);
        Assert.True(portal.Store.Data.PolicyAcceptChoices[PolicyId].OptedIn);
        var delivery = portal.Store.Data.EDelivery["C1002"];
        Assert.False(delivery.HasPendingEdelivery || delivery.HasEdeliveryEDEL);
    }

    [Fact]
    public async Task ReturningFromDocuSignWithoutSigningOffersNoAcceptance()
    {
        Stage("pending", "N");
        // Opens straight at the return address while the envelope is not among the signed ones, as
        // when someone comes back without signing.
        var (ctx, app, _) = await Open("mjones", $"/accept-policy/{PolicyId}/{EnvelopeId}?event=signing_complete");
        using var _ctx = ctx;

        // The page shows its error instead of the accept question, and the pending flag stays set.
        app.WaitForAssertion(() => Assert.Contains("Sorry, there was a system error.", app.Markup), Wait);
        Assert.DoesNotContain("Do you accept this policy?", app.Markup);
        Assert.True(portal.Store.Data.EDelivery["C1002"].HasPendingEdelivery);
    }

    [Fact]
    public async Task DecliningNeedsAReasonAndAReissueReasonShowsTheRedateNotice()
    {
        // At the signed stage the envelope counts as signed, so the accept question can show.
        Stage("signed", "N");
        using var ctx = portal.Context(await portal.SignIn("mjones"));
        var nav = ctx.Services.GetRequiredService<NavigationManager>();
        // The address is set before AcceptPolicy is rendered directly with its route parameters,
        // so the page sees event=policy_proceed in the URI as it would under the router.
        nav.NavigateTo($"/accept-policy/{PolicyId}/{EnvelopeId}?event=policy_proceed");
        var app = ctx.Render<AcceptPolicy>(p => p.Add(x => x.PolicyId, PolicyId).Add(x => x.EnvelopeId, EnvelopeId));

        app.WaitForAssertion(() => Assert.Contains("Do you accept this policy?", app.Markup), Wait);
        // Choosing No opens the decline form; submitting it before any reason is chosen gives the
        // error text and records no choice.
        app.InvokeAsync(() => app.Find("button[aria-label='No, I do not accept this policy']").Click()).Wait();
        app.InvokeAsync(() => app.Find("form").Submit()).Wait();
        app.WaitForAssertion(() => Assert.Contains("Sorry, there was a system error.", app.Markup), Wait);
        Assert.False(portal.Store.Data.PolicyAcceptChoices.ContainsKey(PolicyId));

        // WaitForAssertion retries the click until the DATE reason input has rendered.
        app.WaitForAssertion(() => app.Find("input[id='DATE']").Click(), Wait);
        app.InvokeAsync(() => app.Find("#tbxReason").Change("Start it next month")).Wait();
        app.InvokeAsync(() => app.Find("form").Submit()).Wait();

        // A DATE reason with text shows the redate-and-reissue notice and stores the choice as
        // declined with that value and reason; the requirement stays Open because only acceptance
        // completes it.
        app.WaitForAssertion(() => Assert.Contains("redate and reissue your policy", app.Markup), Wait);
        var choice = portal.Store.Data.PolicyAcceptChoices[PolicyId];
        Assert.False(choice.OptedIn);
        Assert.Equal(("DATE", "Start it next month"), (choice.OptedValue, choice.DeclineReason));
        Assert.Equal("Open", portal.Store.Data.Requirements[PolicyId].Single().Status);
        // The logout button sends the browser to the logout route.
        app.InvokeAsync(() => app.Find("button[aria-label='LOGOUT']").Click()).Wait();
        Assert.Contains("authentication/logout", nav.Uri);
    }

    [Fact]
    public async Task FormsListsTheStoreFormsWithDownloadAndPowerFormLinks()
    {
        // A null user means the forms library is shown signed out.
        var (ctx, app, _) = await Open(null, "/forms");
        using var _ctx = ctx;

        // Titles come from the backend store; one that is not in it, Change of Address, must not
        // appear.
        app.WaitForAssertion(() => Assert.Contains("Change of Beneficiary", app.Markup), Wait);
        Assert.Contains("Annuity Withdrawal Request", app.Markup);
        Assert.DoesNotContain("Change of Address", app.Markup);
        // Download links point at the public-site host with a lower-cased file name; PathAndQuery
        // drops that host so the test client can fetch the file from the in-process server, which
        // answers with a PDF.
        var download = app.Find("#download-K-107").GetAttribute("href");
        Assert.Equal("http://localhost:5100/cdn/forms/k-107.pdf", download);
        var pdf = await portal.Api.CreateClient().GetAsync(new Uri(download).PathAndQuery);
        Assert.Equal("application/pdf", pdf.Content.Headers.ContentType!.MediaType);

        // Opening a form's online version and then pressing the signing button calls the JS
        // function open; Loose mode lets that call run with no setup, and VerifyInvoke throws if
        // it never happened.
        app.InvokeAsync(() => app.Find("a[aria-label='Complete the Change of Beneficiary online']").Click()).Wait();
        app.InvokeAsync(() => app.Find("#docusign-button").Click()).Wait();
        var open = ctx.JSInterop.VerifyInvoke("open");
        Assert.Equal("http://localhost:5100/docusign/powerform?form=ChangeOfBeneficiary", open.Arguments[0]);
    }

    [Fact]
    public async Task SecureWebFormsFrameTheLegacyPageForTheSignedInUser()
    {
        // Secure web-forms routes frame the legacy page inside an iframe.
        var (ctx, app, _) = await Open("jsmith", "/webforms/s/SomePage");
        using var _ctx = ctx;

        // The frame source passes the signed-in user's id as u and the page name from the route as
        // r.
        app.WaitForAssertion(() => Assert.Equal("http://localhost:5100/legacy/LoginOkta.aspx?u=00u1001jsmith00001&r=SomePage", app.Find("iframe#formsFrame").GetAttribute("src")), Wait);
        // Fetching that same address from the backend returns a page naming both the requested
        // page and the user, so the id in the frame resolves to that user.
        var framed = await portal.Api.CreateClient().GetStringAsync("/legacy/LoginOkta.aspx?u=00u1001jsmith00001&r=SomePage");
        Assert.Contains("<h1 id=\"page\">SomePage</h1>", framed);
        Assert.Contains("Signed in as jsmith", framed);
    }

    /// <summary>
    /// Old addresses land in four kinds of place: an app route, a public framed WebForms/p page,
    /// the login route carrying a secure page as returnURL, or the public-site host.
    /// </summary>
    [Theory]
    [InlineData("/Error.aspx", "http://localhost/WebForms/p/Error")]
    [InlineData("/Login.aspx", "http://localhost/authentication/login")]
    [InlineData("/ReportDeath.aspx", "http://localhost/start-a-claim")]
    [InlineData("/DeathClaim.aspx", "http://localhost/WebForms/p/DeathClaim")]
    [InlineData("/MakePayment.aspx", "http://localhost/pay")]
    [InlineData("/Forms.aspx", "http://localhost/forms")]
    [InlineData("/SystemError.aspx", "http://localhost/WebForms/p/SystemError")]
    [InlineData("/Compensation.aspx", "http://localhost/WebForms/p/Compensation")]
    [InlineData("/Privacy.aspx", "http://localhost/privacy")]
    [InlineData("/MyAccounts.aspx", "http://localhost/my-policies")]
    [InlineData("/AddressInfo.aspx", "http://localhost/address-info")]
    [InlineData("/SchedulePayment.aspx", "http://localhost/authentication/login?returnURL=http://localhost/WebForms/s/SchedulePayment")]
    [InlineData("/ContactUs.aspx", "http://localhost:5100/let-us-help/contact-us/")]
    public void OldAspxAddressesLandWhereTheCodeSendsThem(string old, string lands)
    {
        using var ctx = portal.Context();
        var nav = ctx.Services.GetRequiredService<NavigationManager>();
        nav.NavigateTo(old);
        // The component is rendered on its own after the address is set, and the full absolute
        // URI, including bUnit's localhost base, is compared.
        var page = ctx.Render<AspxLinksToIFrame>();
        page.WaitForAssertion(() => Assert.Equal(lands, nav.Uri), Wait);
    }

    /// <summary>
    /// Three short links; /make-a-payment, like the old SchedulePayment address, goes to sign-in
    /// with the secure page as returnURL because the context is signed out.
    /// </summary>
    [Theory]
    [InlineData("/claim-form", "http://localhost/insurance-claim")]
    [InlineData("/make-a-payment", "http://localhost/authentication/login?returnURL=http://localhost/WebForms/s/SchedulePayment")]
    [InlineData("/my-addresses", "http://localhost/address-info")]
    public void ShortLinksLandWhereTheFlagsSendThem(string link, string lands)
    {
        using var ctx = portal.Context();
        var nav = ctx.Services.GetRequiredService<NavigationManager>();
        nav.NavigateTo(link);
        var page = ctx.Render<ShortLinksToIFrame>();
        page.WaitForAssertion(() => Assert.Equal(lands, nav.Uri), Wait);
    }
}
