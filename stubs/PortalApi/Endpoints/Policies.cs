// Stand-in for the portal backend Web API calls of the home and policy pages (policy details, annuity values, agents, owner contact, processing options, documents available).
using System.Globalization;

namespace PortalApi.Endpoints;

/// <summary>An agent and the agency they write for (seed key "agents").</summary>
public class AgentRecord
{
    public string Id { get; set; } = "";
    public string Name { get; set; } = "";
    public string Phone { get; set; } = "";
    public string Email { get; set; } = "";
    public string AgencyName { get; set; } = "";
    public string AgencyPhone { get; set; } = "";
    public string AgencyEmail { get; set; } = "";
    public string BranchId { get; set; } = "";
}

/// <summary>What the policy system holds about one policy beyond its PolicyList row (seed key "policyRecords", by policy id).</summary>
public class PolicyRecord
{
    public string AgentId { get; set; } = "";
    public DateTime? InsuredDob { get; set; }
    public List<InsuredInfo> Insureds { get; set; } = new();
    public List<Beneficiary> Beneficiaries { get; set; } = new();
    public DateTime IssueDate { get; set; }
    public int IssueAge { get; set; }
    public string PolClass { get; set; } = "";
    public DateTime? MaturityDate { get; set; }
    public DateTime? ConversionDate { get; set; }
    /// <summary>The premium mode billed ("Monthly", "Quarterly", "Semi-Annual", "Annual"); one of Premiums.</summary>
    public string BillMode { get; set; } = "";
    public List<PremiumInformation> Premiums { get; set; } = new();
    public double CashValue { get; set; }
    public double UnappliedPremium { get; set; }
    public double LoanBalance { get; set; }
    public double LoanRate { get; set; }
    public double MaxLoan { get; set; }
    public DividendRecord? Dividends { get; set; }
    public PolicyBankInfo? Bank { get; set; }
    public PolicyCreditCardInfo? CreditCard { get; set; }
    /// <summary>Other policies billed on the same bill.</summary>
    public List<string> CommonBilling { get; set; } = new();
    public List<FullPolicyDetail.CoverageInfo> Riders { get; set; } = new();
    public AnnuityRecord? Annuity { get; set; }
}

public class DividendRecord
{
    public double PaidUpAdditionsFace { get; set; }
    public double PaidUpAdditionsCash { get; set; }
    public double OneYearTermFace { get; set; }
    public double OneYearTermCash { get; set; }
    public double OnDeposit { get; set; }
}

/// <summary>Contract values of an annuity; its accumulated value is the FaceAmount of its PolicyList row.</summary>
public class AnnuityRecord
{
    public double InterestRate { get; set; }
    public double SurrenderCharge { get; set; }
    public double MarketValueAdjustment { get; set; }
    public DateTime ValuesAsOf { get; set; }
    public string PayoutMode { get; set; } = "";
    public string PayoutMethod { get; set; } = "";
    public DateTime PayoutDue { get; set; }
    public double PayoutAmount { get; set; }
}

public static class PolicyEndpoints
{
    static readonly CultureInfo Us = CultureInfo.GetCultureInfo("en-US");

    static string Money(double value) => value.ToString("C", Us);
    static string Day(DateTime? value) => value?.ToString("MM/dd/yyyy", Us) ?? "";

    /// <summary>The policy row, its owner's client id and its record (empty when the seed has none); null row when no client holds it.</summary>
    static (PolicySummary? Row, string? Owner, PolicyRecord Record) Find(Store store, string? policyId)
    {
        foreach (var (clientId, list) in store.Data.Policies)
        {
            var row = list.FirstOrDefault(p => string.Equals(p.PolicyID, policyId, StringComparison.OrdinalIgnoreCase));
            if (row != null)
                return (row, clientId, store.Data.PolicyRecords.TryGetValue(row.PolicyID, out var rec) ? rec : new PolicyRecord());
        }
        return (null, null, new PolicyRecord());
    }

    /// <summary>
    /// The backend's access check: a policyholder sees only their own client's data; customer service
    /// and admins act for any client. A refusal is a 406 whose body names the reason code the pages read.
    /// </summary>
    static IResult? Refuse(HttpContext ctx, string? clientId, PolicySummary? row = null, bool policyAsked = false)
    {
        if (policyAsked && row == null)
            return Results.Json(new { content = "CS99000001 Policy access control record not found" }, statusCode: StatusCodes.Status406NotAcceptable);
        var user = ctx.SignedInUser();
        if (user != null && (user.CustomerService || user.ApplicationAdmin || string.Equals(user.ClientId, clientId, StringComparison.OrdinalIgnoreCase)))
            return null;
        return NotAuthorized();
    }

