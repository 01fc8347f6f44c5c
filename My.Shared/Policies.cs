/*
 * Models for the policy screens: list rows, single-policy and annuity detail, the dashboard view,
 * the full policy details page with its nested sections, upsell choices, requirement updates, and
 * billing data for the confirmation page. Some values are typed (double, DateTime) and need
 * formatting for display, while others arrive as preformatted strings and are shown as they are.
 * The using at the top lets PolicyData in My.Shared.Models refer to PolicyBankInfo from
 * Infrastructure. FullPolicyDetail creates its single nested sections up front but leaves its
 * lists null.
 */
using My.Shared.Infrastructure;

namespace My.Shared.Infrastructure
{
    /// <summary>One row of the policy list (PolicyList). PolicyType "L"/"A"; StatusCode "B" = lapsed.</summary>
    public class PolicySummary
    {
        public string PolicyID { get; set; }
        public string PolicyType { get; set; }
        public string PlanDescription { get; set; }
        public string InsuredName { get; set; }
        public string Status { get; set; }
        public string StatusCode { get; set; }
        public string BillTypeCode { get; set; }
        /// <summary>
        /// Doubles here, unlike the strings of FullPolicyDetail, so the UI formats them itself.
        /// </summary>
        public double AmountDue { get; set; }
        public double FaceAmount { get; set; }
        /// <summary>
        /// A non-nullable DateTime, so a missing date reads as DateTime.MinValue rather than null.
        /// </summary>
        public DateTime PremiumDueDate { get; set; }
        /// <summary>
        /// PaymentAllowed, RestrictBill and Edelivery are flags kept as text, not bool; they are
        /// compared as strings.
        /// </summary>
        public string PaymentAllowed { get; set; }
        public string RestrictBill { get; set; }
        public string Edelivery { get; set; }
        public string ImageRightDrawer { get; set; }
    }

    /// <summary>One row of the policy/agent list (PolicyAgentList).</summary>
    public class PolicyAgentSummary
    {
        public string PolicyID { get; set; }
        public string InsuredName { get; set; }
        /// <summary>
        /// Agent and agency each carry a name and a phone; there are no e-mail fields here.
        /// </summary>
        public string AgentName { get; set; }
        public string AgentPhoneNumber { get; set; }
        public string AgencyName { get; set; }
        public string AgencyPhoneNumber { get; set; }
    }

    /// <summary>Detail of one policy (PolicyDetail). Not to be confused with the annuity <see cref="PolicyDetails"/>.</summary>
    public class PolicyDetail
    {
        public string PolicyID { get; set; }
        public string PolicyType { get; set; }
        public string PlanDescription { get; set; }
        public string InsuredName { get; set; }
        public string Status { get; set; }
        public string BillTypeCode { get; set; }
        public string BillModeDescription { get; set; }
        /// <summary>
        /// Typed amounts like PolicySummary, whereas PolicyDetails below holds everything as text.
        /// </summary>
        public double AmountDue { get; set; }
        public double FaceAmount { get; set; }
        public double ModalPremium { get; set; }
        /// <summary>
        /// An indicator kept as text.
        /// </summary>
        public string WavFeeInd { get; set; }
        public string ImageRightDrawer { get; set; }
    }

    /// <summary>Annuity contract detail (AnnuityPolicyDetail); values arrive pre-formatted.</summary>
    public class PolicyDetails
    {
        /// <summary>
        /// Every member is a string, so nothing is parsed or formatted on the client.
        /// </summary>
        public string PolicyID { get; set; }
        public string PlanDescription { get; set; }
        public string PolicyStatus { get; set; }
        public string PolicyIssuedDate { get; set; }
        public string NextAnnivDate { get; set; }
        public string MaturityDate { get; set; }
        public string EffectiveDate { get; set; }
        public string CurrentInterestRate { get; set; }
        public string CurrentBalance { get; set; }
        public string MarketValueAdjustment { get; set; }
        public string SurrenderCharge { get; set; }
        public string SurrenderValue { get; set; }
        public string InsuredName { get; set; }
        public string InsuredDob { get; set; }
        /// <summary>HTML (rendered as markup).</summary>
        public string InsuredAddr { get; set; }
        public string InsuredPhone { get; set; }
        public string BusinessPhone { get; set; }
        public string CellPhone { get; set; }
        public string Email { get; set; }
    }

