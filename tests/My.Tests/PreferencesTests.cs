/*
 * Drives the account preference pages through bUnit against the shared Portal fixture, checking
 * both the rendered markup and the fixture's in-memory store. Each test renders a page in a
 * context from portal.Context, which is signed in or anonymous. It edits fields through Change or
 * Act, submits, and waits for a confirmation message before reading the saved value back through
 * Option or portal.Store.Data. Several tests then open a second context and render the page again,
 * to show the value comes from the store and not from the first component's state. xUnit creates
 * one Portal for the whole class, so store changes made by one test stay visible to later tests.
 */
using System.Security.Claims;
using Bunit;
using Bunit.Rendering;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using My.AppMain.Components;
using My.AppMain.Pages;
using My.Shared.Infrastructure;
using My.Shared.Models;

namespace My.Tests;

/// <summary>Paperless billing, reminders, privacy, contact preferences, phone and email, addresses.</summary>
public class PreferencesTests : IClassFixture<Portal>
{
    /// <summary>
    /// One fixture instance for every test in this class; its Store is the data the pages read and
    /// write.
    /// </summary>
    private readonly Portal portal;

    public PreferencesTests(Portal portal) => this.portal = portal;

    /// <summary>
    /// Returns null when the client has no option list or no entry with that code. Callers use the
    /// result directly, so a missing option makes the test fail with a NullReferenceException and
    /// not an assertion message.
    /// </summary>
    private ClientProcessingOption Option(string clientId, string code) =>
        portal.Store.Data.ProcessingOptions.TryGetValue(clientId, out var list) ? list.FirstOrDefault(o => o.OptionCode == code) : null;

    /// <summary>Acts and waits for the handler; again after a moment when a render replaced the element's handler meanwhile.</summary>
    private static async Task Act(Func<Task> act)
    {
        // Up to 50 failed attempts are caught, one every 20 ms, so a handler gets roughly a second
        // to settle. On the 51st attempt the exception passes through and fails the test.
        for (var tries = 0; ; tries++)
        {
            try
            {
                // The delegate runs again on each try, so page.Find inside it returns the freshly
                // rendered element and its current handler id.
                await act();
                return;
            }
            catch (UnknownEventHandlerIdException) when (tries < 50)
            {
                await Task.Delay(20);
            }
        }
    }

    /// <summary>
    /// Wraps the change in Act because setting one field often re-renders the form, which replaces
    /// the handler ids of the elements the next call targets.
    /// </summary>
    private static Task Change<T>(IRenderedComponent<T> page, string selector, object value) where T : IComponent =>
        Act(() => page.Find(selector).ChangeAsync(new ChangeEventArgs { Value = value }));

    [Fact]
    public async Task PaperlessBillingTurnedOnIsSavedAndStillOnAfterReload()
    {
        var jsmith = await portal.SignIn("jsmith");
        using (var ctx = portal.Context(jsmith))
        {
            var page = ctx.Render<Paperless>();
            // The overlay is shown while the saved settings load; changing the checkbox before it
            // disappears could act on a form that is about to be replaced.
            page.WaitForAssertion(() => Assert.DoesNotContain("waitingOverlay", page.Markup));
            await Change(page, "#AcceptTerms", true);
            await Act(() => page.Find("form").SubmitAsync(new EventArgs()));
            page.WaitForAssertion(() => Assert.Contains("Preferences saved", page.Markup));
        }
        // Checked after the first context is disposed, so the value is read from the store alone.
        Assert.True(Option("C1001", "EBIL").OptedIn);

        // A fresh context for the same sign-in gives a new component instance, which must load the
        // setting from the store.
        using var reload = portal.Context(jsmith);
        var again = reload.Render<Paperless>();
        // Waits for the client's data to appear before checking the toggle text, because the first
        // render precedes the load.
        again.WaitForAssertion(() => Assert.Contains("john.", again.Markup));
        Assert.Contains("<span>ON</span>", again.Markup);
    }

    [Fact]
    public async Task ReminderAndItsDaysAreSaved()
    {
        using var ctx = portal.Context(await portal.SignIn("mjones"));
        var page = ctx.Render<PaperlessReminder>();
        page.WaitForAssertion(() => Assert.Contains("mary.jones@example.com", page.Markup));
        // The first radio button is set with the string "True", the value the page's binding
        // expects.
        await Act(() => page.FindAll("input[type=radio]")[0].ChangeAsync(new ChangeEventArgs { Value = "True" }));
        await Change(page, "select", "10");
        await Act(() => page.Find("form").SubmitAsync(new EventArgs()));

        page.WaitForAssertion(() => Assert.Contains("Opt-In Confirmation", page.Markup));
        var saved = Option("C1002", "EBRN");
        Assert.True(saved.OptedIn);
        // The day count chosen in the select is stored as the string "10" in OptedValue, alongside
        // OptedIn.
        Assert.Equal("10", saved.OptedValue);
    }

