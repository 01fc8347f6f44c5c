/*
 * Declares the asynchronous calls the app makes for client inquiries, identity checks,
 * registration, policies, addresses, contacts, linked CymeTia accounts, vault items and shares,
 * processing options, documents, requirements, banking and payments. Every member returns a Task,
 * and many results are nullable, so callers must handle a null result as well as a false one.
 * Several types are shared between calls: a Portal2FvDto from any of the three validate methods
 * has the type that the send, verify and reset-password calls accept, and one CymeTiaUser value
 * has the type that the connection check, the Update and Save calls take.
 */
using My.AppMain.Infrastructure;
using My.AppMain.Models.Okta;
using My.Shared.Infrastructure;
using My.Shared.Models;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace My.AppMain.Services
{
    public interface IAPIService
    {
        /// <summary>
        /// The four inquiry variants have the same shape: each takes a government ID and may return
        /// null, and they differ only in the audience their names give.
        /// </summary>
        Task<ClientInquiries?> ClientInquiryPublic(string govId);
        Task<ClientInquiries?> ClientInquiryPolicyholder(string govId);
        Task<ClientInquiries?> ClientInquiryCustomerService(string govId);
        Task<ClientInquiries?> ClientInquiryAdminstrator(string govId);
        /// <summary>
        /// PersonValidate, CompanyValidate and IdentityValidate all yield a nullable Portal2FvDto,
        /// so whichever path the user takes, the result has the type the two-factor calls below
        /// accept.
        /// </summary>
        Task<Portal2FvDto?> PersonValidate(PersonValidate person);
        Task<Portal2FvDto?> CompanyValidate(CompanyValidate company);
        Task<Portal2FvDto?> IdentityValidate(IdentityValidate identity);
        /// <summary>
        /// Send2FVCode reports only success, while Verify2FVCode returns a Portal2FvDto again, so a
        /// verified result has the type ResetPassword takes.
        /// </summary>
        Task<bool> Send2FVCode(Portal2FvDto? contactInfo);
        Task<Portal2FvDto?> Verify2FVCode(Portal2FvDto? contactInfo);
        Task<bool> ResetPassword(Portal2FvDto? contactInfo);
        /// <summary>
        /// Each registration kind has a validate call and a submit call, and they take different
        /// request types.
        /// </summary>
        Task<bool> PersonRegistrationValidate(PersonValidateRegistration? person);
        Task<bool> CompanyRegistrationValidate(CompanyValidateRegistration? company);
        Task<bool> PersonRegistration(PersonRegistration? person);
        Task<bool> CompanyRegistration(CompanyRegistration? company);

        /// <summary>
        /// NoCache defaults to false, so callers that leave it out pass false.
        /// </summary>
        Task<EDeliveryDetails> EDelivery(string clientId, bool NoCache = false);
        Task<List<PolicySummary>> PolicyList(string clientId, bool NoCache = false);
        Task<List<PolicyAgentSummary>> PolicyAgentList(string clientId);
        Task<ClientInfoCombo> ClientAddress(string clientId);
        /// <summary>
        /// A client address update needs only the client ID and an Address, while a policy address
        /// update needs the owner's client ID plus a ClientInfoPolicy.
        /// </summary>
        Task<bool> UpdateClientAddress(string clientId, Address ClientAddy);
        Task<bool> UpdatePolicyAddress(string ownerClientId, ClientInfoPolicy policyUpdateDetails);
        Task<AddyOptions> AddressOptions();
        Task<AgentDetail?> AgentDetail(string clientId);
        Task<bool> AccountActivation(string? username, string? activationCode);
        Task<bool> ChangePassword(ChangePasswordValidate changePassword);
        Task<string> SignatureURL(EDeliveryView eDeliveryView);
        Task<ContactSummary> OwnerContact(string clientId, string? username);
        Task<bool> OwnerContactUpdate(ContactSummaryValidate contactSummaryValidate);
        Task<List<UpsellOption>?> UpsellOptions(string policyId);
        Task<bool> UpsellSelection(UpsellSelection upsellSelection);
        Task<PolicyDetail?> PolicyDetail(string policyId);
        /// <summary>
        /// The same IdentityStoreUser type serves as the search criteria and as the element type of
        /// the returned list.
        /// </summary>
        Task<List<IdentityStoreUser>?> FindCustomer(IdentityStoreUser? searchCriteria);
        /// <summary>
        /// Exchanges an authorization code for a CymeTia user tied to the signed-in portal
        /// user; the result feeds the connection check and the Update and Save calls that follow.
        /// </summary>
        Task<CymeTiaUser?> GetLsAccessToken(string? authCode, IAppUser norrivanLoggedInUser);
        /// <summary>
        /// Each of these accepts a nullable CymeTiaUser, so the result of GetLsAccessToken can be
        /// passed in without a type change.
        /// </summary>
        Task<bool> IsCymeTiaUserConnected(CymeTiaUser? cymeTiaUser);
        Task<bool> UpdateLsNorrivanId(CymeTiaUser? cymeTiaUser);
        Task<bool> UpdateLsCymeTiaId(CymeTiaUser? cymeTiaUser);
        Task<bool> UpdateLsEstateGuruUser(CymeTiaUser? cymeTiaUser);
        Task<bool> SaveCymeTiaUser(CymeTiaUser? cymeTiaUser);
        /// <summary>
        /// Unlike the calls above, GetCymeTiaUser has a non-nullable return type and needs both the
        /// portal client ID and the CymeTia user ID.
        /// </summary>
        Task<CymeTiaUser> GetCymeTiaUser(string norrivanClientId, string cymeTiaUserId);
        Task<FlagContainer?> FeatureFlags();
        Task<List<Form>?> GetForms();
        /// <summary>
        /// The vault calls are keyed by lsId, and both the returned list and its elements are
        /// nullable.
        /// </summary>
        Task<List<VaultItem?>?> GetVaultItemsAsync(string? lsId);
        Task<Message?> GetMessages(string? companyCode);
        Task<VaultItemShare?> AddItemShare(AddItemShareRequest? itemShareRequest);
        /// <summary>
        /// The caller builds the multipart body, so the file and its fields are packed before this
        /// call.
        /// </summary>
        Task<VaultItem?> CreateVaultItem(MultipartFormDataContent? content);
        Task<bool> UpdateVaultItem(VaultItemDetails? item);
        Task<bool> DeleteVaultItem(string? lsId, string externalId);
        /// <summary>
        /// A download is addressed by file external ID and CymeTia user ID and returns a raw
        /// IAPIResponse instead of a model.
        /// </summary>
        Task<IAPIResponse?> DownloadVaultItem(string? fileExtId, string? cymeTiaUserId);
        Task<bool> UpdateItemShare(AddItemShareRequest? itemShareRequest);
        Task<bool> DeleteItemShare(ItemShareRequest? itemShareRequest);
        Task<PeopleDetails?> AddPeople(AddPeopleRequest? addPeopleRequest);
        Task<List<VaultItemShare?>?> GetAllRecipients(string? lsId);
        /// <summary>
        /// Paperless, privacy and reminder changes all take the same ClientProcessingOption type,
        /// and AllProcessingOptions returns a list of it for one client.
        /// </summary>
        Task<bool> ChangePaperlessSetting(ClientProcessingOption? newChoice);
        Task<ClientInquiries> PolicyClientInquiry(string? policyId);
        Task<bool> ChangePrivacySetting(ClientProcessingOption? newChoice);
        Task<ClientProcessingOption?> GetPrivacySettingExternal(string? clientId);
        Task<bool> ChangePrivacySettingExternal(ClientProcessingOption? newChoice);
        Task<List<CommunicationProcessingOption?>?> GetAllCommunicationOptions(CommunicationProcessingOption? communicationProcessingOptionRequest);
        Task<bool> UpdateCommunicationOption(CommunicationProcessingOption? communicationProcessingOptionRequest);
        Task<bool> ChangeReminderSetting(ClientProcessingOption? newChoice);
        Task<List<ClientProcessingOption?>?> AllProcessingOptions(string? clientId);
        Task<List<UserDocuments>?> GetDocuments(string? clientId);
        /// <summary>
        /// ViewImage is addressed by URL, not by document ID, and returns a raw IAPIResponse.
        /// </summary>
        Task<IAPIResponse?> ViewImage(string? url);
        Task<PolicyDashboardDetail?> PolicyDashboardDetail(string? policyID);
        Task<ClientDocumentLS> AvailableLSDocuments(string? clientId);
        Task<WalletSessionData?> CreateWalletSession(string? EnrollmentId);
        Task<PaymentData?> ValidatePolicy(MakePaymentValidate MakePaymentData);
        Task SendEmailMessage(SendEmailData MakePaymentData);
        /// <summary>
        /// Validation and submission of a death claim take the same DeathClaimValidate type, so one
        /// object can pass through both.
        /// </summary>
        Task<bool> ValidateDeathClaim(DeathClaimValidate? deathClaimData);
        Task<bool> SubmitDeathClaim(DeathClaimValidate? deathClaimData);
        Task<ExternalCodesData?> GetExternalCodes(string? key);
        Task<bool> WriteIRNote(IRNote? iRNote);

        /// <summary>
        /// This method will use the policyId to call an endpoint that will return policy information
        /// </summary>
        /// <param name="policyId">The policy ID</param>
        /// <returns>The annuity policy details</returns>
        Task<PolicyDetails?> AnnuityPolicyDetail(string policyId);

        /// <summary>
        /// Needs both the policy ID and the client ID, whereas the narrower policy lookups below
        /// need only the policy ID.
        /// </summary>
        Task<FullPolicyDetail?> FullPolicyDetail(string policyId, string clientId);
        Task<PaymentInformation?> GetPaymentInformation(string policyId);
        Task<PeopleInformation?> GetPeopleInformation(string policyId);
        Task<PolicyBankInfo?> GetBankingInformation(string policyId);
        Task<DividendInformation?> GetDividendInformation(string policyId);
        /// <summary>
        /// DocuSign lookups and completion pair an envelope ID with the policy ID.
        /// </summary>
        Task<DocuSignOption?> GetDocuSignOptionSelected(string envelopeId, string policyId);
        Task<List<RequirementDto>?> GetPolicyRequirementList(string policyId);
        Task<List<RequirementDto>?> GetClientRequirementList(string clientId);
        Task<bool> UpdateRequirements(UpdateRequirement updateRequirement);
        Task<PolicyAcceptDetails?> GetPolicyAccept(string policyId);
        Task<bool> UpdateEDLVYRequirement(UpdateEDLVYRequirement updateRequirement);
        Task<bool> CompletedDocument(string? envelopeId, string policyId);
        /// <summary>
        /// Returns a string, not a bool like the other update calls.
        /// </summary>
        Task<string?> SaveAcceptPolicyChoice(EdeliveryClientProcessingOption? newChoice);
        Task<WalletData?> CreditCardInfo(string? clientId);
        Task<PolicyData?> GetPolicyData(string? policyId);
        Task<bool> GetUpsell(string? policyId);
        /// <summary>
        /// Bill-mode, bank and EFT bank changes each take their own request type and report only
        /// success.
        /// </summary>
        Task<bool> UpdatePolicyBillMode(UpdatePolicy updatePolicy);
        Task<BankAcctList> GetBankAcctList(string? clientId);
        Task<bool> UpdateBank(UserBankDetail? userBankDetail);
        Task<bool> UpdateEFTBank(UserEFTBankDetail? userBankDetail);
        Task<IpResponse?> GetIpAddress();
        Task<bool> UpdateDEFTARequirement(string? policyId);
        /// <summary>
        /// Looks up bank data from a routing number alone.
        /// </summary>
        Task<BankData?> GetBankLookUp(string? routingNumber);
        Task<PaymentInq?> GetPaymentInqList(string clientId);
        Task<bool> CancelPayment(CancelPaymentRequest cancelPaymentRequest);
        Task<WalletEnrollment?> SaveCCEntrollment(WalletEnrollment? walletData);
        Task<bool> BillingUpdate(string? policyId);
        Task<PolicyCreditCardInfo> CreditCardInfoOnPolicy(string? policyId);
        /// <summary>
        /// SchedulePayment reports only success, while SimpleMakePayment returns a nullable string.
        /// </summary>
        Task<bool> SchedulePayment(SchedulePaymentRequest schedulePaymentRequest);
        Task<string?> SimpleMakePayment(SimpleMakePaymentRequest simpleMakePaymentRequest);
        Task<MobileAppDetail?> GetMobileAppDetails();
    }
}