    static IResult NotAuthorized() =>
        Results.Json(new { content = "CS90819001 Not authorized for this policy" }, statusCode: StatusCodes.Status406NotAcceptable);

    static AgentRecord? Agent(Store store, PolicyRecord record) => store.Data.Agents.FirstOrDefault(a => a.Id == record.AgentId);

    static ClientRecord? Client(Store store, string? clientId) =>
        store.Data.Clients.FirstOrDefault(c => string.Equals(c.ClientId, clientId, StringComparison.OrdinalIgnoreCase));

    static string ClientName(ClientRecord c) => string.IsNullOrEmpty(c.CompanyName) ? $"{c.FirstName} {c.LastName}" : c.CompanyName;

    static List<PolicySummary> PoliciesOf(Store store, string? clientId) =>
        clientId != null && store.Data.Policies.TryGetValue(clientId, out var list) ? list : new List<PolicySummary>();

    static string BillingType(string code) => code switch
    {
        "4" => "Bank Transfer",
        "G" => "Partner Direct Pay",
        "R" => "Recurring Credit Card",
        _ => "Direct Bill",
    };

    /// <summary>The last weekday before today: the date the values are as of.</summary>
    static DateTime LastBusinessDay()
    {
        var day = DateTime.Today.AddDays(-1);
        while (day.DayOfWeek is DayOfWeek.Saturday or DayOfWeek.Sunday) day = day.AddDays(-1);
        return day;
    }

    static double PremiumOf(PolicyRecord record, string mode) =>
        double.TryParse(record.Premiums.FirstOrDefault(p => string.Equals(p.PremMode, mode, StringComparison.OrdinalIgnoreCase))?.PremAmt,
            NumberStyles.Number, CultureInfo.InvariantCulture, out var amt) ? amt : 0;

    static DividendInformation Dividends(PolicyRecord record) => record.Dividends is not { } d ? new DividendInformation() : new DividendInformation
    {
        PaidUpAdditionalInsuranceFaceAmount = Money(d.PaidUpAdditionsFace),
        PaidUpAdditionsCashValue = Money(d.PaidUpAdditionsCash),
        OneYearTermInsuranceFaceAmount = Money(d.OneYearTermFace),
        OneYearTermInsuranceCashValue = Money(d.OneYearTermCash),
        DividendOnDepositBal = Money(d.OnDeposit),
    };

