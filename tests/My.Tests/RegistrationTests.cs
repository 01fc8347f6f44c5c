/*
 * Tests registration, activation, username and password recovery, password change and the account
 * settings menu by rendering each page with bUnit in contexts from the shared Portal fixture.
 * Field changes and submits go through page.InvokeAsync(...).Wait(), which runs each handler on
 * the renderer's dispatcher and blocks until it finishes. Results are then awaited with
 * WaitForAssertion, bounded by Wait. Outcomes are checked in the markup and in portal.Store, and
 * the tests read users, activation codes and verification codes straight from the store. One
 * Portal serves all tests in the class, so a test that depends on a user's state sets that state
 * itself.
 */
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using My.AppMain.Pages;

namespace My.Tests;

/// <summary>Registration, activation, username and password recovery, change password and account settings.</summary>
public class RegistrationTests : IClassFixture<Portal>
{
    /// <summary>
    /// Timeout for every WaitForAssertion and poll in this class; an expected message that has not
    /// shown within ten seconds fails the test.
    /// </summary>
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);
    private readonly Portal portal;

    public RegistrationTests(Portal portal) => this.portal = portal;

    /// <summary>Fills step 1 of the registration page for the seeded client with no sign-in (Paula Parker) and submits it.</summary>
    private IRenderedComponent<Registration> RegisterStep1(BunitContext ctx, string lastName, string policyId = "L7001001")
    {
        // The entity-type radio is set with Input outside InvokeAsync, before any field change.
        var page = ctx.Render<Registration>();
        page.Find("#rdoIndividual").Input("Individual");
        page.InvokeAsync(() => page.Find("#FirstName").Change("Paula")).Wait();
        page.InvokeAsync(() => page.Find("#LastName").Change(lastName)).Wait();
        page.InvokeAsync(() => page.Find("#SSNLastFour").Change("3456")).Wait();
        page.InvokeAsync(() => page.Find("#PostalCode").Change("06103")).Wait();
        // Defaults to the policy of the seeded client with no sign-in; the theory below passes an
        // unknown one.
        page.InvokeAsync(() => page.Find("#PolicyID").Change(policyId)).Wait();
        page.InvokeAsync(() => page.Find("#AcceptTerms").Change(true)).Wait();
        // Returns right after the submit, without waiting; each caller waits for the message it
        // expects.
        page.InvokeAsync(() => page.Find("form").Submit()).Wait();
        return page;
    }

    /// <summary>
    /// Matches the trimmed button text exactly; First throws when no button matches.
    /// </summary>
    private static void Click<T>(IRenderedComponent<T> page, string text) where T : IComponent =>
        page.InvokeAsync(() => page.FindAll("button").First(b => b.TextContent.Trim() == text).Click()).Wait();

    [Fact]
    public async Task RegisteringAMatchingPersonConfirmsAndCreatesANewSignIn()
    {
        using var ctx = portal.Context();
        var page = RegisterStep1(ctx, "Parker");
        page.WaitForAssertion(() => Assert.Contains("We have validated your identity", page.Markup), Wait);
        // Checks that the markup no longer contains the element with id rdoUnspecified.
        Assert.DoesNotContain("rdoUnspecified", page.Markup);

        page.InvokeAsync(() => page.Find("#Username").Change("pparker01")).Wait();
        page.InvokeAsync(() => page.Find("#Password").Change("Parker2027x")).Wait();
        page.InvokeAsync(() => page.Find("#ConfirmPassword").Change("Parker2027x")).Wait();
        page.InvokeAsync(() => page.Find("#Email").Change("paula.parker@example.com")).Wait();
        page.InvokeAsync(() => page.Find("#ConfirmEmail").Change("paula.parker@example.com")).Wait();
        page.InvokeAsync(() => page.Find("form").Submit()).Wait();

        page.WaitForAssertion(() => Assert.Contains("You have registered successfully", page.Markup), Wait);
        var user = portal.Store.FindUser("pparker01");
        // A fresh registration is stored with status NEW and linked to the client found in step 1.
        Assert.Equal(("NEW", "C7001"), (user.PortalStatus, user.ClientId));
        // The activation code must be exactly six digits.
        Assert.Matches("^[0-9]{6}$", user.ActivationCode);
        // The new credentials work at once, and the NEW status is carried into the portalStatus
        // claim.
        var signedIn = await portal.SignIn("pparker01", "Parker2027x");
        Assert.Equal("NEW", signedIn.Principal.FindFirst("portalStatus").Value);
    }

    [Theory]
    [InlineData("Smith", "L7001001", "The name you entered is invalid.")]
    [InlineData("Parker", "L9999999", "The policy or annuity number you entered is invalid.")]
    public void RegistrationRefusesDetailsThatDoNotMatch(string lastName, string policyId, string error)
    {
        using var ctx = portal.Context();
        var page = RegisterStep1(ctx, lastName, policyId);
        page.WaitForAssertion(() => Assert.Contains(error, page.Find(".alert-danger").TextContent), Wait);
        // Neither mismatch may reach the identity-validated step.
        Assert.DoesNotContain("We have validated your identity", page.Markup);
    }

    [Fact]
    public void RegistrationTellsAnOwnerWhoAlreadyHasASignIn()
    {
        using var ctx = portal.Context();
        var page = ctx.Render<Registration>();
        page.Find("#rdoIndividual").Input("Individual");
        page.InvokeAsync(() => page.Find("#FirstName").Change("Nina")).Wait();
        page.InvokeAsync(() => page.Find("#LastName").Change("Newman")).Wait();
        page.InvokeAsync(() => page.Find("#SSNLastFour").Change("8912")).Wait();
        page.InvokeAsync(() => page.Find("#PostalCode").Change("12207")).Wait();
        page.InvokeAsync(() => page.Find("#PolicyID").Change("L3001001")).Wait();
        page.InvokeAsync(() => page.Find("#AcceptTerms").Change(true)).Wait();
        page.InvokeAsync(() => page.Find("form").Submit()).Wait();
        // A matching client who already has a sign-in is stopped at step 1 with this error.
        page.WaitForAssertion(() => Assert.Contains("you have already registered", page.Find(".alert-danger").TextContent), Wait);
    }

    [Theory]
    [InlineData("482913", "ACTIVE", "ActivationThankYou/True")]
    [InlineData("000000", "NEW", "ActivationThankYou/False/PC03001001")]
    public async Task ActivationWithTheCodeMakesTheNewUserActive(string code, string status, string destination)
    {
        var user = portal.Store.FindUser("newuser");
        (user.PortalStatus, user.ActivationCode) = ("NEW", "482913");
        using var ctx = portal.Context(await portal.SignIn("newuser"));
        var nav = ctx.Services.GetRequiredService<NavigationManager>();
        ctx.Render<Activation>(p => p.Add(a => a.ActivationCode, code));

        // The page signs the user out, with the outcome as the page to return to (a navigation, which renders nothing: poll).
        for (var until = DateTime.Now + Wait; !nav.Uri.EndsWith("authentication/logout") && DateTime.Now < until;) await Task.Delay(50);
        Assert.EndsWith("authentication/logout", nav.Uri);
        // The outcome page travels in the navigation's history state. A matching code yields the
        // success page and ACTIVE; "000000" leaves the user NEW and sends a failure page with a
        // detail code.
        Assert.Contains(destination, nav.HistoryEntryState);
        Assert.Equal(status, user.PortalStatus);
    }

    [Fact]
    public void AFailedActivationWithADetailShowsTheContactLinks()
    {
        using var ctx = portal.Context();
        // Renders the outcome page directly with a failure and a detail value, as the activation
        // sign-out would return to it.
        var page = ctx.Render<ActivationThankYou>(p => p.Add(a => a.ActivationSuccess, "False").Add(a => a.Detail, "PC03001002"));

        Assert.Contains("Your userid is locked.", page.Find(".page-container p").TextContent);
        // Both contact links must appear, in this order.
        Assert.Equal(new[] { "tel:1-888-555-0140", "mailto:customerservice@norrivan.example" }, page.FindAll("a.alert-link").Select(a => a.GetAttribute("href")));
    }

    [Fact]
    public void UsernameRecoveryShowsTheUsernameAfterTheCode()
    {
        using var ctx = portal.Context();
        var page = ctx.Render<ForgotUsername>();
        page.Find("#rdoIndividual").Input("Individual");
        page.InvokeAsync(() => page.Find("#FirstName").Change("John")).Wait();
        page.InvokeAsync(() => page.Find("#LastName").Change("Smith")).Wait();
        page.InvokeAsync(() => page.Find("#SSNLastFour").Change("6789")).Wait();
        page.InvokeAsync(() => page.Find("#PostalCode").Change("62701")).Wait();
        page.InvokeAsync(() => page.Find("#Email").Change("john.smith@example.com")).Wait();
        // The first submit checks identity and, on a match, offers to email a code to the stored
        // address.
        page.InvokeAsync(() => page.Find("form").Submit()).Wait();
        page.WaitForAssertion(() => Assert.Contains("Email my security code to john.smith@example.com", page.Markup), Wait);

        // The second submit sends the code, which the store keeps under the username.
        page.InvokeAsync(() => page.Find("form").Submit()).Wait();
        page.WaitForAssertion(() => Assert.Contains("Enter your code", page.Markup), Wait);
        // The code is read from the store, so this test needs no real mail delivery.
        page.InvokeAsync(() => page.Find("input[placeholder='000000']").Change(portal.Store.TwoFvCodes["jsmith"].Code)).Wait();
        Click(page, "Confirm Code");

        page.WaitForAssertion(() => Assert.Equal("jsmith", page.Find("#usernameToCopy").TextContent), Wait);
    }

    [Fact]
    public void UsernameRecoveryRefusesUnknownDetails()
    {
        using var ctx = portal.Context();
        var page = ctx.Render<ForgotUsername>();
        page.Find("#rdoIndividual").Input("Individual");
        page.InvokeAsync(() => page.Find("#FirstName").Change("John")).Wait();
        page.InvokeAsync(() => page.Find("#LastName").Change("Smith")).Wait();
        // A wrong last four is enough to fail the identity match.
        page.InvokeAsync(() => page.Find("#SSNLastFour").Change("0000")).Wait();
        page.InvokeAsync(() => page.Find("#PostalCode").Change("62701")).Wait();
        page.InvokeAsync(() => page.Find("#Email").Change("john.smith@example.com")).Wait();
        page.InvokeAsync(() => page.Find("form").Submit()).Wait();
        page.WaitForAssertion(() => Assert.Contains("we don't recognize the details", page.Markup), Wait);
    }

    [Fact]
    public async Task PasswordResetWithTheCodeLetsTheUserSignInWithTheNewPassword()
    {
        using var ctx = portal.Context();
        var page = ctx.Render<ForgotPassword>();
        page.InvokeAsync(() => page.Find("#Username").Change("mjones")).Wait();
        page.InvokeAsync(() => page.Find("#SSNLastFour").Change("7891")).Wait();
        page.InvokeAsync(() => page.Find("#Email").Change("mary.jones@example.com")).Wait();
        page.InvokeAsync(() => page.Find("form").Submit()).Wait();
        // The first submit verifies the user; the second sends the code.
        page.WaitForAssertion(() => Assert.Contains("Send My Code", page.Markup), Wait);
        page.InvokeAsync(() => page.Find("form").Submit()).Wait();
        page.WaitForAssertion(() => Assert.Contains("Enter your code", page.Markup), Wait);

        // A wrong code first, to show it is refused before the right one is accepted.
        page.InvokeAsync(() => page.Find("input[placeholder='000000']").Change("000000")).Wait();
        Click(page, "Confirm Code");
        page.WaitForAssertion(() => Assert.Contains("Incorrect code.", page.Markup), Wait);

        page.InvokeAsync(() => page.Find("input[placeholder='000000']").Change(portal.Store.TwoFvCodes["mjones"].Code)).Wait();
        Click(page, "Confirm Code");
        page.WaitForAssertion(() => Assert.Contains("your code was confirmed", page.Markup), Wait);
        page.InvokeAsync(() => page.Find("#NewPassword").Change("Mary2027new")).Wait();
        page.InvokeAsync(() => page.Find("#ConfirmPassword").Change("Mary2027new")).Wait();
        page.InvokeAsync(() => page.Find("form").Submit()).Wait();

        page.WaitForAssertion(() => Assert.Contains("Your password has been successfully reset.", page.Markup), Wait);
        // SignIn without a password argument now returns null, while the new password signs in.
        Assert.Null(await portal.SignIn("mjones"));
        Assert.NotNull(await portal.SignIn("mjones", "Mary2027new"));
    }

    [Fact]
    public async Task ChangePasswordRefusesAWrongCurrentPasswordAndAcceptsTheRightOne()
    {
        using var ctx = portal.Context(await portal.SignIn("jsmith"));
        var page = ctx.Render<ChangePassword>();
        // Fills current, new and confirmation fields; the #ConfirmCurrentPassword field receives
        // the new password.
        void Submit(string current)
        {
            page.InvokeAsync(() => page.Find("#CurrentPassword").Change(current)).Wait();
            page.InvokeAsync(() => page.Find("#NewPassword").Change("John2027new")).Wait();
            page.InvokeAsync(() => page.Find("#ConfirmCurrentPassword").Change("John2027new")).Wait();
            page.InvokeAsync(() => page.Find("form").Submit()).Wait();
        }

        Submit("Wrong2027pw");
        // A wrong current password is reported with this complexity message, and the stored
        // password stays unchanged.
        page.WaitForAssertion(() => Assert.Contains("does not meet complexity requirements", page.Markup), Wait);
        Assert.Equal("Password1!", portal.Store.FindUser("jsmith").Password);

        Submit("Password1!");
        page.WaitForAssertion(() => Assert.Contains("Password updated", page.Markup), Wait);
        Assert.Equal("John2027new", portal.Store.FindUser("jsmith").Password);
    }

    [Fact]
    public async Task AResetUserUpdatesTheTemporaryPasswordAtTemporaryPasswordReset()
    {
        using var ctx = portal.Context(await portal.SignIn("resetuser"));
        // Renders the whole App so that NavigateTo goes through the router and shows the routed
        // page in app.Markup.
        var app = ctx.Render<My.Norrivan.App>();
        ctx.Services.GetRequiredService<NavigationManager>().NavigateTo("/TemporaryPasswordReset");
        app.WaitForAssertion(() => Assert.Contains("Update your password", app.Markup), Wait);

        app.InvokeAsync(() => app.Find("#CurrentPassword").Change("Password1!")).Wait();
        app.InvokeAsync(() => app.Find("#NewPassword").Change("Rita2027new")).Wait();
        app.InvokeAsync(() => app.Find("#ConfirmCurrentPassword").Change("Rita2027new")).Wait();
        app.InvokeAsync(() => app.Find("form").Submit()).Wait();

        // A successful update lands on the account view and turns the user from reset status to
        // ACTIVE.
        app.WaitForAssertion(() => Assert.Contains("View your Account", app.Markup), Wait);
        Assert.Equal("ACTIVE", portal.Store.FindUser("resetuser").PortalStatus);
    }

    [Fact]
    public async Task AccountSettingsShowsItsMenu()
    {
        using var ctx = portal.Context(await portal.SignIn("acmeco"));
        var page = ctx.Render<AccountSettings>();
        // Compares every anchor on the page in order, so a missing, extra or reordered link fails
        // the test.
        page.WaitForAssertion(() => Assert.Equal(
            new[] { "address-info", "update-contact-details", "contact-preferences", "paperless-billing", "change-password", "privacy" },
            page.FindAll("a").Select(a => a.GetAttribute("href"))), Wait);
    }
}
