// Stand-in for the portal backend's payment, wallet and bank calls (OneInc wallet, scheduled payments, EFT banking, billing confirmation) and the OneInc PortalOne wallet save.
using System.Globalization;
using System.Text.Json;

namespace PortalApi.Endpoints;

public static class PaymentsEndpoints
{
    static readonly CultureInfo Us = CultureInfo.GetCultureInfo("en-US");

    /// <summary>The body portalone.js posts when a card or bank account is saved to a wallet.</summary>
    record WalletSave(string SessionId, string CustomerId, string PaymentCategory, string TokenId, string LastFourDigits, string CardType,
        int CardExpirationMonth, int CardExpirationYear, string AccountType, string BankName);

    public static void MapPaymentsEndpoints(this WebApplication app)
    {
        // ---- guest payment (public) ----

        app.MapGet("/api/public/v1/CreateWalletSession", (string? EnrollmentId, Store store) =>
        {
            lock (store.Gate)
            {
                if (!string.IsNullOrEmpty(EnrollmentId) && FindProfile(store, EnrollmentId) == null)
                    return Refuse("No wallet was found for this enrollment.");
            }
            var sessionId = Guid.NewGuid().ToString("N");
            store.WalletSessions[sessionId] = EnrollmentId ?? "";
            return Results.Json(new WalletSessionData { SessionId = sessionId });
        });

        // The guest's name, zip and policy number must match the policy owner on file.
        app.MapPost("/api/public/v1/VerifyPaymentInfo", (MakePaymentValidate body, Store store) =>
        {
            lock (store.Gate)
            {
                var (clientId, policy) = FindPolicy(store, body.PolicyID?.Trim());
                var client = store.Data.Clients.FirstOrDefault(c => c.ClientId == clientId);
                string name = Squash(body.Name);
                bool nameMatches = client != null && (name == Squash(client.FirstName + client.LastName) || name == Squash(client.CompanyName));
                bool zipMatches = client != null && new string((body.PostalCode ?? "").Where(char.IsDigit).Take(5).ToArray()) == client.Zip;
                if (policy == null || !nameMatches || !zipMatches)
                    return Refuse("We could not find a policy matching the name, zip code and policy number you entered. Please check them and try again.");
                if (policy.PaymentAllowed != "Y")
                    return Refuse("Online payments are not available for this policy.");
                string amount = policy.AmountDue.ToString("0.00", CultureInfo.InvariantCulture);
                return Results.Json(new PaymentData
                {
                    paymentCategory = "UserSelect",
                    feeContext = Detail(store, policy).WavFeeInd == "Y" ? "PaymentWithoutFee" : "PaymentWithFee",
                    amountContext = "AmountDueOnly",
                    minAmountDue = amount,
                    accountBalance = amount,
                    billingZip = client.Zip,
                    billingAddressStreet = client.AddressLine1,
                    policyHolderName = policy.InsuredName,
                    clientReferenceData1 = policy.PolicyID,
                    confirmationDisplay = true,
                    accountGroupCode = "",
                    sessionId = body.SessionId,
                });
            }
        });

        app.MapPost("/api/public/v1/SendPaymentConfirmation", (SendEmailData body, Store store) =>
        {
            lock (store.Gate)
            {
                if (string.IsNullOrWhiteSpace(body.ToEmail) || FindPolicy(store, body.PolicyId).Policy == null)
                    return Refuse("The confirmation could not be sent.");
            }
            store.SentEmails.Enqueue(body);
            return Results.Ok();
        });

        // ---- OneInc PortalOne: a card or bank account saved in the wallet modal ----

        app.MapPost("/thirdparty/portalone/wallet", (WalletSave body, Store store) =>
        {
            if (string.IsNullOrEmpty(body.SessionId) || !store.WalletSessions.TryGetValue(body.SessionId, out var enrollmentId)
                || string.IsNullOrEmpty(enrollmentId) || enrollmentId != body.CustomerId)
                return Results.BadRequest("Unknown wallet session.");
            lock (store.Gate)
            {
                var profile = FindProfile(store, enrollmentId);
                if (profile == null) return Results.BadRequest("Unknown wallet.");
                bool bank = body.PaymentCategory == "ECheck";
                var funding = new Funding
                {
                    FundingId = "FND-" + body.TokenId,
                    IsDefault = profile.Funding.Count == 0,
                    PartnerRecord = true,
                    BankName = bank ? body.BankName : "",
                    BankAccountId = bank ? body.LastFourDigits : "",
                    BankAccountType = bank ? body.AccountType : "",
                    CcType = bank ? "Undefined" : body.CardType,
                    CcLastFour = bank ? "" : body.LastFourDigits,
                    ExpirationDate = bank ? "Undefined" : $"{body.CardExpirationYear:0000}{body.CardExpirationMonth:00}",
                };
                profile.Funding.Add(funding);
                profile.SelectedFundingId ??= funding.FundingId;
                return Results.Json(funding);
            }
        });

        // ---- wallet (signed in) ----

        app.MapGet("/api/v1/CreditCardInfo", (string? clientId, Store store) =>
        {
            lock (store.Gate)
            {
                var wallet = Wallet(store, clientId);
                return wallet == null ? Results.NoContent() : Json(wallet);
            }
        });

        // Assigns a wallet card to a recurring-billed policy.
        app.MapPost("/api/v1/SaveCCEntrollment", (WalletEnrollment body, HttpContext ctx, Store store) =>
        {
            lock (store.Gate)
            {
                var profile = FindProfile(store, body.ProfileId);
                if (profile == null || profile.ClientId != body.ClientId || !ActsFor(ctx, body.ClientId))
                    return Refuse("The wallet was not found.");
                var billing = profile.Billing.FirstOrDefault(b => b.BillingId == body.BillingAccountId);
                var funding = profile.Funding.FirstOrDefault(f => f.FundingId == body.Funding?.FundingId);
                if (billing == null || funding == null || !funding.PartnerRecord || funding.CcType == "Undefined")
                    return Refuse("This card cannot be used for this policy.");
                billing.FundingId = funding.FundingId;
                return Json(body);
            }
        });

        // The policy is billed by recurring credit card from now on (body: the bare policy id).
        app.MapPost("/api/v1/CCBillingUpdate", (JsonElement body, HttpContext ctx, Store store) =>
        {
            lock (store.Gate)
            {
                var (clientId, policy) = FindPolicy(store, body.ValueKind == JsonValueKind.String ? body.GetString() : null);
                if (policy == null || !ActsFor(ctx, clientId)) return Refuse("The policy was not found.");
                policy.BillTypeCode = "R";
                return Results.Ok();
            }
        });

        // ---- one-off and scheduled payments ----

        app.MapPost("/api/v1/SchedulePayment", (SchedulePaymentRequest body, HttpContext ctx, Store store) =>
        {
            lock (store.Gate)
            {
                var wallet = Wallet(store, body.ClientId);
                var profile = wallet?.Profiles.FirstOrDefault(p => p.EnrollmentId == body.EnrollmentId);
                var funding = profile?.Funding.FirstOrDefault(f => f.FundingId == body.FundingId);
                if (funding == null || !ActsFor(ctx, body.ClientId))
                    return Refuse("The payment method was not found.");
                if (!DateTime.TryParseExact(body.ScheduleDate, "MM/dd/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out var date) || date.Date <= DateTime.Today)
                    return Refuse("A scheduled payment needs a date after today.");
                var policies = store.Data.Policies.TryGetValue(body.ClientId, out var list) ? list : new List<PolicySummary>();
                var ids = body.PolicyIds ?? Array.Empty<string>();
                var amounts = body.PaymentAmts ?? Array.Empty<string>();
                if (ids.Length == 0 || ids.Length != amounts.Length || ids.Any(id => !policies.Any(p => p.PolicyID == id))
                    || amounts.Any(a => !decimal.TryParse(a, NumberStyles.Number, CultureInfo.InvariantCulture, out var v) || v <= 0)
                    || !decimal.TryParse(body.TotalAmtDue, NumberStyles.Number, CultureInfo.InvariantCulture, out var total))
                    return Refuse("The policies or amounts of this payment are not valid.");

                var inq = Pending(store, body.ClientId);
                string paymentId = "PMT-" + Guid.NewGuid().ToString("N")[..10].ToUpperInvariant();
                inq.PaymentInqHeaderList.Add(new PaymentInq.PaymentInqHeader
                {
                    PaymentId = paymentId,
                    Status = "A",
                    ScheduledDate = date.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture),
                    TotalAmount = total.ToString("C", Us),
                    BankAccountId = (funding.CcType == "Undefined" ? funding.BankAccountType : funding.CcType) + " ****" + (funding.CcType == "Undefined" ? funding.BankAccountId : funding.CcLastFour),
                });
                for (int i = 0; i < ids.Length; i++)
                    inq.PaymentInqDetailList.Add(new PaymentInq.PaymentInqDetail
                    {
                        PaymentId = paymentId, PolicyId = ids[i], PolicySuffix = "",
                        DetailAmount = decimal.Parse(amounts[i], CultureInfo.InvariantCulture).ToString("C", Us),
                    });
                return Results.Ok();
            }
        });

        // Pays one policy now from a wallet funding source; declined unless a test set Store.ApprovePayments.
        app.MapPost("/api/v1/SimpleMakePayment", (SimpleMakePaymentRequest body, HttpContext ctx, Store store) =>
        {
            lock (store.Gate)
            {
                var profile = FindProfile(store, body.ProfileId);
                var (clientId, policy) = FindPolicy(store, body.BillingAccountId);
                if (profile == null || profile.ClientId != clientId || policy == null || !ActsFor(ctx, clientId)
                    || !profile.Funding.Any(f => f.FundingId == body.FundAcctId))
                    return Refuse("The payment method or policy was not found.");
                if (!decimal.TryParse(body.Amount, NumberStyles.Number, CultureInfo.InvariantCulture, out var amount) || amount <= 0)
                    return Refuse("The payment amount is not valid.");
                if (!store.ApprovePayments)
                    return Refuse("Payment declined: the payment was not approved. No payment was made.");
                policy.AmountDue = Math.Max(0, Math.Round(policy.AmountDue - (double)amount, 2));
                return Results.Text("CNF" + Random.Shared.Next(10000000, 99999999));
            }
        });

        app.MapGet("/api/v1/GetPaymentInqList", (string? clientId, Store store) =>
        {
            lock (store.Gate)
                return Json(store.Data.PendingPayments.TryGetValue(clientId ?? "", out var inq)
                    ? inq : new PaymentInq { PaymentInqHeaderList = new(), PaymentInqDetailList = new() });
        });

        // Only a payment still waiting (status A) can be cancelled; it then stays on file as cancelled (C).
        app.MapPost("/api/v1/CancelPayment", (CancelPaymentRequest body, HttpContext ctx, Store store) =>
        {
            lock (store.Gate)
            {
                var header = store.Data.PendingPayments.TryGetValue(body.ClientId ?? "", out var inq)
                    ? inq.PaymentInqHeaderList.FirstOrDefault(h => h.PaymentId == body.PaymentId) : null;
                if (header == null || !ActsFor(ctx, body.ClientId)) return Refuse("The payment was not found.");
                if (header.Status != "A") return Refuse("This payment is already being processed and can no longer be cancelled.");
                header.Status = "C";
                return Results.Ok();
            }
        });

        // ---- EFT bank accounts ----

        app.MapGet("/api/v1/GetBankAcctList", (string? clientId, Store store) =>
        {
            lock (store.Gate)
            {
                if (store.Data.BankAccounts.TryGetValue(clientId ?? "", out var list)) return Json(list);
                var client = store.Data.Clients.FirstOrDefault(c => c.ClientId == clientId);
                return Json(new BankAcctList
                {
                    CliName = client == null ? "" : (client.ClientType == "Company" ? client.CompanyName : client.FirstName + " " + client.LastName),
                    TransactionNumber = "", BankingDetails = new(), PolicyAccDetails = new(),
                });
            }
        });

        app.MapGet("/api/v1/CBankLookUp", (string? rNumber, Store store) =>
        {
            lock (store.Gate)
                return rNumber != null && store.Data.Banks.TryGetValue(rNumber, out var name)
                    ? Results.Json(new BankData { BankName = name })
                    : Refuse("The bank routing number you have entered is invalid.  Please re-enter a valid bank routing number or contact your bank to validate the number.");
        });

        app.MapGet("/api/v1/GetIpAddress", (HttpContext ctx) =>
            Results.Json(new IpResponse { IpAddress = ctx.Connection.RemoteIpAddress?.ToString() ?? "" }));

        // Replaces the one current account whose row carries the new account details.
        app.MapPost("/api/v1/UpdateEFTBank", (UserEFTBankDetail body, HttpContext ctx, Store store) =>
        {
            lock (store.Gate)
            {
                if (!store.Data.BankAccounts.TryGetValue(body.ClientId ?? "", out var list) || !ActsFor(ctx, body.ClientId))
                    return Refuse("No bank accounts were found.");
                if (body.BankTS != list.TransactionNumber)
                    return Refuse("Your bank information was changed since this page was loaded.");
                int i = Array.FindIndex(body.NewBankAcctArr ?? Array.Empty<string>(), a => !string.IsNullOrEmpty(a));
                if (i < 0 || i >= list.BankingDetails.Count || body.CurrBankAccIdArr?.ElementAtOrDefault(i) != list.BankingDetails[i].AcctNumber)
                    return Refuse("No bank account was selected to replace.");
                var refusal = NewAccount(store, body.NewBankRoutingArr?.ElementAtOrDefault(i), body.NewBankAcctArr[i], body.NewBankAcctTypeArr?.ElementAtOrDefault(i), out var bank, out var type);
                if (refusal != null) return refusal;
                var account = list.BankingDetails[i];
                account.RoutingNumber = body.NewBankRoutingArr[i];
                account.AcctNumber = body.NewBankAcctArr[i];
                account.AcctTypeCode = type.key;
                account.AcctType = type.value;
                account.BankName = bank;
                account.SeqNumber = (int.Parse(account.SeqNumber ?? "0") + 1).ToString("00");
                list.TransactionNumber = NextTs(body.ClientId);
                return Results.Ok();
            }
        });

        // Sets up the bank draft of one policy (billing confirmation).
        app.MapPost("/api/v1/UpdateBank", (UserBankDetail body, HttpContext ctx, Store store) =>
        {
            lock (store.Gate)
            {
                string policyId = body.BankPolID?.FirstOrDefault();
                var (clientId, policy) = FindPolicy(store, policyId);
                if (policy == null || clientId != body.ClientId || !ActsFor(ctx, clientId) || !store.Data.PolicyData.TryGetValue(policyId, out var data))
                    return Refuse("The policy was not found.");
                if (!store.Data.BankAccounts.TryGetValue(clientId, out var list) || body.BankTS != list.TransactionNumber)
                    return Refuse("Your bank information was changed since this page was loaded.");
                string routing = body.NewBankRoutingArr?.FirstOrDefault(), number = body.NewBankAcctArr?.FirstOrDefault();
                var refusal = NewAccount(store, routing, number, body.NewBankAcctTypeArr?.FirstOrDefault(), out var bank, out var type);
                if (refusal != null) return refusal;
                if (string.IsNullOrWhiteSpace(body.CurrCLIName)) return Refuse("The account holder's name is missing.");

                var account = list.BankingDetails.FirstOrDefault(b => b.RoutingNumber == routing && b.AcctNumber == number && b.AcctTypeCode == type.key);
                if (account == null)
                {
                    account = new BankingAccInfo
                    {
                        ClientId = clientId, ClientName = body.CurrCLIName, ClientType = "A", PayorId = clientId, BankName = bank, RoutingNumber = routing,
                        AcctNumber = number, AcctType = type.value, AcctTypeCode = type.key, SeqNumber = (list.BankingDetails.Count + 1).ToString("00"), CurrApoInd = "N",
                    };
                    list.BankingDetails.Add(account);
                }
                list.PolicyAccDetails.RemoveAll(p => p.PolicyId == policyId);
                list.PolicyAccDetails.Add(new BankAcctList.PolicyAccDetail
                {
                    PolicyId = policyId, PolicyStatus = data.PolicyStatus, InsuredName = policy.InsuredName, ClientId = clientId, ClientName = body.CurrCLIName,
                    ClientType = "A", NewClientId = clientId, CurrPolCliId = clientId, CurrentSeqNumber = account.SeqNumber, FutureInd = "N", Drawer = data.IrDrawer,
                });
                list.TransactionNumber = NextTs(clientId);
                data.PolicyBankInfo = new PolicyBankInfo
                {
                    AcctHolder = body.CurrCLIName, BankName = bank, BankBranch = routing, AcctNumber = number, AcctType = type.value, WithdrawDate = data.WithdrawDate,
                };
                policy.BillTypeCode = "4";
                return Results.Ok();
            }
        });

        // ---- billing confirmation of a newly issued policy ----

        app.MapGet("/api/v1/GetPolicyData", (string? policyId, HttpContext ctx, Store store) =>
        {
            lock (store.Gate)
            {
                var (clientId, _) = FindPolicy(store, policyId);
                if (policyId == null || !store.Data.PolicyData.TryGetValue(policyId, out var data))
                    return Refuse("CS99000001 Policy access control record not found.");
                if (!ActsFor(ctx, clientId)) return Refuse("CS90819001 Not authorized for this policy.");
                return Json(data);
            }
        });

        app.MapGet("/api/v1/GetUpsell", (string? policyId, Store store) =>
        {
            lock (store.Gate) return Results.Json(store.Data.Upsells.Contains(policyId ?? ""));
        });

        app.MapPost("/api/v1/UpdatePolicyBillMode", (UpdatePolicy body, HttpContext ctx, Store store) =>
        {
            lock (store.Gate)
            {
                var (clientId, _) = FindPolicy(store, body.PolicyId);
                if (body.PolicyId == null || !store.Data.PolicyData.TryGetValue(body.PolicyId, out var data) || !ActsFor(ctx, clientId))
                    return Refuse("The policy was not found.");
                if (body.Timestamp != data.Timestamp) return Refuse("The policy was changed since this page was loaded.");
                var premium = data.PolicyPremiums.FirstOrDefault(p => p.PremModeCode == body.BillMode);
                if (premium == null) return Refuse("This payment frequency is not available for the policy.");
                data.BillMode = premium.PremModeCode;
                data.BillingMode = premium.FormattedMode.Split(' ')[0];
                data.Timestamp = DateTime.UtcNow.ToString("yyyy-MM-dd-HH.mm.ss.ffffff", CultureInfo.InvariantCulture);
                if (store.Data.PolicyDetails.TryGetValue(body.PolicyId, out var detail)) detail.BillModeDescription = data.BillingMode;
                return Results.Ok();
            }
        });

        // The delivery requirement for the bank draft (EFT) is met.
        app.MapGet("/api/v1/UpdateDEFTARequirement", (string? policyId, Store store) =>
        {
            lock (store.Gate)
            {
                var (clientId, policy) = FindPolicy(store, policyId);
                if (policy == null) return Results.NotFound();
                if (store.Data.EDelivery.TryGetValue(clientId, out var d) && d.PolicyID == policyId) d.HasEdeliveryEFT = false;
                return Results.Ok();
            }
        });

        // ---- policy detail, owner contact and drawer notes the payment pages read and write ----

        app.MapGet("/api/v1/PolicyDetail", (string? policyId, Store store) =>
        {
            lock (store.Gate)
            {
                var (_, policy) = FindPolicy(store, policyId);
                return policy == null ? Results.NoContent() : Json(Detail(store, policy));
            }
        });
    }

    /// <summary>406 with {"content": message}: the form of refusal the pages show to the user.</summary>
    static IResult Refuse(string message) => Results.Json(new { content = message }, statusCode: StatusCodes.Status406NotAcceptable);

    /// <summary>Serializes now, while the caller holds the store's lock.</summary>
    static IResult Json(object value) => Results.Text(JsonSerializer.Serialize(value, Store.Json), "application/json");

    static string Squash(string? s) => new string((s ?? "").Where(char.IsLetterOrDigit).ToArray()).ToLowerInvariant();

    static string NextTs(string clientId) => $"TS-{clientId}-{DateTime.UtcNow:yyyyMMddHHmmssfff}";

    /// <summary>The signed-in user is the client, or customer service acting for them.</summary>
    static bool ActsFor(HttpContext ctx, string? clientId)
    {
        var user = ctx.SignedInUser();
        return user != null && !string.IsNullOrEmpty(clientId) && (user.ClientId == clientId || user.CustomerService);
    }

    static (string ClientId, PolicySummary Policy) FindPolicy(Store store, string? policyId)
    {
        foreach (var (clientId, list) in store.Data.Policies)
        {
            var policy = list.FirstOrDefault(p => string.Equals(p.PolicyID, policyId, StringComparison.OrdinalIgnoreCase));
            if (policy != null) return (clientId, policy);
        }
        return (null, null);
    }

    static PolicyDetail Detail(Store store, PolicySummary policy)
    {
        store.Data.PolicyDetails.TryGetValue(policy.PolicyID, out var extra);
        return new PolicyDetail
        {
            PolicyID = policy.PolicyID, PolicyType = policy.PolicyType, PlanDescription = policy.PlanDescription, InsuredName = policy.InsuredName,
            Status = policy.Status, BillTypeCode = policy.BillTypeCode, AmountDue = policy.AmountDue, FaceAmount = policy.FaceAmount,
            ImageRightDrawer = policy.ImageRightDrawer, BillModeDescription = extra?.BillModeDescription ?? "", ModalPremium = extra?.ModalPremium ?? policy.AmountDue,
            WavFeeInd = extra?.WavFeeInd ?? "N",
        };
    }

    /// <summary>The client's wallet, opened empty on first read for a known client; null for an unknown one.</summary>
    static WalletData Wallet(Store store, string? clientId)
    {
        if (string.IsNullOrEmpty(clientId)) return null;
        if (store.Data.Wallets.TryGetValue(clientId, out var wallet)) return wallet;
        if (!store.Data.Clients.Any(c => c.ClientId == clientId)) return null;
        wallet = new WalletData { Profiles = new() { new WalletData.WalletProfile { ClientId = clientId, EnrollmentId = "ENR-" + clientId, Billing = new(), Funding = new() } } };
        store.Data.Wallets[clientId] = wallet;
        return wallet;
    }

    static WalletData.WalletProfile FindProfile(Store store, string? enrollmentId)
    {
        var profile = store.Data.Wallets.Values.SelectMany(w => w.Profiles).FirstOrDefault(p => p.EnrollmentId == enrollmentId);
        if (profile == null && enrollmentId?.StartsWith("ENR-") == true) profile = Wallet(store, enrollmentId[4..])?.Profiles.FirstOrDefault();
        return profile;
    }

    static PaymentInq Pending(Store store, string clientId)
    {
        if (!store.Data.PendingPayments.TryGetValue(clientId, out var inq))
            store.Data.PendingPayments[clientId] = inq = new PaymentInq();
        inq.PaymentInqHeaderList ??= new();
        inq.PaymentInqDetailList ??= new();
        return inq;
    }

    /// <summary>Checks a new account's routing number, number and type code; null when it may be saved.</summary>
    static IResult NewAccount(Store store, string? routing, string? number, string? typeKey, out string bank, out ExternalCode type)
    {
        type = store.Data.ExternalCodes.TryGetValue("accounttype", out var codes) ? codes.FirstOrDefault(c => c.key == typeKey) : null;
        if (routing == null || !store.Data.Banks.TryGetValue(routing, out bank))
        {
            bank = null;
            return Refuse("The bank routing number you have entered is invalid.  Please re-enter a valid bank routing number or contact your bank to validate the number.");
        }
        if (string.IsNullOrEmpty(number) || number.Length > 17 || !number.All(char.IsDigit)) return Refuse("The bank account number is not valid.");
        if (type == null) return Refuse("The type of account is not valid.");
        return null;
    }
}