    /// <summary>Dashboard / My Policies detail of one policy (PolicyDashboardDetail).</summary>
    public class PolicyDashboardDetail
    {
        public string PolicyId { get; set; }
        public string StatusCode { get; set; }
        /// <summary>
        /// There is no amount field here; this flag alone says whether an amount is due.
        /// </summary>
        public bool AmountDueIsEmpty { get; set; }
        /// <summary>
        /// The annuity DateTimes are non-nullable, so unless set they hold DateTime.MinValue.
        /// </summary>
        public DateTime AnnuityIssueDate { get; set; }
        public DateTime AnnuityMaturityDate { get; set; }
        public string AnnuityPayoutMode { get; set; }
        public string AnnuityPayoutMethod { get; set; }
        public DateTime AnnuityPayoutDue { get; set; }
        public double AnnuityPayoutAmount { get; set; }
        /// <summary>
        /// Uses the same Beneficiary type as PeopleInformation.Beneficiaries; null unless filled.
        /// </summary>
        public List<Beneficiary> Beneficiaries { get; set; }
        public DashboardAgentInfo AgentInfo { get; set; }

        /// <summary>
        /// Nested here, apart from FullPolicyDetail.AgentInfo, which has only Name and Phone; this
        /// one also carries e-mails.
        /// </summary>
        public class DashboardAgentInfo
        {
            public string AgentName { get; set; }
            public string AgentPhoneNumber { get; set; }
            public string AgentEmail { get; set; }
            public string AgencyName { get; set; }
            public string AgencyPhoneNumber { get; set; }
            public string AgencyEmail { get; set; }
        }
    }

