/*
 * Models for the payment screens: OneInc wallet profiles and funding sources, EFT bank accounts
 * and bank-change requests, pending and scheduled payments, guest payments and confirmation
 * e-mails. The types hold no logic. They are shapes filled from API responses or bound to forms,
 * and on the form models the DataAnnotations attributes alone decide when a submit is valid.
 * Related records point to each other through id strings such as FundingId, PaymentId and
 * ClientId, not through object references. A lookup across lists therefore matches text, and it
 * can find nothing.
 */
using System.ComponentModel.DataAnnotations;
using My.Shared.Infrastructure;

namespace My.Shared.Models
{
    /// <summary>The client's OneInc wallet (CreditCardInfo): profiles with their billing accounts and funding sources.</summary>
    public class WalletData
    {
        /// <summary>
        /// There is no initializer, so this is null until a response fills it; code that loops over
        /// profiles must allow for null.
        /// </summary>
        public List<WalletProfile> Profiles { get; set; }

        /// <summary>
        /// Nested in WalletData, but its Funding list uses the top-level Funding type of this
        /// namespace, the same type WalletEnrollment carries.
        /// </summary>
        public class WalletProfile
        {
            public string ClientId { get; set; }
            public string EnrollmentId { get; set; }
            /// <summary>
            /// Holds a FundingId string; nothing here ties it to an entry of Funding, so resolving
            /// it means searching that list by FundingId.
            /// </summary>
            public string SelectedFundingId { get; set; }
            public List<WalletBilling> Billing { get; set; }
            public List<Funding> Funding { get; set; }
        }

        /// <summary>A billing account (policy) of a wallet profile and the funding source it pays from.</summary>
        public class WalletBilling
        {
            public string BillingId { get; set; }
            /// <summary>
            /// Links this billing account to a funding source by matching Funding.FundingId in the
            /// same profile's Funding list.
            /// </summary>
            public string FundingId { get; set; }
            /// <summary>
            /// An int, so a value the response leaves out reads as 0 rather than as missing.
            /// </summary>
            public int ScheduleDay { get; set; }
        }
    }

    /// <summary>A wallet funding source: a bank account or a card.</summary>
    public class Funding
    {
        /// <summary>
        /// The key that WalletBilling.FundingId and WalletProfile.SelectedFundingId refer to.
        /// </summary>
        public string FundingId { get; set; }
        public bool IsDefault { get; set; }
        public bool PartnerRecord { get; set; }
        public string BankName { get; set; }
        public string BankAccountId { get; set; }
        /// <summary>"Checking" or "Savings" for bank accounts.</summary>
        public string BankAccountType { get; set; }
        /// <summary>
        /// The Bank* fields describe a bank account and the Cc* fields a card, both on this one
        /// type.
        /// </summary>
        public string CcType { get; set; }
        public string CcLastFour { get; set; }
        /// <summary>
        /// Kept as text, not DateTime, so it is shown in whatever format it arrives in.
        /// </summary>
        public string ExpirationDate { get; set; }
        /// <summary>
        /// Defaults to 0 when absent, like WalletBilling.ScheduleDay.
        /// </summary>
        public int PayDay { get; set; }
    }

    /// <summary>Body and result of SaveCCEntrollment.</summary>
    public class WalletEnrollment
    {
        public string ClientId { get; set; }
        public string ProfileId { get; set; }
        public string BillingAccountId { get; set; }
        public int PayDay { get; set; }
        /// <summary>
        /// A whole Funding object rides inline, not just its FundingId, so the enrollment carries
        /// the account or card details themselves.
        /// </summary>
        public Funding Funding { get; set; }
    }

    /// <summary>Arguments handed to the OneInc wallet script (JSON names as the script expects them).</summary>
    public class OneIncData
    {
        /// <summary>
        /// Serializers such as System.Text.Json use property names as written by default, so
        /// renaming these to PascalCase would change the names the script receives.
        /// </summary>
        public string customerId { get; set; }
        public string sessionId { get; set; }
        public string paymentCategory { get; set; }
    }

    /// <summary>The client's EFT bank accounts and the policies drawing on them (GetBankAcctList).</summary>
    public class BankAcctList
    {
        public string CliName { get; set; }
        public string TransactionNumber { get; set; }
        /// <summary>
        /// BankingDetails and PolicyAccDetails are independent lists; no field here pairs a policy
        /// row with a bank row.
        /// </summary>
        public List<BankingAccInfo> BankingDetails { get; set; }
        public List<PolicyAccDetail> PolicyAccDetails { get; set; }