    [Fact]
    public async Task PrivacyOptOutIsSavedWhenSignedIn()
    {
        using var ctx = portal.Context(await portal.SignIn("jsmith"));
        var page = ctx.Render<Privacy>();
        page.WaitForAssertion(() => Assert.Contains("No Preference", page.Markup));
        page.WaitForAssertion(() => Assert.Empty(page.FindAll(".waitingOverlay"))); // the saved choice has loaded
        // Clicks by aria-label, which selects the opt-out button without depending on its visible
        // text.
        await Act(() => page.Find("button[aria-label='Opt out of data sharing']").ClickAsync(new MouseEventArgs()));

        page.WaitForAssertion(() => Assert.Contains("Preferences updated", page.Markup));
        Assert.Contains("Opted out", page.Markup);
        // The store entry now reads opted out, matching the "Opted out" text on the page.
        Assert.False(Option("C1001", "PRIV").OptedIn);
    }

    [Fact]
    public async Task PrivacySignedOutRefusesAWrongLastFourAndAcceptsTheRightOneForAClientWithNoSavedChoice()
    {
        using (var ctx = portal.Context())
        {
            var page = ctx.Render<Privacy>();
            // Signed out, the page asks for a policy number and the last four digits to find the
            // client.
            await Change(page, "#PolicyId", "L7001001");
            await Change(page, "#SSNLastFour", "0000");
            await Act(() => page.Find("form").SubmitAsync(new EventArgs()));
            page.WaitForAssertion(() => Assert.Contains("we can not verify your information", page.Markup));
            // After a failed check, the opt-out controls must not be offered.
            Assert.DoesNotContain("Opt Out", page.Markup);

            // Only the last-four field changes; the policy number typed earlier stays in the form
            // for the second submit.
            await Change(page, "#SSNLastFour", "3456");
            await Act(() => page.Find("form").SubmitAsync(new EventArgs()));
            page.WaitForAssertion(() => Assert.Contains("No Preference", page.Markup));
            await Act(() => page.Find("button[aria-label='Opt out of data sharing']").ClickAsync(new MouseEventArgs()));
            page.WaitForAssertion(() => Assert.Contains("Opted out", page.Markup));
        }
        // This client had no saved choice before, so the test shows that an entry is created, not
        // only updated.
        Assert.False(Option("C7001", "PRIV").OptedIn);

        // A new anonymous visit that verifies again must show the choice saved by the first visit.
        using var revisit = portal.Context();
        var again = revisit.Render<Privacy>();
        await Change(again, "#PolicyId", "L7001001");
        await Change(again, "#SSNLastFour", "3456");
        await Act(() => again.Find("form").SubmitAsync(new EventArgs()));
        again.WaitForAssertion(() => Assert.Contains("Opted out", again.Markup));
    }

    [Fact]
    public async Task PrivacySignedOutRefusesAPolicyThatIsNotActive()
    {
        using var ctx = portal.Context();
        var page = ctx.Render<Privacy>();
        await Change(page, "#PolicyId", "L1002001");
        await Change(page, "#SSNLastFour", "7891");
        await Act(() => page.Find("form").SubmitAsync(new EventArgs()));
        page.WaitForAssertion(() => Assert.Contains("Your policy is not active.", page.Markup));
        // The refused request leaves this client's existing choice untouched.
        Assert.True(Option("C1002", "PRIV").OptedIn);
    }

    [Fact]
    public async Task ContactPreferencesSave()
    {
        var acmeco = await portal.SignIn("acmeco");
        using (var ctx = portal.Context(acmeco))
        {
            var page = ctx.Render<ContactPreferences>();
            // page.Find throws until the checkbox exists, so this waits for the form to load.
            page.WaitForAssertion(() => page.Find("#AcceptEmail"));
            await Change(page, "#AcceptEmail", true);
            await Change(page, "select", "15");
            await Change(page, "#AcceptSMS", true);
            await Act(() => page.Find("form").SubmitAsync(new EventArgs()));
            page.WaitForAssertion(() => Assert.Contains("Preferences saved", page.Markup));
        }
        // The select on this page writes the same option code and OptedValue field that the
        // reminder page uses.
        Assert.Equal("15", Option("C2001", "EBRN").OptedValue);
        // Single also proves there is exactly one communication entry for that phone number.
        Assert.Equal(CommunicationOptInEnum.OptIn, portal.Store.Data.CommunicationOptions["C2001"].Single(o => o.CommunicationTypeValue == "5552020001").OptIn);

        using var reload = portal.Context(acmeco);
        var again = reload.Render<ContactPreferences>();
        // The reload must show the saved select value and both checkboxes checked, taken from the
        // store.
        again.WaitForAssertion(() => Assert.Equal("15", again.Find("select").GetAttribute("value")));
        Assert.True(again.Find("#AcceptEmail").HasAttribute("checked"));
        Assert.True(again.Find("#AcceptSMS").HasAttribute("checked"));
    }