    /// <summary>A beneficiary row; Description "Primary" marks primary beneficiaries.</summary>
    public class Beneficiary
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public string Relationship { get; set; }
        /// <summary>
        /// Percent is text, so shares are shown as received and not added up here.
        /// </summary>
        public string Percent { get; set; }
        /// <summary>
        /// A non-nullable DateTime, like the dashboard dates.
        /// </summary>
        public DateTime EffectiveDate { get; set; }
    }

    /// <summary>
    /// Everything shown on the policy details page (FullPolicyDetail). Scalars arrive pre-formatted;
    /// the nested objects start non-null because the page renders before the data arrives.
    /// </summary>
    public class FullPolicyDetail
    {
        public string PolId { get; set; }
        public string PolStatus { get; set; }
        public string InsuredName { get; set; }
        public string InsuredDob { get; set; }
        public bool ShowInsuredContact { get; set; }
        /// <summary>
        /// Lists such as this one and PremiumInfos through CoverageInfos have no initializer, so
        /// they stay null until data arrives. Code reading them before load must check for null,
        /// unlike the sections created with new().
        /// </summary>
        public List<InsuredInfo> InsuredInfo { get; set; }
        public string AmtDue { get; set; }
        public string PremiumDueDate { get; set; }
        public string AnnualPremium { get; set; }
        public string ModalPremium { get; set; }
        public string BillingMode { get; set; }
        public string BillModeDesc { get; set; }
        public string BillType { get; set; }
        public string UnappliedPremium { get; set; }
        public string CashValue { get; set; }
        public string LastBusinessDay { get; set; }
        /// <summary>
        /// Two parallel-looking string arrays with no initializer; null until set.
        /// </summary>
        public string[] CommonBillingInfo { get; set; }
        public string[] CommonBillingInd { get; set; }
        /// <summary>
        /// Creating each section with new() lets the page read, say, LoanInfo.LoanBal before the
        /// data arrives; it just gets null instead of a NullReferenceException.
        /// </summary>
        public PolicyInfo PolicyInformation { get; set; } = new();
        public LoanInformation LoanInfo { get; set; } = new();
        /// <summary>
        /// LoanInfo, ZNCLoanInfo and AcceleratedLienInfo are three separate LoanInformation
        /// objects, so changing one does not touch the others.
        /// </summary>
        public LoanInformation ZNCLoanInfo { get; set; } = new();
        public LoanInformation AcceleratedLienInfo { get; set; } = new();
        public DividendInformation DividendInfo { get; set; } = new();
        public PolicyBankInfo BankingInfo { get; set; } = new();
        public PeopleInformation PeopleInfo { get; set; } = new();
        public List<PremiumInformation> PremiumInfos { get; set; }
        public List<AgentInfo> AgentInfos { get; set; }
        public List<OwnerInfo> OwnerInfos { get; set; }
        public List<AssigneeInfo> AssigneeInfos { get; set; }
        public List<CoverageInfo> CoverageInfos { get; set; }

        public class PolicyInfo
        {
            public string PlanDesc { get; set; }
            public string PolicyStatus { get; set; }
            public string FaceAmount { get; set; }
            public string PolClass { get; set; }
            public string PolIssueAge { get; set; }
            public string PolIssueDate { get; set; }
            public string MaturityDate { get; set; }
            public string ConversionDate { get; set; }
        }

        /// <summary>Shape shared by LoanInfo, ZNCLoanInfo and AcceleratedLienInfo.</summary>
        public class LoanInformation
        {
            public string LoanBal { get; set; }
            public string LoanIntRate { get; set; }
            public string LoanIntRateDate { get; set; }
            public string MaxLoanAmt { get; set; }
            /// <summary>
            /// The one bool of the loan section; the other values are text.
            /// </summary>
            public bool ShowZNCRate { get; set; }
        }

        public class AgentInfo
        {
            public string Name { get; set; }
            public string Phone { get; set; }
        }

        public class OwnerInfo
        {
            /// <summary>"P" primary, "C" secondary.</summary>
            public string OwnerRelationship { get; set; }
            public string OwnerClientName { get; set; }
            /// <summary>
            /// Both addresses hold one entry per line, like InsuredInfo.Address.
            /// </summary>
            public List<string> OwnerAddr { get; set; }
            public List<string> OwnerBillingAddr { get; set; }
            public string OwnerHomePhone { get; set; }
            public string OwnerBuisnessPhone { get; set; }
            public string OwnerCellPhone { get; set; }
            public string OwnerEmail { get; set; }
        }

        public class AssigneeInfo
        {
            public string Name { get; set; }
            public string Type { get; set; }
            /// <summary>
            /// The date is text, shown as received.
            /// </summary>
            public string EffDate { get; set; }
        }

        public class CoverageInfo
        {
            public string PlanType { get; set; }
            public string CoverageAmt { get; set; }
            public string MaturityDate { get; set; }
            /// <summary>
            /// Every coverage field is preformatted text.
            /// </summary>
            public string CoverageStatus { get; set; }
        }
    }

    /// <summary>An insured person on <see cref="FullPolicyDetail"/>; Address holds one entry per line.</summary>
    public class InsuredInfo
    {
        public string Name { get; set; }
        public List<string> Address { get; set; }
        public string HomePhone { get; set; }
        public string BusinessPhone { get; set; }
        public string CellPhone { get; set; }
        public string Email { get; set; }
    }

    /// <summary>A premium mode row ("monthly", …) on <see cref="FullPolicyDetail"/>.</summary>
    public class PremiumInformation
    {
        /// <summary>
        /// Mode and amount are both text, for example a mode row with its amount string.
        /// </summary>
        public string PremMode { get; set; }
        public string PremAmt { get; set; }
    }

    public class PaymentInformation
    {
    }

    /// <summary>Beneficiaries and agent of a policy (GetPeopleInformation).</summary>
    public class PeopleInformation
    {
        public string AgentName { get; set; }
        /// <summary>
        /// Null unless filled; each entry uses the same Beneficiary type as the dashboard.
        /// </summary>
        public List<Beneficiary> Beneficiaries { get; set; }
    }

    /// <summary>Dividend values of a policy (GetDividendInformation), pre-formatted.</summary>
    public class DividendInformation
    {
        /// <summary>
        /// Every dividend value is a preformatted string.
        /// </summary>
        public string PaidUpAdditionalInsuranceFaceAmount { get; set; }
        public string PaidUpAdditionsCashValue { get; set; }
        public string OneYearTermInsuranceFaceAmount { get; set; }
        public string OneYearTermInsuranceCashValue { get; set; }
        public string DividendOnDepositBal { get; set; }
    }

    public class AgentDetail
    {
        /// <summary>
        /// Branch id as text, the only member.
        /// </summary>
        public string BranchId { get; set; }
    }

    public class PolicyAcceptDetails
    {
    }

    /// <summary>One approved coverage increase offered on delivery (UpsellOptions).</summary>
    public class UpsellOption
    {
        /// <summary>
        /// One amount per premium mode; the chosen mode shows up in PolicyUpsellAcceptCode by its
        /// first letter, so picking the quarterly premium gives "Q".
        /// </summary>
        public double FaceAmt { get; set; }
        public double MonthlyPremiumAmt { get; set; }
        public double QuarterlyPremiumAmt { get; set; }
        public double SemiannualPremiumAmt { get; set; }
        public double AnnualPremiumAmt { get; set; }
        /// <summary>Empty until answered; "N" declined, otherwise the first letter of the chosen mode.</summary>
        public string PolicyUpsellAcceptCode { get; set; }
    }

    public class UpsellSelection
    {
        public string EnvelopeID { get; set; }
        public string PolicyID { get; set; }
        public string PolicyStatus { get; set; }
        public string Drawer { get; set; }
        /// <summary>
        /// PaymentMode and the options sit with the envelope and policy ids they apply to;
        /// UpsellOptions is null unless set.
        /// </summary>
        public string PaymentMode { get; set; }
        /// <summary>
        /// A double, like the option amounts it is chosen from.
        /// </summary>
        public double NewValue { get; set; }
        public List<UpsellOption> UpsellOptions { get; set; }
    }

    public class UpdatePolicy
    {
        /// <summary>
        /// PolicyId, BillMode, Timestamp and IrDrawer have the same names and types as on
        /// PolicyData, so a billing-mode change can be built from a loaded PolicyData.
        /// </summary>
        public string PolicyId { get; set; }
        public string BillMode { get; set; }
        public string Timestamp { get; set; }
        public string IrDrawer { get; set; }
        public string PortalUserId { get; set; }
    }

    /// <summary>An open or completed requirement of a policy (e.g. EDLVY, the e-delivery receipt).</summary>
    public class RequirementDto
    {
        public string RequirementCode { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Status is text, compared as received.
        /// </summary>
        public string Status { get; set; }
    }

    public class UpdateRequirement
    {
    }

    /// <summary>Marks the e-delivery requirement of an accepted policy done.</summary>
    public class UpdateEDLVYRequirement
    {
        public string PolicyId { get; set; }
        /// <summary>
        /// Envelope id as text, the same kind of value as UpsellSelection.EnvelopeID.
        /// </summary>
        public string EnvelopeId { get; set; }
    }
}