        public class PolicyAccDetail
        {
            public string PolicyId { get; set; }
            public string PolicyStatus { get; set; }
            public string InsuredName { get; set; }
            public string ClientId { get; set; }
            public string ClientName { get; set; }
            /// <summary>"A" owner, "B"/"C" common-billing payors.</summary>
            public string ClientType { get; set; }
            public string NewClientId { get; set; }
            public string CurrPolCliId { get; set; }
            public string CurrentSeqNumber { get; set; }
            public string FutureInd { get; set; }
            public string Drawer { get; set; }
        }
    }

    /// <summary>EFT bank account form model (bank info and billing confirmation pages).</summary>
    public class PolicyBankData
    {
        /// <summary>
        /// Required rejects null, empty and whitespace. RegularExpression treats empty as valid, so
        /// the two attributes are needed together. The pattern wants exactly nine ASCII digits:
        /// "123456789" passes, while "12345678" or "123-456-789" fails.
        /// </summary>
        [Required(ErrorMessage = "Bank routing number is Required")]
        [RegularExpression("^[0-9]{9}$", ErrorMessage = "Please enter a valid 9 digit bank routing number.")]
        public string RoutingNumber { get; set; }

        /// <summary>
        /// Only a 17-character ceiling applies, with no minimum and no digit rule, so "ABC" passes
        /// validation.
        /// </summary>
        [Required(ErrorMessage = "Bank account number is Required")]
        [StringLength(17, ErrorMessage = "Bank account number cannot be longer than 17 characters")]
        public string AcctNumber { get; set; }

        /// <summary>
        /// Has no attributes, so the form accepts any value here, including none.
        /// </summary>
        public string AcctType { get; set; }

        /// <summary>
        /// A 46-character name fails, and a 45-character one passes.
        /// </summary>
        [Required(ErrorMessage = "Accountholder name is Required")]
        [StringLength(45, ErrorMessage = "Accountholder name cannot be longer than 45 characters")]
        public string AcctHolder { get; set; }

        public string BankName { get; set; }

        /// <summary>
        /// Not validated, unlike IsAuthorizationAccepted, so leaving it false does not block the
        /// form.
        /// </summary>
        public bool IsLoanInterestAccepted { get; set; }

        /// <summary>
        /// The range runs from true to true, so only true is in range: an unchecked box (false)
        /// fails with this message.
        /// </summary>
        [Range(typeof(bool), "true", "true", ErrorMessage = "You must authorize the automatic payment to continue.")]
        public bool IsAuthorizationAccepted { get; set; }

        /// <summary>Routing-number error text set by the page, shown under the field.</summary>
        public string CustomErrorMessage { get; set; }
    }
}

namespace My.Shared.Infrastructure
{
    public class WalletSessionData
    {
        /// <summary>
        /// The only member, a session id as text.
        /// </summary>
        public string SessionId { get; set; }
    }

    /// <summary>OneInc make-payment parameters (ValidatePolicy); extended in the app (JSON names as OneInc expects them).</summary>
    public class PaymentData
    {
        /// <summary>
        /// Lower-case names for the same reason as OneIncData: they are the serialized names, so
        /// renaming changes what OneInc receives.
        /// </summary>
        public string paymentCategory { get; set; }
        public string feeContext { get; set; }
        public string amountContext { get; set; }
        /// <summary>Minimum amount due as plain decimal text.</summary>
        public string minAmountDue { get; set; }
        public string accountBalance { get; set; }
        public string billingZip { get; set; }
        public string billingAddressStreet { get; set; }
        public string policyHolderName { get; set; }
        public string clientReferenceData1 { get; set; }
        /// <summary>
        /// The one bool here, serialized as true or false rather than as text.
        /// </summary>
        public bool confirmationDisplay { get; set; }
        public string accountGroupCode { get; set; }
        public string sessionId { get; set; }
    }

    /// <summary>Guest make-payment form model, posted to ValidatePolicy.</summary>
    public class MakePaymentValidate
    {
        /// <summary>
        /// Required refuses empty and whitespace-only strings by default, so "   " fails just like
        /// null.
        /// </summary>
        [Required(ErrorMessage = "Name is Required")]
        public string Name { get; set; }

        /// <summary>
        /// Only presence is checked; any text counts as a postal code.
        /// </summary>
        [Required(ErrorMessage = "Zip/Postal Code is Required")]
        public string PostalCode { get; set; }

        [Required(ErrorMessage = "Policy Number is Required")]
        public string PolicyID { get; set; }

        /// <summary>
        /// The three members below carry no attributes and are not part of form validation;
        /// AmountDue defaults to 0.
        /// </summary>
        public string SessionId { get; set; }
        public decimal AmountDue { get; set; }
        public string ConfirmationNumber { get; set; }
    }

