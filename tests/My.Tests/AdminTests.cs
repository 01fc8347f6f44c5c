/*
 * Drives the customer-service search, acting for a customer, and a set of admin and demo pages
 * through bUnit. Each test takes a fresh rendering context from the shared Portal fixture, built
 * around a principal from SignIn when a signed-in user is needed. Search tests type into the
 * FindCustomer form, submit it, wait for the re-render and click a result. They then read the
 * signed-in principal's claims to see whom staff now act for. Routed pages are reached through
 * Open, which sets the navigation target before rendering the app root so the router picks that
 * page.
 */
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using My.AppMain.Components;
using My.AppMain.Models.Okta;
using My.AppMain.Pages;
using My.AppMain.Pages.Admin;

namespace My.Tests;

/// <summary>Customer service (find a customer and act for them) and the admin pages.</summary>
public class AdminTests : IClassFixture<Portal>
{
    /// <summary>
    /// The one fixture instance xUnit hands to every test in this class, so its store keeps what
    /// earlier tests wrote.
    /// </summary>
    private readonly Portal portal;

    public AdminTests(Portal portal) => this.portal = portal;

    /// <summary>
    /// Renders the whole app at path, so the router chooses the page and any check made on the
    /// route takes part, unlike rendering the page component alone.
    /// </summary>
    private IRenderedComponent<My.Norrivan.App> Open(BunitContext ctx, string path)
    {
        // Navigating first: a page that navigates on its own as it loads must not be overtaken by this call.
        ctx.Services.GetRequiredService<NavigationManager>().NavigateTo(path);
        return ctx.Render<My.Norrivan.App>();
    }

    [Fact]
    public async Task StaffFindACustomerByLastNameAndActForThem()
    {
        // Later assertions read staff.Principal after the clicks, so acting for a customer must
        // show up on this same object.
        var staff = await portal.SignIn("csagent");
        using var ctx = portal.Context(staff);
        // Rendered in the same context as the page, so the header sees the impersonation the
        // search sets up without being re-created.
        var header = ctx.Render<OktaLoginLogout>();
        var page = ctx.Render<FindCustomer>();

        // A partial last name; names match from their start, so this prefix is enough to list the
        // wanted account.
        page.InvokeAsync(() => page.Find("#LastName").Change("Smi")).Wait();
        page.InvokeAsync(() => page.Find("form").Submit()).Wait();
        page.WaitForAssertion(() => Assert.Contains("jsmith", page.Markup));
        // Single throws if zero or several links carry that text, so the results must hold exactly
        // one link with the full name.
        page.InvokeAsync(() => page.FindAll("table a").Single(a => a.TextContent == "John Smith").Click()).Wait();

        // Choosing a customer ends with navigation to the dashboard, which is read from the
        // context's NavigationManager.
        page.WaitForAssertion(() => Assert.EndsWith("/dashboard", ctx.Services.GetRequiredService<NavigationManager>().Uri));
        var policyHolder = staff.Principal.ToPolicyHolder();
        Assert.True(policyHolder.IsImpersonated);
        Assert.Equal("C1001", policyHolder.NORRIVANClientId);
        // The header updates on its own, so its check waits for the re-render that shows whom
        // staff act for.
        header.WaitForAssertion(() => Assert.Contains("(Impersonating John)", header.Markup));
    }

    [Fact]
    public async Task ActingForASecondCustomerReplacesTheFirst()
    {
        var staff = await portal.SignIn("csagent");
        using var ctx = portal.Context(staff);
        var page = ctx.Render<FindCustomer>();
        // Searches and picks twice in the same context; the second pick must replace the first
        // rather than stack beside it.
        foreach (var (last, name) in new[] { ("Smith", "John Smith"), ("Jones", "Mary Jones") })
        {
            page.InvokeAsync(() => page.Find("#LastName").Change(last)).Wait();
            page.InvokeAsync(() => page.Find("form").Submit()).Wait();
            // The click sits inside WaitForAssertion so it is retried until the re-rendered
            // results contain the link.
            page.WaitForAssertion(() => page.FindAll("table a").Single(a => a.TextContent == name).Click());
        }

        // Exactly one impersonated-user-name claim remains, so the second choice replaced the
        // first claim instead of adding another.
        Assert.Single(staff.Principal.Claims, c => c.Type == ClaimName.ImpersonatedUserName);
        Assert.Equal("mjones", staff.Principal.ToLoggedInUser().ImpersonatedUser.UserName);
    }