namespace My.Shared.Models
{
    /// <summary>Billing data of one policy for the billing confirmation page (GetPolicyData).</summary>
    public class PolicyData
    {
        public string PolicyId { get; set; }
        public string PolicyStatus { get; set; }
        public string InsuredName { get; set; }
        /// <summary>
        /// BillMode and BillingMode are separate fields, matching the pair PremModeCode and
        /// FormattedMode in PolicyPremium.
        /// </summary>
        public string BillMode { get; set; }
        public string BillingMode { get; set; }
        public string BillType { get; set; }
        public string InItPremCCInd { get; set; }
        /// <summary>Amount due as plain decimal text.</summary>
        public string AmtDueUnformatted { get; set; }
        /// <summary>
        /// Withdraw date also appears on PolicyBankInfo; both are text.
        /// </summary>
        public string WithdrawDate { get; set; }
        public string IrDrawer { get; set; }
        public string Timestamp { get; set; }
        /// <summary>
        /// No initializer, unlike FullPolicyDetail.BankingInfo, so this is null until the response
        /// sets it.
        /// </summary>
        public PolicyBankInfo PolicyBankInfo { get; set; }
        public List<PolicyPremium> PolicyPremiums { get; set; }

        /// <summary>
        /// A mode code paired with its display text.
        /// </summary>
        public class PolicyPremium
        {
            public string PremModeCode { get; set; }
            public string FormattedMode { get; set; }
        }
    }
}
