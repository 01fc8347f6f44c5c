/*
 * Tests the documents, FAQ, compensation, contact and death-claim pages, each rendered in a bUnit
 * context from the Portal fixture and driven through its inputs and buttons. A download is caught
 * by a JS module setup that copies the streamed file the page hands over. An expired session is
 * built from a hand-made principal that adds impersonation claims to a staff login. The
 * death-claim tests walk the multi-step form with FillClaim and Next, then read the fixture's
 * store under its Gate lock to see what was kept.
 */
using System.Security.Claims;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.JSInterop;
using My.AppMain.Interfaces;
using My.AppMain.Components;
using My.AppMain.Pages;
using My.Norrivan;

namespace My.Tests;

/// <summary>My documents, FAQ, compensation, contact us and the death claim form.</summary>
public class DocumentsTests : IClassFixture<Portal>
{
    private readonly Portal portal;

    public DocumentsTests(Portal portal) => this.portal = portal;

    [Fact]
    public async Task MyDocumentsListsTheUsersDocumentsAndDownloadsAFile()
    {
        using var ctx = portal.Context(await portal.SignIn("jsmith"));
        // Holds the bytes of the first file handed to the download module; null until then.
        byte[] saved = null;
        // The matcher also records: it copies the stream of the first call that passes one, then
        // matches only calls whose file name is the annual statement.
        ctx.JSInterop.SetupModule("./_content/My.AppMain/js/FileDownload.js").SetupVoid("saveAsFile", call =>
        {
            if (saved == null && call.Arguments[1] is DotNetStreamReference file)
            {
                using var copy = new MemoryStream();
                file.Stream.CopyTo(copy);
                saved = copy.ToArray();
            }
            return call.Arguments[0] as string == "Annual Statement.pdf";
        }).SetVoidResult();
        var page = ctx.Render<MyDocuments>();

        page.WaitForAssertion(() => Assert.Contains("Annuity Contract", page.Find("#documents").TextContent));
        Assert.Contains("1099-R 2025", page.Find("#taxForms").TextContent);
        // A policy from another account must not be listed for this user.
        Assert.DoesNotContain("L2001001", page.Markup);

        // An empty InvokeAsync queues behind renders already waiting on the dispatcher, so the
        // click below uses the final markup rather than a replaced handler.
        await page.InvokeAsync(() => { }); // the load's last render is done
        page.InvokeAsync(() => page.FindAll("#documents div[title=Download]")[0].Click()).Wait();
        page.WaitForAssertion(() => Assert.NotNull(saved));
        // Latin1 maps each byte to one character, so the binary PDF becomes a string without loss
        // for the text checks.
        string text = System.Text.Encoding.Latin1.GetString(saved);
        Assert.StartsWith("%PDF", text);
        Assert.Contains("Policy L1001001 - Term Life 20", text);
    }

    [Fact]
    public async Task StaffActingForACustomerWhoseSessionExpiredAreToldSoOnMyDocuments()
    {
        var csagent = await portal.SignIn("csagent");
        // Copies the staff claims and adds the three impersonation claims, so the principal looks
        // like staff acting for a customer.
        var actingFor = new ClaimsPrincipal(new ClaimsIdentity(csagent.Principal.Claims.Concat(new[]
        {
            new Claim("ImpersonatedOktaUserId", "00u1001jsmith00001"), new Claim("ImpersonatedUserName", "jsmith"), new Claim("ImpersonatedClientId", "C1001"),
        }), "oidc"));
        // SignedIn pairs the name expired with this principal; the page is expected to find the
        // session timed out.
        using var ctx = portal.Context(new SignedIn("expired", actingFor));
        var page = ctx.Render<MyDocuments>();

        var appState = ctx.Services.GetRequiredService<IAppState>();
        // The timeout is reported through the shared app state rather than the page's own markup.
        page.WaitForAssertion(() => Assert.True(appState.IsTimedOut));
    }

    [Fact]
    public void FaqOpensAndClosesAnAnswer()
    {
        using var ctx = portal.Context();
        var page = ctx.Render<FAQ>();

        // No answer is expanded when the page first renders.
        var answers = page.FindAll(".collapse");
        Assert.DoesNotContain(answers, a => a.ClassList.Contains("show"));
        // Clicking the second card's link button must show that answer and only that one.
        page.InvokeAsync(() => page.FindAll(".card-header button.btn-link")[1].Click()).Wait();
        Assert.True(page.FindAll(".collapse")[1].ClassList.Contains("show"));
        Assert.Single(page.FindAll(".collapse.show"));

        // The same card's toggle icon collapses it again, leaving none open.
        page.InvokeAsync(() => page.FindAll(".card-header button.toggle-icon")[1].Click()).Wait();
        Assert.Empty(page.FindAll(".collapse.show"));
    }