    [Fact]
    public async Task NewPhoneAndEmailAreSavedAndShownAndAnInvalidEmailIsRefused()
    {
        var jsmith = await portal.SignIn("jsmith");
        using (var ctx = portal.Context(jsmith))
        {
            var page = ctx.Render<UpdateContact>();
            page.WaitForAssertion(() => Assert.Equal("5552010001", page.Find("#CellPhone").GetAttribute("value")));

            await Change(page, "#Email", "not-an-email");
            await Act(() => page.Find("form").SubmitAsync(new EventArgs()));
            // Checked without waiting: the invalid email is refused during the submit itself, with
            // no save call.
            Assert.Contains("Please enter a valid email.", page.Markup);
            // The store's email is unchanged after the refused submit.
            Assert.Equal("john.smith@example.com", portal.Store.Data.Clients.Single(c => c.ClientId == "C1001").Email);

            await Change(page, "#Email", "john.new@example.com");
            // The phone is typed with dashes, and the reload expects it back exactly as entered.
            await Change(page, "#CellPhone", "555-201-9999");
            await Act(() => page.Find("form").SubmitAsync(new EventArgs()));
            page.WaitForAssertion(() => Assert.Contains("Preferences saved", page.Markup));
            // Any later edit removes the confirmation, so a stale "saved" message never shows next
            // to unsaved input.
            await Act(() => page.Find("#HomePhone").InputAsync(new ChangeEventArgs { Value = "5" }));
            Assert.DoesNotContain("Preferences saved", page.Markup);
        }

        using var reload = portal.Context(jsmith);
        var again = reload.Render<UpdateContact>();
        again.WaitForAssertion(() => Assert.Equal("john.new@example.com", again.Find("#Email").GetAttribute("value")));
        Assert.Equal("555-201-9999", again.Find("#CellPhone").GetAttribute("value"));
    }

    [Fact]
    public async Task NewMailingAddressIsSavedAndShownOnAddressInfo()
    {
        using var ctx = portal.Context(await portal.SignIn("jsmith"));
        var page = ctx.Render<AddressInfo>();
        page.WaitForAssertion(() => Assert.Contains("12 Elm Street", page.Markup));
        // Single fails the test if the page has no button with that text or more than one.
        await Act(() => page.FindAll("button").Single(b => b.TextContent.Contains("Add different mailing address")).ClickAsync(new MouseEventArgs()));
        await Change(page, "#address1", "PO Box 77");
        await Change(page, "#city", "Peoria");
        await Change(page, "#state", "IL");
        await Change(page, "#zipcode", "61601");
        // The form submit only moves to a review step; the separate Submit button then saves the
        // address.
        await Act(() => page.Find("form").SubmitAsync(new EventArgs()));
        await Act(() => page.FindAll("button").Single(b => b.TextContent == "Submit").ClickAsync(new MouseEventArgs()));
        page.WaitForAssertion(() => Assert.Contains("CONFIRMATION/SUCCESS PAGE", page.Markup));
        // The store holds the new mailing address as soon as the success page shows.
        Assert.Equal("PO Box 77", portal.Store.Data.Clients.Single(c => c.ClientId == "C1001").MailingAddress.Address1);

        // Returning to the main view must render the address from the store, including the city,
        // state and ZIP line.
        await Act(() => page.FindAll("a").Single(a => a.TextContent == "Return to main page").ClickAsync(new MouseEventArgs()));
        page.WaitForAssertion(() => Assert.Contains("Mailing Address", page.Markup));
        Assert.Contains("<div>PO Box 77</div>", page.Markup);
        Assert.Contains("Peoria, IL 61601", page.Markup);
    }

    [Fact]
    public async Task SubmitButtonsShowAsQuadeToSubmitWhileStaffActForACustomer()
    {
        var csagent = await portal.SignIn("csagent");
        // Copies every claim of the staff sign-in and adds the Impersonated* claims naming the
        // customer being acted for. The "oidc" authentication type makes the identity count as
        // authenticated.
        var actingFor = new ClaimsPrincipal(new ClaimsIdentity(csagent.Principal.Claims.Concat(new[]
        {
            new Claim("ImpersonatedOktaUserId", "00u1002mjones00001"), new Claim("ImpersonatedUserName", "mjones"),
            new Claim("ImpersonatedFirstName", "Mary"), new Claim("ImpersonatedClientId", "C1002"),
        }), "oidc"));
        // The with-expression copies the staff sign-in result and replaces only its Principal.
        using var ctx = portal.Context(csagent with { Principal = actingFor });

        // Each page must render exactly one QuadeToSubmit component in this acting-for-a-customer
        // state.
        ShowsQuadeToSubmit(ctx.Render<UpdateContact>());
        ShowsQuadeToSubmit(ctx.Render<ContactPreferences>());
        ShowsQuadeToSubmit(ctx.Render<PaperlessReminder>());
        ShowsQuadeToSubmit(ctx.Render<Privacy>());
    }

    private static void ShowsQuadeToSubmit(IRenderedComponent<IComponent> page) =>
        page.WaitForAssertion(() => Assert.Single(page.FindComponents<QuadeToSubmit>()));
}
