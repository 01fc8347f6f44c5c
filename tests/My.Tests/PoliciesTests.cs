/*
 * Renders the policyholder pages (dashboard, policy list, life and annuity detail, agent contacts)
 * as single components in a signed-in context and checks their markup against the in-process
 * backend's data. Detail pages are also given another client's policy id and an unknown one, to
 * show their error text without leaking data. A customer-service user acting for nobody is checked
 * for its redirect. One test renames a beneficiary in the store, and because every test in the
 * class shares the Portal fixture, that change stays for the tests after it.
 */
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using My.AppMain.Pages;

namespace My.Tests;

public class PoliciesTests : IClassFixture<Portal>
{
    private readonly Portal portal;

    public PoliciesTests(Portal portal) => this.portal = portal;

    [Fact]
    public async Task DashboardWelcomesThePolicyholderWithOneCardPerPolicy()
    {
        // This user has three life policies and one annuity, which the heading count and the
        // annuity check below rely on.
        using var ctx = portal.Context(await portal.SignIn("jsmith"));
        var page = ctx.Render<Dashboard>();

        page.WaitForAssertion(() =>
        {
            Assert.Contains("Welcome back,", page.Markup);
            Assert.Contains("John", page.Find(".d-none.d-md-block .mx-sm-auto").TextContent);
            Assert.Equal(3, page.FindAll("h2").Count(h => h.TextContent.StartsWith("Policy #")));
            Assert.Contains("Annuity #A1001004", page.Markup);
            // Beneficiary initials come from PolicyDashboardDetail; L1001002 has two primary beneficiaries.
            Assert.Equal(5, page.FindAll(".badge.rounded-pill").Count);
            Assert.Contains("4/12/2045", page.Markup);
        }, TimeSpan.FromSeconds(10));
        // On this site a due amount that may be paid online offers the payment page.
        Assert.NotNull(page.Find("a[href='/Schedule-Payment?policyId=L1001001']"));
        Assert.Empty(page.FindAll("a[href='/Schedule-Payment?policyId=L1001002']"));
    }

    [Fact]
    public async Task MyPoliciesListsThePolicyholdersPoliciesWithBeneficiariesAndAgent()
    {
        using var ctx = portal.Context(await portal.SignIn("jsmith"));
        var page = ctx.Render<MyPolicies>();

        page.WaitForAssertion(() =>
        {
            // Life policies link to policy-details and the annuity to Annuity-Details, each by its
            // id.
            foreach (var id in new[] { "L1001001", "L1001002", "L1001003" })
                Assert.NotNull(page.Find($"a[href='/policy-details/{id}']"));
            Assert.NotNull(page.Find("a[href='/Annuity-Details/A1001004']"));
            Assert.Contains("Emily Smith", page.Markup);
            Assert.Contains("SUSAN PARK", page.Markup);
        }, TimeSpan.FromSeconds(10));
    }

    [Fact]
    public async Task ABeneficiaryNameWithExtraSpacesStillShowsItsInitials()
    {
        const string name = "Acme  Holdings ";
        // The double inner space and the trailing space must not produce empty parts in the
        // initials: the expected badge is "AH", while the div's title keeps the raw name it is
        // found by.
        portal.Store.Data.PolicyRecords["L2001001"].Beneficiaries[0].Name = name;
        using var ctx = portal.Context(await portal.SignIn("acmeco"));
        var page = ctx.Render<Dashboard>();

        page.WaitForAssertion(() => Assert.Equal("AH", page.FindAll("div[title]").Single(d => d.GetAttribute("title") == name).TextContent), TimeSpan.FromSeconds(10));
    }

    [Fact]
    public async Task LifePolicyDetailShowsInsuredBeneficiariesAndPremium()
    {
        using var ctx = portal.Context(await portal.SignIn("jsmith"));
        var page = ctx.Render<ViewPolicyDetail>(p => p.Add(x => x.PolicyId, "L1001001"));

        // The header combines the id with the status text in parentheses.
        page.WaitForAssertion(() => Assert.Contains("Policy #L1001001 (Premium Paying)", page.Markup), TimeSpan.FromSeconds(10));
        Assert.Contains("John Smith", page.Find(".card-body a").TextContent);
        Assert.Contains("04/12/1970", page.Markup);
        // Each beneficiary row is matched on name, designation and, for the primary one,
        // relationship, so a row with the right name but the wrong designation fails.
        var beneficiaries = page.FindAll("tbody tr").Select(r => r.TextContent).ToList();
        Assert.Contains(beneficiaries, r => r.Contains("Jane Smith") && r.Contains("Primary") && r.Contains("Spouse"));
        Assert.Contains(beneficiaries, r => r.Contains("Emily Smith") && r.Contains("Contingent"));
        Assert.Contains("$520.00", page.Markup);
        Assert.Contains("$45.50", page.Markup);
        Assert.Contains("ROBERT KLINE", page.Markup);

        // The modal lists every premium mode of the policy.
        page.Find("a[style*='cursor: pointer; color: inherit']").MouseOver();
        Assert.Contains("Quarterly", page.Find(".modal-body").TextContent);
        Assert.Contains("134.00", page.Find(".modal-body").TextContent);
    }