    [Fact]
    public async Task SearchWithNothingFilledInShowsTheMessage()
    {
        using var ctx = portal.Context(await portal.SignIn("csagent"));
        var page = ctx.Render<FindCustomer>();

        // Submits with every search field empty.
        page.InvokeAsync(() => page.Find("form").Submit()).Wait();

        page.WaitForAssertion(() => Assert.Contains("No data to search for", page.Markup));
        // No results table is rendered when there is nothing to search for.
        Assert.DoesNotContain("<table", page.Markup);
    }

    [Fact]
    public async Task NamesMatchFromTheStartOtherFieldsOnlyExactly()
    {
        using var ctx = portal.Context(await portal.SignIn("csagent"));
        var page = ctx.Render<FindCustomer>();

        // Entity names match from the start, so this prefix must find the full entity name.
        page.InvokeAsync(() => page.Find("#EntityName").Change("acme")).Wait();
        page.InvokeAsync(() => page.Find("form").Submit()).Wait();
        page.WaitForAssertion(() => Assert.Contains("acmeco", page.Markup));

        // Clearing the name leaves the email as the only criterion, so the next search tests email
        // matching alone.
        page.InvokeAsync(() => page.Find("#EntityName").Change("")).Wait();
        // An email cut short finds nothing, because fields other than names must match exactly.
        page.InvokeAsync(() => page.Find("#Email").Change("john.smith@example")).Wait();
        page.InvokeAsync(() => page.Find("form").Submit()).Wait();
        page.WaitForAssertion(() => Assert.Contains("No customers meeting your search criteria were found", page.Markup));
    }

    [Fact]
    public async Task FindCustomerIsRefusedToAPolicyholder()
    {
        using var ctx = portal.Context(await portal.SignIn("jsmith"));
        // Opened through the router so the page's authorization runs against a policyholder, who
        // must be refused.
        var app = Open(ctx, "/find-customer");

        app.WaitForAssertion(() => Assert.Contains("You are not authorized to access this page.", app.Markup));
    }

    [Fact]
    public async Task UserClaimsListsTheSignedInUsersClaims()
    {
        using var ctx = portal.Context(await portal.SignIn("admin"));
        // The claims page is reached by its route so it reads the principal from the app's
        // authentication state.
        var app = Open(ctx, "/UserClaims");

        app.WaitForAssertion(() =>
        {
            Assert.Contains("user.Identity.IsAuthenticated is true", app.Markup);
            Assert.Equal("admin", app.Find("#UserName").TextContent);
            // The admin account must also count as being in the customer-service role.
            Assert.Equal("True", app.Find("#InRoleCustomerService").TextContent);
            Assert.Contains("GroupApplicationAdmin", app.Markup);
        });
    }

    /// <summary>
    /// Each row opens a routed page with no one signed in and looks for one piece of its text; the
    /// FAQ row also shows that the query string after the question mark reaches the page as the
    /// policy number.
    /// </summary>
    [Theory]
    [InlineData("/AdminMenu", "Administration Menu")]
    [InlineData("/DeviceFormFactor", "Form Factor: Web")]
    [InlineData("/FAQ.aspxx?12345", "PolicyNumber: <span>12345</span>")]
    [InlineData("/instyle", "The site's custom styled elements")]
    public void AdminPagesOpen(string path, string text)
    {
        using var ctx = portal.Context();
        var app = Open(ctx, path);

        app.WaitForAssertion(() => Assert.Contains(text, app.Markup));
    }

    [Fact]
    public void SlimLayoutPageHasOnlyTheSlimChrome()
    {
        using var ctx = portal.Context();
        var app = Open(ctx, "/slimlayout");

        app.WaitForAssertion(() => Assert.Contains("limit customer distraction", app.Markup));
        // Exactly one header and no footer prove the slim layout replaced the full chrome.
        Assert.Single(app.FindAll("header"));
        Assert.Empty(app.FindAll("footer"));
    }