    [Fact]
    public void TheOtherSitesFaqLinksItsLoanAndDividendForms()
    {
        using var ctx = portal.Context();
        // Registers the portal services again with CurrentProject overridden, so the FAQ resolves
        // the later registrations and renders the other site's text.
        ctx.Services.AddPortalServices(new ConfigurationBuilder().AddJsonFile(Path.Combine(AppContext.BaseDirectory, "appsettings.json"))
            .AddInMemoryCollection(new Dictionary<string, string> { ["GlobalVariables:CurrentProject"] = "Jaltabex" }).Build());
        var page = ctx.Render<FAQ>();

        // The exact anchor markup is compared, so any change to its attributes or wording fails
        // this check.
        Assert.Contains("the <a href=\"http://localhost:5100/docusign/powerform?form=PolicyLoanRequest\" target=\"_blank\">Policy Loan Request Form</a>.", page.Markup);
        Assert.Contains("the <a href=\"http://localhost:5100/docusign/powerform?form=DividendRequest\" target=\"_blank\">Dividend Withdrawal Request Form</a>.", page.Markup);
    }

    [Fact]
    public void CompensationShowsTheTablesAfterARightPolicyAndLastFour()
    {
        using var ctx = portal.Context();
        var page = ctx.Render<Compensation>();

        // A known policy with matching last four digits passes the check.
        Verify(page, "L1001001", "6789");

        // Two tables appear once the identity is verified.
        page.WaitForAssertion(() => Assert.Equal(2, page.FindAll("table").Count));
        Assert.Contains("Your identity has been successfully verified.", page.Markup);
    }

    /// <summary>
    /// One row pairs a known policy with wrong digits, the other an unknown policy with the right
    /// digits.
    /// </summary>
    [Theory]
    [InlineData("L1001001", "1234")]
    [InlineData("L9999999", "6789")]
    public void CompensationRefusesAWrongPolicyOrLastFour(string policyId, string lastFour)
    {
        using var ctx = portal.Context();
        var page = ctx.Render<Compensation>();

        Verify(page, policyId, lastFour);

        page.WaitForAssertion(() => Assert.Contains("Sorry but we can not verify your information.", page.Markup));
        Assert.Empty(page.FindAll("table"));
    }

    [Fact]
    public void ContactUsShowsTheAddressesFromSettings()
    {
        using var ctx = portal.Context();
        var page = ctx.Render<ContactUs>();

        Assert.Contains("1-888-555-0140", page.Find(".page-container").TextContent);
        // Skips the first div and maps each later div's heading to its paragraph HTML;
        // ToDictionary throws if a heading repeats.
        var addresses = page.FindAll(".page-container > div").Skip(1).ToDictionary(d => d.QuerySelector("h2").TextContent, d => d.QuerySelector("p").InnerHtml);
        Assert.Equal("Norrivan<br> PO Box 4300<br>Springfield, IL 62704", addresses["Premium Payments"]);
        Assert.Equal("Norrivan<br> PO Box 4100<br>Springfield, IL 62701", addresses["General Mail"]);
        Assert.Equal("Norrivan<br> 100 Main Street<br>Springfield, IL 62703", addresses["Overnight Mail"]);
    }

    [Fact]
    public void AVisitorFilesADeathClaimThroughAllFourSteps()
    {
        using var ctx = portal.Context();
        var page = ctx.Render<DeathClaim>();

        // Two policy numbers in one comma-separated field, which the saved claim keeps as a list
        // in the same order.
        FillClaim(page, "L1001002, A1001004");
        // The secondary button on the confirmation step submits the claim.
        page.InvokeAsync(() => page.Find("button.btn-secondary").Click()).Wait();

        page.WaitForAssertion(() => Assert.Contains("Your claim request has been submitted successfully.", page.Markup));
        lock (portal.Store.Gate)
        {
            // Matching on claimant name and policy picks this test's claim even if other tests
            // have stored claims too.
            var claim = Assert.Single(portal.Store.Data.DeathClaims, c => c.ClaimantFirstName == "Jane" && c.PolicyNumbers.Contains("L1001002"));
            Assert.Equal(new[] { "L1001002", "A1001004" }, claim.PolicyNumbers);
            Assert.Equal("SPOU", claim.RelationshipToRecipient);
            Assert.Equal("mail", claim.SendPkgBy);
        }
    }

    [Fact]
    public void AClaimNamingAnUnknownPolicyIsNotKept()
    {
        using var ctx = portal.Context();
        var page = ctx.Render<DeathClaim>();

        FillClaim(page, "Z0000000");
        page.InvokeAsync(() => page.Find("button.btn-secondary").Click()).Wait();

        // The unknown policy is reported on the confirmation step instead of the claim being
        // saved.
        page.WaitForAssertion(() => Assert.Contains("Policy or contract Z0000000 was not found.", page.Find("[role=alert].validation-message").TextContent));
        // The form stays on confirmation after the refusal.
        Assert.Equal("Confirm your claim request", page.Find(".custom-card-header").TextContent);
        Assert.DoesNotContain("submitted successfully", page.Markup);
        lock (portal.Store.Gate)
            Assert.DoesNotContain(portal.Store.Data.DeathClaims, c => c.PolicyNumbers?.Contains("Z0000000") == true);
    }