    /// <summary>Payment confirmation e-mail request (SendEmailMessage).</summary>
    public class SendEmailData
    {
        public string PolicyId { get; set; }
        public string ClientId { get; set; }
        public string SendId { get; set; }
        public string EmailId { get; set; }
        public string ToEmail { get; set; }
        public string FromEmail { get; set; }
        /// <summary>
        /// Null unless set; each entry is one name/value pair for the template.
        /// </summary>
        public List<CustomProperty> CustomProperties { get; set; }
    }

    /// <summary>Form model asking where to send the payment confirmation.</summary>
    public class SendEmailConfirmation
    {
        /// <summary>
        /// EmailAddress counts null as valid, so Required is what catches a blank field.
        /// </summary>
        [Required(ErrorMessage = "Email is Required")]
        [EmailAddress(ErrorMessage = "Please enter a valid email.")]
        public string Email { get; set; }

        [Required(ErrorMessage = "Confirm Email is Required")]
        [Compare(nameof(Email), ErrorMessage = "The email and confirm email do not match.")]
        public string ConfirmEmail { get; set; }
    }

    public class BankData
    {
        /// <summary>
        /// The only member; bank name alone, with no account data.
        /// </summary>
        public string BankName { get; set; }
    }

    /// <summary>An EFT bank account on file (element of <see cref="My.Shared.Models.BankAcctList.BankingDetails"/>).</summary>
    public class BankingAccInfo
    {
        public string ClientId { get; set; }
        public string ClientName { get; set; }
        /// <summary>"A" owner, "B"/"C" common-billing payors.</summary>
        public string ClientType { get; set; }
        public string PayorId { get; set; }
        public string BankName { get; set; }
        public string RoutingNumber { get; set; }
        public string AcctNumber { get; set; }
        public string AcctType { get; set; }
        public string AcctTypeCode { get; set; }
        /// <summary>
        /// Sequence number kept as text.
        /// </summary>
        public string SeqNumber { get; set; }
        public string CurrApoInd { get; set; }
    }

    /// <summary>Bank draft details of one policy.</summary>
    public class PolicyBankInfo
    {
        /// <summary>
        /// This type backs both FullPolicyDetail.BankingInfo and PolicyData.PolicyBankInfo.
        /// </summary>
        public string AcctHolder { get; set; }
        public string BankName { get; set; }
        /// <summary>The routing number.</summary>
        public string BankBranch { get; set; }
        public string AcctNumber { get; set; }
        public string AcctType { get; set; }
        /// <summary>
        /// Text, not DateTime, so it is shown as received.
        /// </summary>
        public string WithdrawDate { get; set; }
    }

    /// <summary>Bank change request for one policy (UpdateBank).</summary>
    public class UserBankDetail
    {
        public string PolicyId { get; set; }
        public string IPAddress { get; set; }
        public string ClientId { get; set; }
        public string UserName { get; set; }
        public string ClientName { get; set; }
        public string ClientType { get; set; }
        public string BankTS { get; set; }
        public string BankNewCLIID { get; set; }
        public string BankPolStat { get; set; }
        public string BankDrawer { get; set; }
        public string CurrCLIName { get; set; }
        public string CurrCLIType { get; set; }
        public string CurrCLIBankID { get; set; }
        public string CurrBankCLIID { get; set; }
        public string CurrBankName { get; set; }
        public string CurrApoInd { get; set; }
        /// <summary>
        /// The array members are plain string arrays with no length checks; whoever builds the
        /// request fills them.
        /// </summary>
        public string[] BankPolID { get; set; }
        public string[] BankFutreIndArr { get; set; }
        public string[] BankInsNameArr { get; set; }
        public string[] BankPolCurrSeqArr { get; set; }
        public string[] BankPolNewSeqArr { get; set; }
        public string[] CurrBankAccIdArr { get; set; }
        public string[] CurrBankAccNumArr { get; set; }
        public string[] CurrBankAcctTypeArr { get; set; }
        public string[] CurrBankRoutingArr { get; set; }
        public string[] NewBankAcctArr { get; set; }
        public string[] NewBankAcctTypeArr { get; set; }
        public string[] NewBankRoutingArr { get; set; }
    }