    [Fact]
    public void ToastCheckShowsATestToast()
    {
        using var ctx = portal.Context();
        var page = ctx.Render<TestToast>();

        // InvokeAsync runs the click on the renderer's dispatcher and Wait blocks until it and its
        // render finish, so the toast can be read at once afterwards.
        page.InvokeAsync(() => page.FindAll("button").Single(b => b.TextContent == "Toast Check").Click()).Wait();

        var toast = page.Find(".toast");
        Assert.Contains("This is a test toast", toast.TextContent);
        Assert.Contains("border-success-confirm", toast.ClassName);
    }

    [Fact]
    public void GnomeShowsItsErrorAndSuccessStates()
    {
        using var ctx = portal.Context();
        var page = ctx.Render<TestGnome>();
        // Press clicks without InvokeAsync or waiting, so each assertion after it relies on the
        // handler's change appearing at once.
        void Press(string text) => page.FindAll("button").Single(b => b.TextContent == text).Click();

        Press("Custom error");
        Assert.Contains("Something went horribly wrong!", page.Markup);
        Press("Hide error");
        Assert.DoesNotContain("Something went horribly wrong!", page.Markup);
        Press("Success message");
        Assert.Contains("You're doing great!", page.Markup);
    }

    [Fact]
    public void WizardDemoSteps()
    {
        using var ctx = portal.Context();
        var page = ctx.Render<WizardDemo>();
        Assert.Contains("You are on Step One", page.Markup);

        // First with Contains, since the button's text may hold more than the one word.
        page.InvokeAsync(() => page.FindAll("button").First(b => b.TextContent.Contains("Continue")).Click()).Wait();

        Assert.Contains("You are on Step Two", page.Markup);
    }

    [Fact]
    public void ErrorModalOpens()
    {
        using var ctx = portal.Context();
        var page = ctx.Render<TestErrorModal>();
        Assert.DoesNotContain("This is a custom error message.", page.Markup);

        // The message only appears in the markup once the modal is opened.
        page.InvokeAsync(() => page.FindAll("button").Single(b => b.TextContent.Contains("custom message")).Click()).Wait();

        Assert.Contains("This is a custom error message.", page.Markup);
    }

    [Fact]
    public void FeatureFlagsFromTheStoreAreListedAndFound()
    {
        using var ctx = portal.Context();
        var page = ctx.Render<TestFeatureFlags>();
        // The flag names come from the fixture's store and appear only after the page has loaded
        // them.
        page.WaitForAssertion(() => Assert.Contains("CymeTiaVault", page.Markup));

        page.InvokeAsync(() => page.Find("#txtFeatureName").Change("Annuity")).Wait();
        page.InvokeAsync(() => page.Find("#btnFlagSearch").Click()).Wait();
        // Trim makes the comparison ignore whitespace around the result word.
        Assert.Equal("Found", page.Find("#divFeatureFound").TextContent.Trim());
        page.InvokeAsync(() => page.Find("#txtFeatureName").Change("NoSuchFlag")).Wait();
        page.InvokeAsync(() => page.Find("#btnFlagSearch").Click()).Wait();
        Assert.Equal("Not Found", page.Find("#divFeatureFound").TextContent.Trim());
    }

    [Fact]
    public async Task ApiTestPrintsTheInquiryResults()
    {
        using var ctx = portal.Context(await portal.SignIn("csagent"));
        var page = ctx.Render<TestApiSecurity>();
        // The page's single input takes the number the inquiry is made for.
        page.InvokeAsync(() => page.Find("input").Change("123456789")).Wait();

        page.InvokeAsync(() => page.FindAll("button").Single(b => b.TextContent.Contains("Customer Service")).Click()).Wait();

        // Four rows are expected in the table body for this number.
        page.WaitForAssertion(() => Assert.Equal(4, page.FindAll("tbody tr").Count));
        Assert.Contains("L1001003", page.Markup);
        Assert.Contains("Lapsed", page.Markup);
    }