    [Fact]
    public void AClaimStepWithAnEmptyRequiredFieldShowsTheValidation()
    {
        using var ctx = portal.Context();
        var page = ctx.Render<DeathClaim>();
        // Waits until the form's lookups have loaded before filling it, as FillClaim does.
        WaitForCodes(page);

        page.InvokeAsync(() => page.Find("#FirstName").Change("John")).Wait();
        page.InvokeAsync(() => page.Find("#DateOfBirth").Change("1970-04-12")).Wait();
        page.InvokeAsync(() => page.Find("#DateOfDeath").Change("2026-11-20")).Wait();
        // Last name is left empty, so Next must leave the form on this step.
        Next(page);

        Assert.Equal("Insured or Annuitant information", page.Find(".custom-card-header").TextContent);
        // The field message comes before the summary message, and no others are shown.
        Assert.Equal(new[] { "Last name is required.", "Validation errors. Please correct them before proceeding." }, page.FindAll(".validation-message").Select(m => m.TextContent));
    }

    private static void Verify(IRenderedComponent<Compensation> page, string policyId, string lastFour)
    {
        page.InvokeAsync(() => page.Find("#PolicyId").Change(policyId)).Wait();
        page.InvokeAsync(() => page.Find("#SSNLastFour").Change(lastFour)).Wait();
        // Submits the form so the page checks the pair against its data.
        page.InvokeAsync(() => page.Find("form").Submit()).Wait();
    }

    /// <summary>What a click on a step's submit button does in the browser: its onclick, then the form's submit while the form is still there.</summary>
    private static void Next(IRenderedComponent<DeathClaim> page)
    {
        // The step heading before the click, to tell whether the click alone moved the form on.
        string step = page.Find(".custom-card-header").TextContent;
        page.InvokeAsync(() => page.Find("button[type=submit]").Click()).Wait();
        // Submits only when the heading is unchanged, so a click that already moved to the next
        // step is not followed by a second submit.
        if (page.Find(".custom-card-header").TextContent == step) page.Find("form").Submit();
    }

    /// <summary>The form loads its relationship codes and address options after its first render.</summary>
    private static void WaitForCodes(IRenderedComponent<DeathClaim> page) =>
        Assert.True(SpinWait.SpinUntil(() => typeof(DeathClaimBase).GetProperty("AddressOptions", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)!.GetValue(page.Instance) != null, 5000));

    /// <summary>Fills the three steps and stops at the confirmation.</summary>
    private static void FillClaim(IRenderedComponent<DeathClaim> page, string policyNumbers)
    {
        // The first step's inputs depend on the loaded lookups.
        WaitForCodes(page);
        page.InvokeAsync(() => page.Find("#FirstName").Change("John")).Wait();
        page.InvokeAsync(() => page.Find("#LastName").Change("Smith")).Wait();
        page.InvokeAsync(() => page.Find("#DateOfBirth").Change("1970-04-12")).Wait();
        page.InvokeAsync(() => page.Find("#DateOfDeath").Change("2026-11-20")).Wait();
        // The caller's policy numbers go into the first step as typed.
        page.InvokeAsync(() => page.Find("#PolicyNumbers").Change(policyNumbers)).Wait();
        Next(page);

        // A relationship code from the loaded list; the stored claim must keep it as given.
        page.InvokeAsync(() => page.Find("#RelationshipToInsured").Change("SPOU")).Wait();
        page.InvokeAsync(() => page.Find("#ClaimantFirstName").Change("Jane")).Wait();
        page.InvokeAsync(() => page.Find("#ClaimantLastName").Change("Smith")).Wait();
        page.InvokeAsync(() => page.Find("#Email").Change("jane.smith@example.com")).Wait();
        // The email is entered twice to satisfy the confirmation field.
        page.InvokeAsync(() => page.Find("#CEmail").Change("jane.smith@example.com")).Wait();
        Next(page);

        // The package goes to the claimant by mail, so the mailing address fields follow.
        page.InvokeAsync(() => page.Find("#ToMe").Change("tome")).Wait();
        page.InvokeAsync(() => page.Find("#Mail").Change("mail")).Wait();
        page.InvokeAsync(() => page.Find("#AddressLine1").Change("12 Elm Street")).Wait();
        page.InvokeAsync(() => page.Find("#City").Change("Springfield")).Wait();
        page.InvokeAsync(() => page.Find("#State").Change("IL")).Wait();
        page.InvokeAsync(() => page.Find("#ZipCode").Change("62701")).Wait();
        Next(page);
        // All three steps passed; the caller decides whether to submit.
        Assert.Equal("Confirm your claim request", page.Find(".custom-card-header").TextContent);
    }
}