    /// <summary>EFT bank change request across the client's accounts (UpdateEFTBank); the arrays are parallel.</summary>
    public class UserEFTBankDetail
    {
        public string PolicyId { get; set; }
        public string IPAddress { get; set; }
        public string ClientId { get; set; }
        public string UserName { get; set; }
        public string ClientName { get; set; }
        public string BankTS { get; set; }
        /// <summary>
        /// Index i of every array describes the same row: ClientNameArr[2], BankPolIDArr[2] and
        /// NewBankRoutingArr[2] belong together, so adding or removing an entry must happen at the
        /// same index in all of them.
        /// </summary>
        public string[] ClientNameArr { get; set; }
        public string[] ClientTypeArr { get; set; }
        public string[] PolClientIdArr { get; set; }
        public string[] BankPolIDArr { get; set; }
        public string[] BankPolStatArr { get; set; }
        public string[] BankDrawerArr { get; set; }
        public string[] BankNewCLIIDArr { get; set; }
        public string[] BankFutreIndArr { get; set; }
        public string[] BankInsNameArr { get; set; }
        public string[] BankPolCurrSeqArr { get; set; }
        public string[] BankPolNewSeqArr { get; set; }
        public string[] CurrPolCliIdArr { get; set; }
        public string[] CurrCLINameArr { get; set; }
        public string[] CurrCLITypeArr { get; set; }
        public string[] CurrCLIBankIDArr { get; set; }
        public string[] CurrBankCLIIDArr { get; set; }
        public string[] CurrBankNameArr { get; set; }
        public string[] CurrApoIndArr { get; set; }
        public string[] CurrBankAccIdArr { get; set; }
        public string[] CurrBankAccNumArr { get; set; }
        public string[] CurrBankAcctTypeArr { get; set; }
        public string[] CurrBankRoutingArr { get; set; }
        public string[] NewBankAcctArr { get; set; }
        public string[] NewBankAcctTypeArr { get; set; }
        public string[] NewBankRoutingArr { get; set; }
    }

    /// <summary>Pending (scheduled) payments of a client (GetPaymentInqList); details join headers on PaymentId.</summary>
    public class PaymentInq
    {
        /// <summary>
        /// A header's lines are the details whose PaymentId equals its own; a header "P1" collects
        /// every detail with PaymentId "P1".
        /// </summary>
        public List<PaymentInqHeader> PaymentInqHeaderList { get; set; }
        public List<PaymentInqDetail> PaymentInqDetailList { get; set; }

        public class PaymentInqHeader
        {
            public string PaymentId { get; set; }
            public string Status { get; set; }
            public string ScheduledDate { get; set; }
            /// <summary>
            /// Amounts are text; nothing here checks that a header's TotalAmount matches its
            /// DetailAmount values.
            /// </summary>
            public string TotalAmount { get; set; }
            public string BankAccountId { get; set; }
        }

        public class PaymentInqDetail
        {
            public string PaymentId { get; set; }
            public string PolicyId { get; set; }
            public string PolicySuffix { get; set; }
            public string DetailAmount { get; set; }
        }
    }

    public class CancelPaymentRequest
    {
        public string ClientId { get; set; }
        /// <summary>
        /// PaymentId is the same kind of key listed in PaymentInq.PaymentInqHeader, paired with the
        /// owning client.
        /// </summary>
        public string PaymentId { get; set; }
    }

    /// <summary>Card on file for a policy (CreditCardInfoOnPolicy), pre-formatted.</summary>
    public class PolicyCreditCardInfo
    {
        public string AccountHolder { get; set; }
        public string CardType { get; set; }
        public string CardNumber { get; set; }
        public string ChargeDay { get; set; }
        /// <summary>
        /// Month and year are separate strings, not a date.
        /// </summary>
        public string ExpirationMonth { get; set; }
        public string ExpirationYear { get; set; }
    }

    /// <summary>Scheduled payment request (SchedulePayment); amounts are plain text.</summary>
    public class SchedulePaymentRequest
    {
        public string ClientId { get; set; }
        public string EnrollmentId { get; set; }
        public string FundingId { get; set; }
        public string Email { get; set; }
        public string ScheduleDate { get; set; }
        public string TotalAmtDue { get; set; }
        /// <summary>
        /// Policy ids and amounts are string arrays; an amount like "25.00" is sent as text.
        /// </summary>
        public string[] PolicyIds { get; set; }
        public string[] PaymentAmts { get; set; }
        public string BankAccHolderName { get; set; }
        public string BankId { get; set; }
        public string BankBranchId { get; set; }
        public string BankAccId { get; set; }
        public string BankAccType { get; set; }
    }

    public class SimpleMakePaymentRequest
    {
        public string BillingAccountId { get; set; }
        public string ProfileId { get; set; }
        public string FundAcctId { get; set; }
        public string Amount { get; set; }
        /// <summary>
        /// Unlike the text dates of the other requests, this is a DateTime, so it is serialized in
        /// the serializer's date format.
        /// </summary>
        public DateTime PayDate { get; set; }
        public bool CustomerFee { get; set; }
    }

    public class IpResponse
    {
        public string IpAddress { get; set; }
    }

    /// <summary>A name/value pair for the confirmation e-mail template.</summary>
    public class CustomProperty
    {
        /// <summary>
        /// The name half of the pair, read together with Value.
        /// </summary>
        public string Attribute { get; set; }
        public string Value { get; set; }
    }
}