    [Fact]
    public async Task ApiTestCallsAreRefusedBelowTheirRole()
    {
        // A policyholder may call the policyholder-level endpoint but not the customer-service
        // one.
        using var ctx = portal.Context(await portal.SignIn("jsmith"));
        var page = ctx.Render<TestApiSecurity>();
        page.InvokeAsync(() => page.Find("input").Change("123456789")).Wait();
        page.InvokeAsync(() => page.FindAll("button").Single(b => b.TextContent.Contains("Policyholder")).Click()).Wait();
        page.WaitForAssertion(() => Assert.Equal(4, page.FindAll("tbody tr").Count));

        // The customer-service call is refused for this role, so the table from the first call is
        // gone.
        page.InvokeAsync(() => page.FindAll("button").Single(b => b.TextContent.Contains("Customer Service")).Click()).Wait();

        page.WaitForAssertion(() => Assert.Empty(page.FindAll("table")));

        // A second context with no principal, disposed at the end like the first, checks the
        // refusal for a signed-out visitor.
        using var anonymous = portal.Context();
        var signedOut = anonymous.Render<TestApiSecurity>();
        signedOut.InvokeAsync(() => signedOut.Find("input").Change("123456789")).Wait();
        signedOut.InvokeAsync(() => signedOut.FindAll("button").Single(b => b.TextContent.Contains("Policyholder")).Click()).Wait();
        signedOut.WaitForAssertion(() => Assert.Contains("User not Authenticated.", signedOut.Markup));
    }

    [Fact]
    public void CobrowseModalStartsASession()
    {
        using var ctx = portal.Context();
        // bUnit's strict JS interop throws on calls nobody set up, so the module the page imports
        // is set up here to answer them.
        var module = ctx.JSInterop.SetupModule("./_content/My.AppMain/Components/Cobrowse.razor.js");
        // Matches any arguments and answers with a session code.
        module.Setup<string>("startCobrowseSession", _ => true).SetResult("123-456");
        var page = ctx.Render<TestCobrowse>();

        page.InvokeAsync(() => page.Find("a").Click()).Wait();
        // The modal is shown and hidden by inline style, so display:block marks it open.
        Assert.Contains("display:block", page.Markup);
        page.InvokeAsync(() => page.FindAll("button").Single(b => b.TextContent == "Start sharing").Click()).Wait();

        // Starting the session hides the modal again, and the module call must have happened
        // exactly once.
        Assert.Contains("display:none", page.Markup);
        Assert.Single(module.Invocations["startCobrowseSession"]);
    }

    [Fact]
    public async Task AddClaimWorksForAUserWithoutACymeTiaId()
    {
        var admin = await portal.SignIn("admin");
        using var ctx = portal.Context(admin);
        var page = ctx.Render<TestAddClaim>();

        page.InvokeAsync(() => page.Find("button").Click()).Wait();

        // The page must give the signed-in admin an id that parses as a GUID; the wait covers the
        // claim being added after the click returns.
        page.WaitForAssertion(() => Assert.True(Guid.TryParse(admin.Principal.ToLoggedInUser().LoggedInUser.CymeTiaId, out _)));
    }

    [Fact]
    public void SystemUnavailableTakesTheSiteToTheMaintenancePage()
    {
        using var ctx = portal.Context();
        // Adds the flag to the shared store under its Gate lock.
        lock (portal.Store.Gate) portal.Store.Data.FeatureFlags.Add("SystemUnavailable");
        // The finally removes the flag even if the wait fails, so later tests on the same store do
        // not land on maintenance.
        try
        {
            Open(ctx, "/");
            var navigation = ctx.Services.GetRequiredService<NavigationManager>();
            // The redirect leaves the app for an absolute address, so the full URI is compared.
            WaitFor(() => navigation.Uri == "https://www.insurer.example/maintenance");
        }
        finally
        {
            lock (portal.Store.Gate) portal.Store.Data.FeatureFlags.Remove("SystemUnavailable");
        }
    }

    /// <summary>
    /// Polls condition every 100 ms and fails after 200 tries, about 20 seconds; if the condition
    /// already holds it returns without sleeping.
    /// </summary>
    private static void WaitFor(Func<bool> condition)
    {
        for (var tries = 0; !condition(); tries++)
        {
            // Once tries reaches 200 this assertion throws and ends the loop with a timed-out
            // failure.
            Assert.True(tries < 200, "timed out");
            Thread.Sleep(100);
        }
    }
}