    [Fact]
    public async Task AnnuityDetailShowsTheContractValues()
    {
        using var ctx = portal.Context(await portal.SignIn("jsmith"));
        // The annuity page takes its id through PolicyID, spelled differently from
        // ViewPolicyDetail's PolicyId.
        var page = ctx.Render<AnnuityDetail>(p => p.Add(x => x.PolicyID, "A1001004"));

        page.WaitForAssertion(() => Assert.Contains("Contract Information for #A1001004 (Active)", page.Markup), TimeSpan.FromSeconds(10));
        // With 75,000.00 accumulated, a 1,500.00 surrender charge and a -250.00 adjustment, the
        // cash value checked below is 75,000 - 1,500 - 250 = 73,250.
        Assert.Contains("$75,000.00", page.Markup);
        Assert.Contains("$1,500.00", page.Markup);
        Assert.Contains("-$250.00", page.Markup);
        // Cash surrender value = accumulated value - surrender charge + market value adjustment.
        Assert.Contains("$73,250.00", page.Markup);
        Assert.Contains("3.25%", page.Markup);
        Assert.Contains("SUSAN PARK", page.Markup);
    }

    [Fact]
    public async Task ContactMyAgentShowsEachPolicysAgent()
    {
        using var ctx = portal.Context(await portal.SignIn("jsmith"));
        var page = ctx.Render<ContactAgent>();

        // One card per policy, so three life policies and the annuity make four; waiting on the
        // count makes sure every card has rendered.
        page.WaitForAssertion(() => Assert.Equal(4, page.FindAll(".card").Count), TimeSpan.FromSeconds(10));
        var cards = page.FindAll(".card").Select(c => c.TextContent).ToList();
        Assert.Contains("Robert Kline", cards.Single(c => c.Contains("L1001001")));
        Assert.Contains("Susan Park", cards.Single(c => c.Contains("A1001004")));
        // Agent phone numbers render as tel: links.
        Assert.NotNull(page.Find("a[href='tel:555-303-4401']"));
    }

    /// <summary>
    /// L2001001 exists but belongs to another client, which gives the permission message; L9999999
    /// has no access record at all.
    /// </summary>
    [Theory]
    [InlineData("L2001001", "You do not have permission to view details for this policy.")]
    [InlineData("L9999999", "Policy Access Control record (TZPAC) not found.")]
    public async Task PolicyDetailOfAPolicyNotTheUsersShowsThePagesError(string policyId, string message)
    {
        using var ctx = portal.Context(await portal.SignIn("jsmith"));
        var page = ctx.Render<ViewPolicyDetail>(p => p.Add(x => x.PolicyId, policyId));

        page.WaitForAssertion(() => Assert.Contains(message, page.Markup), TimeSpan.FromSeconds(10));
        // Neither case renders the beneficiary section.
        Assert.DoesNotContain("Beneficiary Details", page.Markup);
    }

    [Fact]
    public async Task AnnuityDetailOfAnotherClientsPolicyShowsThePagesErrorWithoutData()
    {
        using var ctx = portal.Context(await portal.SignIn("jsmith"));
        var page = ctx.Render<AnnuityDetail>(p => p.Add(x => x.PolicyID, "L2001001"));

        // With access refused, the header renders with an empty id and status, and none of that
        // other policy's plan or people appear.
        page.WaitForAssertion(() => Assert.Contains("Contract Information for # ()", page.Markup), TimeSpan.FromSeconds(10));
        Assert.DoesNotContain("Executive Whole Life", page.Markup);
        Assert.DoesNotContain("Dana White", page.Markup);
    }

    [Fact]
    public async Task CustomerServiceActingForNobodyIsSentToFindCustomer()
    {
        // This user belongs to customer service and acts for no policyholder.
        using var ctx = portal.Context(await portal.SignIn("csagent"));
        var navigation = ctx.Services.GetRequiredService<NavigationManager>();

        var dashboard = ctx.Render<Dashboard>();
        dashboard.WaitForAssertion(() => Assert.Equal("http://localhost/find-customer", navigation.Uri));

        // Moving off find-customer first means the MyPolicies check sees a fresh redirect, not the
        // address the dashboard left.
        navigation.NavigateTo("/");
        ctx.Render<MyPolicies>().WaitForAssertion(() => Assert.Equal("http://localhost/find-customer", navigation.Uri));

        var agent = ctx.Render<ContactAgent>();
        // The agent page does not redirect; it shows a notice instead.
        agent.WaitForAssertion(() => Assert.Contains("No Policyholder is currently impersonated", agent.Markup));
    }
}