    public static void MapPolicyEndpoints(this WebApplication app)
    {
        app.MapGet("/api/v1/PolicyDetail/Dashboard", (string? policyId, HttpContext ctx, Store store) =>
        {
            lock (store.Gate)
            {
                var (row, owner, record) = Find(store, policyId);
                if (Refuse(ctx, owner, row, true) is { } refused) return refused;
                var agent = Agent(store, record);
                return Results.Json(new PolicyDashboardDetail
                {
                    PolicyId = row!.PolicyID,
                    StatusCode = row.StatusCode,
                    AmountDueIsEmpty = row.AmountDue == 0,
                    AnnuityIssueDate = record.IssueDate,
                    AnnuityMaturityDate = record.MaturityDate ?? default,
                    AnnuityPayoutMode = record.Annuity?.PayoutMode ?? "",
                    AnnuityPayoutMethod = record.Annuity?.PayoutMethod ?? "",
                    AnnuityPayoutDue = record.Annuity?.PayoutDue ?? default,
                    AnnuityPayoutAmount = record.Annuity?.PayoutAmount ?? 0,
                    Beneficiaries = record.Beneficiaries,
                    AgentInfo = new PolicyDashboardDetail.DashboardAgentInfo
                    {
                        AgentName = agent?.Name,
                        AgentPhoneNumber = agent?.Phone,
                        AgentEmail = agent?.Email,
                        AgencyName = agent?.AgencyName,
                        AgencyPhoneNumber = agent?.AgencyPhone,
                        AgencyEmail = agent?.AgencyEmail,
                    },
                });
            }
        });

        // The branch of the agent on the client's first policy that has one.
        app.MapGet("/api/v1/AgentInfo", (string? clientId, HttpContext ctx, Store store) =>
        {
            lock (store.Gate)
            {
                if (Refuse(ctx, clientId) is { } refused) return refused;
                var agent = PoliciesOf(store, clientId)
                    .Select(p => store.Data.PolicyRecords.TryGetValue(p.PolicyID, out var r) ? Agent(store, r) : null)
                    .FirstOrDefault(a => a != null);
                return agent == null ? Results.NoContent() : Results.Json(new AgentDetail { BranchId = agent.BranchId });
            }
        });

        app.MapGet("/api/v1/PolicyAgentList", (string? clientId, HttpContext ctx, Store store) =>
        {
            lock (store.Gate)
            {
                if (Refuse(ctx, clientId) is { } refused) return refused;
                return Results.Json(PoliciesOf(store, clientId).Select(p =>
                {
                    var agent = store.Data.PolicyRecords.TryGetValue(p.PolicyID, out var r) ? Agent(store, r) : null;
                    return new PolicyAgentSummary
                    {
                        PolicyID = p.PolicyID,
                        InsuredName = p.InsuredName,
                        AgentName = agent?.Name ?? "",
                        AgentPhoneNumber = agent?.Phone ?? "",
                        AgencyName = agent?.AgencyName ?? "",
                        AgencyPhoneNumber = agent?.AgencyPhone ?? "",
                    };
                }).ToList());
            }
        });

        app.MapGet("/api/v1/ClientDocumentsAvailable", (string? clientId, HttpContext ctx, Store store) =>
        {
            lock (store.Gate)
            {
                if (Refuse(ctx, clientId) is { } refused) return refused;
                return Results.Json(clientId != null && store.Data.ClientDocumentsAvailable.TryGetValue(clientId, out var docs)
                    ? docs : new ClientDocumentLS { NewDocuments = false, ClientDocuments = new() });
            }
        });

        app.MapGet("/api/v1/FullPolicyDetail", (string? policyId, string? clientId, HttpContext ctx, Store store) =>
        {
            lock (store.Gate)
            {
                var (row, owner, record) = Find(store, policyId);
                if (Refuse(ctx, owner, row, true) is { } refused) return refused;
                if (!string.Equals(owner, clientId, StringComparison.OrdinalIgnoreCase)) return NotAuthorized();
                var agent = Agent(store, record);
                var client = Client(store, owner);
                var address = client == null ? new List<string>() : new List<string> { client.AddressLine1, $"{client.City}, {client.State} {client.Zip}" };
                var commonBilling = record.CommonBilling.ToArray();
                return Results.Json(new FullPolicyDetail
                {
                    PolId = row!.PolicyID,
                    PolStatus = row.Status,
                    InsuredName = row.InsuredName,
                    InsuredDob = Day(record.InsuredDob),
                    ShowInsuredContact = record.Insureds.Count > 0,
                    InsuredInfo = record.Insureds,
                    AmtDue = Money(row.AmountDue),
                    PremiumDueDate = Day(row.PremiumDueDate),
                    AnnualPremium = record.Premiums.Count == 0 ? "" : Money(PremiumOf(record, "Annual")),
                    ModalPremium = record.Premiums.Count == 0 ? "" : Money(PremiumOf(record, record.BillMode)),
                    BillingMode = BillingType(row.BillTypeCode),
                    BillModeDesc = record.BillMode,
                    BillType = row.BillTypeCode,
                    UnappliedPremium = Money(record.UnappliedPremium),
                    CashValue = Money(record.CashValue),
                    LastBusinessDay = Day(LastBusinessDay()),
                    CommonBillingInfo = commonBilling,
                    // "Y" where the policy billed with this one belongs to the same owner, so its page can be opened.
                    CommonBillingInd = commonBilling.Select(id => PoliciesOf(store, owner).Any(p => p.PolicyID == id) ? "Y" : "N").ToArray(),
                    PolicyInformation = new FullPolicyDetail.PolicyInfo
                    {
                        PlanDesc = row.PlanDescription,
                        PolicyStatus = row.Status,
                        FaceAmount = Money(row.FaceAmount),
                        PolClass = record.PolClass,
                        PolIssueAge = record.IssueAge == 0 ? "" : record.IssueAge.ToString(Us),
                        PolIssueDate = Day(record.IssueDate == default ? null : record.IssueDate),
                        MaturityDate = Day(record.MaturityDate),
                        ConversionDate = Day(record.ConversionDate),
                    },
                    LoanInfo = record.LoanBalance == 0 && record.MaxLoan == 0 ? new() : new FullPolicyDetail.LoanInformation
                    {
                        LoanBal = Money(record.LoanBalance),
                        MaxLoanAmt = Money(record.MaxLoan),
                        LoanIntRate = record.LoanRate == 0 ? "" : record.LoanRate.ToString("0.00", Us) + "%",
                        LoanIntRateDate = Day(LastBusinessDay()),
                    },
                    DividendInfo = Dividends(record),
                    BankingInfo = record.Bank ?? new(),
                    PeopleInfo = new PeopleInformation { AgentName = agent?.Name ?? "", Beneficiaries = record.Beneficiaries },
                    PremiumInfos = record.Premiums,
                    // The agent, then the agency.
                    AgentInfos = agent == null ? new() : new()
                    {
                        new FullPolicyDetail.AgentInfo { Name = agent.Name, Phone = agent.Phone },
                        new FullPolicyDetail.AgentInfo { Name = agent.AgencyName, Phone = agent.AgencyPhone },
                    },
                    OwnerInfos = client == null ? new() : new()
                    {
                        new FullPolicyDetail.OwnerInfo
                        {
                            OwnerRelationship = "P",
                            OwnerClientName = ClientName(client),
                            OwnerAddr = address,
                            OwnerBillingAddr = address,
                            OwnerHomePhone = client.HomePhone,
                            OwnerBuisnessPhone = client.BusinessPhone,
                            OwnerCellPhone = client.Phone,
                            OwnerEmail = client.Email,
                        },
                    },
                    AssigneeInfos = new(),
                    CoverageInfos = new List<FullPolicyDetail.CoverageInfo>
                    {
                        new() { PlanType = row.PlanDescription, CoverageAmt = Money(row.FaceAmount), MaturityDate = Day(record.MaturityDate), CoverageStatus = row.Status },
                    }.Concat(record.Riders).ToList(),
                });
            }
        });

        app.MapGet("/api/v1/CreditCardInfoOnPolicy", (string? policyId, HttpContext ctx, Store store) =>
        {
            lock (store.Gate)
            {
                var (row, owner, record) = Find(store, policyId);
                if (Refuse(ctx, owner, row, true) is { } refused) return refused;
                return record.CreditCard == null ? Results.NoContent() : Results.Json(record.CreditCard);
            }
        });

        app.MapGet("/api/v1/AnnuityPolicyDetail", (string? policyId, HttpContext ctx, Store store) =>
        {
            lock (store.Gate)
            {
                var (row, owner, record) = Find(store, policyId);
                if (Refuse(ctx, owner, row?.PolicyType == "A" ? row : null, true) is { } refused) return refused;
                var annuity = record.Annuity ?? new AnnuityRecord();
                var client = Client(store, owner);
                // The next anniversary of the issue date after today.
                var anniversary = record.IssueDate;
                while (anniversary != default && anniversary <= DateTime.Today) anniversary = anniversary.AddYears(1);
                return Results.Json(new PolicyDetails
                {
                    PolicyID = row!.PolicyID,
                    PlanDescription = row.PlanDescription,
                    PolicyStatus = row.Status,
                    PolicyIssuedDate = Day(record.IssueDate == default ? null : record.IssueDate),
                    NextAnnivDate = Day(anniversary == default ? null : anniversary),
                    MaturityDate = Day(record.MaturityDate),
                    EffectiveDate = Day(annuity.ValuesAsOf == default ? LastBusinessDay() : annuity.ValuesAsOf),
                    CurrentInterestRate = annuity.InterestRate.ToString("0.00", Us) + "%",
                    CurrentBalance = Money(row.FaceAmount),
                    MarketValueAdjustment = Money(annuity.MarketValueAdjustment),
                    SurrenderCharge = Money(annuity.SurrenderCharge),
                    SurrenderValue = Money(row.FaceAmount - annuity.SurrenderCharge + annuity.MarketValueAdjustment),
                    InsuredName = row.InsuredName,
                    InsuredDob = Day(record.InsuredDob),
                    InsuredAddr = client == null ? "" : $"{client.AddressLine1}<br>{client.City}, {client.State} {client.Zip}",
                    InsuredPhone = client?.Phone ?? "",
                    BusinessPhone = client?.BusinessPhone ?? "",
                    CellPhone = client?.Phone ?? "",
                    Email = client?.Email ?? "",
                });
            }
        });

        app.MapGet("/api/v1/DividendInformation", (string? policyId, HttpContext ctx, Store store) =>
        {
            lock (store.Gate)
            {
                var (row, owner, record) = Find(store, policyId);
                if (Refuse(ctx, owner, row, true) is { } refused) return refused;
                return Results.Json(record.Dividends == null ? Dividends(new PolicyRecord { Dividends = new() }) : Dividends(record));
            }
        });

        app.MapGet("/api/v1/PeopleInformation", (string? policyId, HttpContext ctx, Store store) =>
        {
            lock (store.Gate)
            {
                var (row, owner, record) = Find(store, policyId);
                if (Refuse(ctx, owner, row, true) is { } refused) return refused;
                return Results.Json(new PeopleInformation { AgentName = Agent(store, record)?.Name ?? "", Beneficiaries = record.Beneficiaries });
            }
        });
    }
}
