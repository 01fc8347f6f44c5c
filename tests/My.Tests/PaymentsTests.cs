/*
 * Exercises the guest payment, scheduled payment, pending payment, bank account and billing
 * confirmation pages in bUnit against the Portal fixture's store. Pages load asynchronously and
 * re-render, so checks wait with WaitForAssertion up to Wait, and clicks go through Click and
 * Retry, which find the element again when a render has replaced its handler. The payment modal is
 * a JS call named makePayment. Tests read the request passed as its third argument and answer by
 * calling OneIncEventFired with the text the modal's script reports. Tests that change wallets or
 * read pending payments use the store under its Gate lock.
 */
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using My.AppMain.Pages;

namespace My.Tests;

public class PaymentsTests : IClassFixture<Portal>
{
    private readonly Portal portal;

    /// <summary>
    /// Upper bound for every wait here, since each page calls the backend asynchronously before it
    /// re-renders.
    /// </summary>
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);

    public PaymentsTests(Portal portal) => this.portal = portal;

    /// <summary>
    /// Sets the URI before rendering so the page can read its query string on its first pass; T is
    /// rendered directly, without the router.
    /// </summary>
    private static IRenderedComponent<T> Open<T>(BunitContext ctx, string uri) where T : IComponent
    {
        ctx.Services.GetRequiredService<NavigationManager>().NavigateTo(uri);
        return ctx.Render<T>();
    }

    /// <summary>
    /// Matches buttons on trimmed text and takes the first, retried if a render replaced its
    /// handler.
    /// </summary>
    private static void Click<T>(IRenderedComponent<T> cut, string text) where T : IComponent =>
        Retry(() => cut.FindAll("button").First(b => b.TextContent.Trim() == text).Click());

    /// <summary>The pages re-render after their own async work; an element found just before such a render is stale, so find it again.</summary>
    private static void Retry(Action act)
    {
        // Up to 21 attempts: a stale handler is retried after 100 ms while i is below 20, so the
        // 21st failure escapes and fails the test; any other exception ends the loop at once.
        for (int i = 0; ; i++)
        {
            try { act(); return; }
            catch (Bunit.Rendering.UnknownEventHandlerIdException) when (i < 20) { Thread.Sleep(100); }
        }
    }

    /// <summary>Opens Schedule Payment, dates the payment, takes the saved method and stops on the confirm step.</summary>
    private static IRenderedComponent<SchedulePayment> ScheduleUpToConfirm(BunitContext ctx, string policy, DateTime date)
    {
        // Asks for policy 0 and expects the named policy in the heading.
        var cut = Open<SchedulePayment>(ctx, "/Schedule-Payment?policyId=0");
        cut.WaitForAssertion(() => Assert.Contains("Policy #" + policy, cut.Markup), Wait);
        // The date input takes ISO yyyy-MM-dd whatever the current culture.
        cut.InvokeAsync(() => cut.Find("#scheduledPaymentDate").Change(date.ToString("yyyy-MM-dd"))).Wait();
        Click(cut, "Continue");
        cut.WaitForAssertion(() => Assert.Contains("Select the payment method to use", cut.Markup), Wait);
        // Submitting the method form accepts the saved method and moves to confirmation.
        cut.InvokeAsync(() => cut.Find("form").Submit()).Wait();
        cut.WaitForAssertion(() => Assert.Contains("Confirm your payment details", cut.Markup), Wait);
        return cut;
    }

    /// <summary>Opens Schedule Payment, continues with today's date and returns what the wallet was asked.</summary>
    private static (IRenderedComponent<SchedulePayment>, SchedulePaymentBase.SchedulePay) OpenWallet(BunitContext ctx, string policy)
    {
        // Continuing without changing the date sends the page to the wallet instead of the confirm
        // step.
        var cut = Open<SchedulePayment>(ctx, "/Schedule-Payment?policyId=0");
        cut.WaitForAssertion(() => Assert.Contains("Policy #" + policy, cut.Markup), Wait);
        Click(cut, "Continue");
        cut.WaitForAssertion(() => Assert.Contains(ctx.JSInterop.Invocations, i => i.Identifier == "makePayment"), Wait);
        // The third argument of the last makePayment call is the request the page built; the cast
        // fails if its type changes.
        return (cut, (SchedulePaymentBase.SchedulePay)ctx.JSInterop.Invocations.Last(i => i.Identifier == "makePayment").Arguments[2]);
    }

    [Fact]
    public void GuestPaysPolicyAndSeesTheDecline()
    {
        using var ctx = portal.Context();
        var cut = Open<MakePayment>(ctx, "/pay");

        // An empty submit first, to see the required-field message.
        cut.InvokeAsync(() => cut.Find("form").Submit()).Wait();
        cut.WaitForAssertion(() => Assert.Contains("Policy Number is Required", cut.Markup), Wait);

        cut.InvokeAsync(() => cut.Find("#Name").Change("John Smith")).Wait();
        cut.InvokeAsync(() => cut.Find("#Zip").Change("62701")).Wait();
        cut.InvokeAsync(() => cut.Find("#PolicyNumber").Change("L1001001")).Wait();
        cut.InvokeAsync(() => cut.Find("form").Submit()).Wait();

        // The payment step: the OneInc modal is opened with the policy's amount due.
        cut.WaitForAssertion(() => Assert.Contains(ctx.JSInterop.Invocations, i => i.Identifier == "makePayment"), Wait);
        // The guest page passes PaymentData, a different type from the scheduled page's request.
        var data = (My.Shared.Infrastructure.PaymentData)ctx.JSInterop.Invocations.Last(i => i.Identifier == "makePayment").Arguments[2];
        Assert.Equal("45.50", data.minAmountDue);
        Assert.Equal("L1001001", data.clientReferenceData1);

        // The modal's unpaid answer, as OneInc.r.js reports it.
        cut.InvokeAsync(() => cut.Instance.OneIncEventFired("Error: Payment declined: the card issuer did not approve this payment. No payment was made."));
        cut.WaitForAssertion(() => Assert.Contains("Payment declined", cut.Markup), Wait);
        // A declined payment must not reach the thank-you text.
        Assert.DoesNotContain("Thank you", cut.Markup);
    }

    [Fact]
    public void GuestWithAWrongZipIsRefused()
    {
        using var ctx = portal.Context();
        var cut = Open<MakePayment>(ctx, "/pay");
        cut.InvokeAsync(() => cut.Find("#Name").Change("John Smith")).Wait();
        // A ZIP code that does not belong to the policy.
        cut.InvokeAsync(() => cut.Find("#Zip").Change("10001")).Wait();
        cut.InvokeAsync(() => cut.Find("#PolicyNumber").Change("L1001001")).Wait();
        cut.InvokeAsync(() => cut.Find("form").Submit()).Wait();

        cut.WaitForAssertion(() => Assert.Contains("could not find a policy matching", cut.Markup), Wait);
        // The modal is never opened for a refused guest.
        Assert.DoesNotContain(ctx.JSInterop.Invocations, i => i.Identifier == "makePayment");
    }

    [Fact]
    public async Task ScheduledPaymentIsPendingUntilCancelled()
    {
        // Pins en-US so the page's dates and amounts, and the MM/dd/yyyy text built below, use
        // that culture.
        System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.GetCultureInfo("en-US");
        var user = await portal.SignIn("jsmith");
        using var ctx = portal.Context(user);
        // A week ahead, so the payment is scheduled rather than taken now.
        var later = DateTime.Today.AddDays(7);
        var cut = ScheduleUpToConfirm(ctx, "L1001001", later);
        Click(cut, "Submit payment");
        cut.WaitForAssertion(() => Assert.Contains("Payment authorized", cut.Markup), Wait);

        // A new context for the same user, as a fresh visit to the pending list.
        using var ctx2 = portal.Context(user);
        var pending = Open<PendingPayments>(ctx2, "/pending-payments");
        pending.WaitForAssertion(() => Assert.Contains(later.ToString("MM/dd/yyyy"), pending.Markup), Wait);
        Assert.Contains("L1001001", pending.Markup);
        // Cancel asks for confirmation; the second click answers yes.
        Click(pending, "Cancel");
        Click(pending, "Yes, cancel it");
        pending.WaitForAssertion(() => Assert.Contains("You have no manual payments pending at this time.", pending.Markup), Wait);

        lock (portal.Store.Gate)
            Assert.Equal("C", portal.Store.Data.PendingPayments["C1001"].PaymentInqHeaderList.Single().Status);
    }

    [Fact]
    public async Task SameDayPaymentApprovedInTheWalletReachesItsThankYou()
    {
        var user = await portal.SignIn("jsmith");
        using var ctx = portal.Context(user);
        var cut = Open<SchedulePayment>(ctx, "/Schedule-Payment?policyId=0");
        cut.WaitForAssertion(() => Assert.Contains("Policy #L1001001", cut.Markup), Wait);
        Click(cut, "Continue");
        cut.WaitForAssertion(() => Assert.Contains(ctx.JSInterop.Invocations, i => i.Identifier == "makePayment"), Wait);

        // The wallet's approved answer, as OneInc.r.js reports it.
        cut.InvokeAsync(() => cut.Instance.OneIncEventFired("Payment Complete, TransactionId: TX-7731, PaymentAmount:45.50, ConvenienceFee:3.95, LastFour:1111")).Wait();
        cut.WaitForAssertion(() => Assert.Contains("Payment authorized", cut.Markup), Wait);
        Assert.Contains("TX-7731", cut.Markup);
        Assert.Contains("49.45", cut.Markup);
        // The store's sent list is polled until an email carries the transaction id.
        Assert.True(SpinWait.SpinUntil(() => portal.Store.SentEmails.Any(e => e.CustomProperties.Any(p => p.Value == "TX-7731")), Wait));
    }

    [Fact]
    public async Task PayingTodayTheOnlyPolicyDueCarriesThatPolicysOwnFee()
    {
        using var ctx = portal.Context(await portal.SignIn("acmeco"));
        var (_, request) = OpenWallet(ctx, "L2001001");
        Assert.Equal("L2001001", request.clientReferenceData1);
        // The request must ask the wallet to charge this policy's own fee.
        Assert.Equal("PaymentWithFee", request.feeContext);
    }

    [Fact]
    public async Task InADecimalCommaCultureTheAmountsReachTheWalletAndTheApiAsPlainNumbers()
    {
        // The culture uses a decimal comma, yet the request must carry 310.75 with a point while
        // the page shows 314,70, that is 310.75 plus 3.95.
        System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.GetCultureInfo("de-DE");
        var user = await portal.SignIn("acmeco");
        using var ctx = portal.Context(user);
        var (cut, request) = OpenWallet(ctx, "L2001001");
        Assert.Equal("310.75", request.minAmountDue);
        cut.InvokeAsync(() => cut.Instance.OneIncEventFired("Payment Complete, TransactionId: TX-8842, PaymentAmount:310.75, ConvenienceFee:3.95, LastFour:1111")).Wait();
        cut.WaitForAssertion(() => Assert.Contains("314,70", cut.Markup), Wait);

        // A second context schedules a payment five days out under the same culture.
        using var ctx2 = portal.Context(user);
        var later = DateTime.Today.AddDays(5);
        var scheduled = ScheduleUpToConfirm(ctx2, "L2001001", later);
        Click(scheduled, "Submit payment");
        scheduled.WaitForAssertion(() => Assert.Contains("Payment authorized", scheduled.Markup), Wait);
        lock (portal.Store.Gate)
        {
            var inq = portal.Store.Data.PendingPayments["C2001"];
            // Scheduled dates are stored as invariant MM/dd/yyyy text, so the lookup formats the
            // date the same way.
            var payment = inq.PaymentInqHeaderList.Single(p => p.ScheduledDate == later.ToString("MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture));
            // The fee goes into the total only, and both amounts are stored in the US form despite
            // the culture.
            Assert.Equal("$314.70", payment.TotalAmount);
            Assert.Equal("$310.75", inq.PaymentInqDetailList.Single(d => d.PaymentId == payment.PaymentId).DetailAmount);
        }
    }

    [Fact]
    public async Task ARefusedScheduledPaymentShowsTheErrorAndCanBeSentAgain()
    {
        using var ctx = portal.Context(await portal.SignIn("acmeco"));
        var cut = ScheduleUpToConfirm(ctx, "L2001001", DateTime.Today.AddDays(9));

        // The card is removed elsewhere before the payment is submitted, so the backend refuses it.
        var funding = portal.Store.Data.Wallets["C2001"].Profiles[0].Funding;
        My.Shared.Models.Funding card;
        // Keeps the removed card so it can be put back at the same index.
        lock (portal.Store.Gate) { card = funding[0]; funding.RemoveAt(0); }
        Click(cut, "Submit payment");
        cut.WaitForAssertion(() => Assert.Contains("Sorry, there was a system error", cut.Markup), Wait);
        // The submit button is enabled again after the failure, so the payment can be sent again.
        Assert.False(cut.FindAll("button").First(b => b.TextContent.Trim() == "Submit payment").HasAttribute("disabled"));

        // Restoring the card lets the second submit succeed.
        lock (portal.Store.Gate) funding.Insert(0, card);
        Click(cut, "Submit payment");
        cut.WaitForAssertion(() => Assert.Contains("Payment authorized", cut.Markup), Wait);
    }

    [Fact]
    public async Task NewEftAccountIsLookedUpSavedAndShown()
    {
        var user = await portal.SignIn("jsmith");
        using var ctx = portal.Context(user);
        var cut = Open<BankInfo>(ctx, "/Bank-Info");
        // The direct-bill modes load last; the account types the next step lists are in by then.
        cut.WaitForAssertion(() => Assert.Contains("Billed monthly", cut.Markup), Wait);
        Assert.Contains("Bank accounts - automatic EFT payments", cut.Markup);
        Click(cut, "New Bank");
        // The form's inputs appear only after the click re-renders.
        cut.WaitForAssertion(() => Assert.NotEmpty(cut.FindAll("form input.form-control")), Wait);

        cut.InvokeAsync(() => cut.Find("form").Submit()).Wait();
        cut.WaitForAssertion(() => Assert.Contains("Bank routing number is Required", cut.Markup), Wait);

        // Inputs are found by position, routing number first and account number second, inside
        // Retry because the validation render may replace them.
        Retry(() => cut.FindAll("form input.form-control")[0].Change("044999902"));
        Retry(() => cut.FindAll("form input.form-control")[1].Change("55554444"));
        Retry(() => cut.Find("form").Submit());
        // The routing number is looked up and the bank's name shown before saving.
        cut.WaitForAssertion(() => Assert.Contains("Buckeye Savings Bank", cut.Markup), Wait);
        Click(cut, "Submit");
        cut.WaitForAssertion(() => Assert.Contains("New bank account added", cut.Markup), Wait);

        using var ctx2 = portal.Context(user);
        var again = Open<BankInfo>(ctx2, "/Bank-Info");
        // Only the last four digits of the saved account are shown.
        again.WaitForAssertion(() => Assert.Contains("****4444", again.Markup), Wait);
        Assert.Contains("Buckeye Savings Bank", again.Markup);
    }

    [Fact]
    public async Task TheAutomaticPaymentPlanFormOpensInDocuSignEachTimeItIsAskedFor()
    {
        using var ctx = portal.Context(await portal.SignIn("mjones"));
        // Records every call to the JS open function, whatever its arguments.
        var open = ctx.JSInterop.SetupVoid("open", _ => true);
        open.SetVoidResult();
        var cut = Open<BankInfo>(ctx, "/Bank-Info");
        cut.WaitForAssertion(() => Assert.Contains("You do not currently have an automatic payment method set up.", cut.Markup), Wait);

        // Two rounds, so the form must open on each request and not only the first; the call count
        // must match the round.
        for (int asked = 1; asked <= 2; asked++)
        {
            Retry(() => cut.FindAll("a").First(a => a.TextContent.Contains("Automatic Payment Plan form (APP) online")).Click());
            Click(cut, "Continue to DocuSign");
            cut.WaitForAssertion(() => Assert.Equal(asked, open.Invocations.Count), Wait);
        }
        // Every call must pass the same form address.
        Assert.All(open.Invocations, call => Assert.Equal("http://localhost:5100/docusign/powerform?form=23-C-APFE", call.Arguments[0]));
    }

    [Fact]
    public async Task UnknownRoutingNumberIsRefused()
    {
        var user = await portal.SignIn("jsmith");
        using var ctx = portal.Context(user);
        var cut = Open<BankInfo>(ctx, "/Bank-Info");
        cut.WaitForAssertion(() => Assert.Contains("Billed monthly", cut.Markup), Wait);
        Click(cut, "New Bank");
        cut.WaitForAssertion(() => Assert.NotEmpty(cut.FindAll("form input.form-control")), Wait);
        Retry(() => cut.FindAll("form input.form-control")[0].Change("999999999"));
        Retry(() => cut.FindAll("form input.form-control")[1].Change("55554444"));
        Retry(() => cut.Find("form").Submit());

        cut.WaitForAssertion(() => Assert.Contains("The bank routing number you have entered is invalid.", cut.Markup), Wait);
        // No confirm step is shown after the refusal.
        Assert.DoesNotContain("Confirm new bank account details", cut.Markup);
    }

    [Fact]
    public async Task BillingConfirmationSavesBillModeAndBankDraft()
    {
        var user = await portal.SignIn("eftuser");
        using var ctx = portal.Context(user);
        // The sign-in tests' probe runs the app's logged-in handling, which may rewrite ReturnUrl.
        var probe = ctx.Render<SignInTests.AuthenticationProbe>();
        var state = new Microsoft.AspNetCore.Components.WebAssembly.Authentication.RemoteAuthenticationState { ReturnUrl = "/my-policies" };
        await probe.InvokeAsync(() => probe.Instance.LoggedIn(state));
        // This account is sent to billing confirmation for its policy instead of the page it asked
        // for.
        Assert.Equal("/billing-confirmation/L8801001", state.ReturnUrl);
        var cut = ctx.Render<BillingConfirmation>(p => p.Add(x => x.PolicyId, "L8801001"));
        cut.WaitForAssertion(() => Assert.Contains("How often would you like to make your payments?", cut.Markup), Wait);
        // Chooses bill mode 01 by the radio input whose id is that code.
        cut.InvokeAsync(() => cut.Find("input[id='01']").Change("01")).Wait();
        Click(cut, "Save choice and continue");

        // Clears the holder name to see the required-field message.
        cut.InvokeAsync(() => cut.Find("input[aria-label='Accountholder name']").Change("")).Wait();
        cut.InvokeAsync(() => cut.Find("form").Submit()).Wait();
        cut.WaitForAssertion(() => Assert.Contains("Accountholder name is Required", cut.Markup), Wait);

        cut.InvokeAsync(() => cut.Find("input[aria-label='Accountholder name']").Change("Evan Ford")).Wait();
        cut.InvokeAsync(() => cut.Find("input[aria-label='Bank routing number']").Change("311999907")).Wait();
        cut.InvokeAsync(() => cut.Find("input[aria-label='Bank account number']").Change("123456789")).Wait();
        // The authorization box must be ticked before the draft is accepted.
        cut.InvokeAsync(() => cut.Find("#cbxAuthorization").Change(true)).Wait();
        cut.InvokeAsync(() => cut.Find("form").Submit()).Wait();

        var nav = ctx.Services.GetRequiredService<NavigationManager>();
        // Saving navigates to the thank-you page with the draw day in the query.
        cut.WaitForAssertion(() => Assert.EndsWith("/complete-thankyou?drawDay=15th", nav.Uri), Wait);
        lock (portal.Store.Gate)
        {
            var data = portal.Store.Data.PolicyData["L8801001"];
            Assert.Equal("01", data.BillMode);
            Assert.Equal("Lone Prairie Credit Union", data.PolicyBankInfo.BankName);
            Assert.Equal("123456789", data.PolicyBankInfo.AcctNumber);
            // Saving the draft leaves the EFT e-delivery flag off for this client.
            Assert.False(portal.Store.Data.EDelivery["C8801"].HasEdeliveryEFT);
        }

        // Renders the thank-you component at that URI to check it reads the draw day from the
        // query.
        var thanks = Open<My.AppMain.Components.CompleteThankYou>(ctx, "/complete-thankyou?drawDay=15th");
        thanks.WaitForAssertion(() => Assert.Contains("drawn from your bank account on the 15th day", thanks.Markup), Wait);
        Assert.Contains("for policy #L8801001", thanks.Markup);
    }
}
