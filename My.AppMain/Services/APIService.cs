/*
 * Wraps the application's backend HTTP endpoints as typed async methods. Each method builds a
 * relative route, with query values interpolated as given, and passes it to an inherited
 * ServiceBase helper that performs the call. Several read methods keep their result in the
 * injected IDataCache, looked up by result type alone: they fetch when no entry of that type
 * exists and return the stored entry after that. The matching write methods remove that type's
 * entry before posting, so the next read goes back to the server. Methods without a cache step
 * issue one request on every call.
 */
using Microsoft.AspNetCore.Components;
using My.AppMain.Infrastructure;
using My.AppMain.Models.Okta;
using My.Shared.Infrastructure;
using My.Shared.Models;

namespace My.AppMain.Services;
/// <summary>
/// Holds no state of its own apart from the cache reference, so the only thing shared between calls
/// is what sits in DataCache.
/// </summary>
public class APIService : ServiceBase, IAPIService
{
    [Inject]
    protected IDataCache DataCache { get; set; }
    /// <summary>
    /// The HttpClient is handed to ServiceBase, whose helpers issue every request made by this
    /// class.
    /// </summary>
    public APIService(HttpClient hc, IDataCache dc) : base(hc) 
    {
        DataCache=dc;
    }

    /// <summary>
    /// The four ClientInquiry methods differ only in route. This one uses api/ClientInquiry with no
    /// version segment, while the other three use api/v1 routes. None is cached, so each call
    /// reaches the server.
    /// </summary>
    public async Task<ClientInquiries> ClientInquiryPublic(string govId)
    {
        return await GetRequestToObject<ClientInquiries>($"api/ClientInquiry?GovId={govId}");
    }

    public async Task<ClientInquiries> ClientInquiryPolicyholder(string govId)
    {
        return await GetRequestToObject<ClientInquiries>($"api/v1/ClientInquiryPolicyholder?GovId={govId}");
    }

    public async Task<ClientInquiries> ClientInquiryCustomerService(string govId)
    {
        return await GetRequestToObject<ClientInquiries>($"api/v1/ClientInquiryCustomerService?GovId={govId}");
    }

    public async Task<ClientInquiries> ClientInquiryAdminstrator(string govId)
    {
        return await GetRequestToObject<ClientInquiries>($"api/v1/ClientInquiryAdminstrator?GovId={govId}");
    }

    /// <summary>
    /// PersonValidate, CompanyValidate and IdentityValidate each post a different lookup shape to
    /// its own route. All three return a Portal2FvDto, the same type that Send2FVCode,
    /// Verify2FVCode and ResetPassword take as input.
    /// </summary>
    public async Task<Portal2FvDto> PersonValidate(PersonValidate person)
    {
        return await PostRequestToObject<Portal2FvDto, PersonValidate>("api/public/v1/PortalVerificationIndividual", person);
    }

    public async Task<Portal2FvDto> CompanyValidate(CompanyValidate company)
    {
        return await PostRequestToObject<Portal2FvDto, CompanyValidate>("api/public/v1/PortalVerificationCompany", company);
    }

    public async Task<Portal2FvDto> IdentityValidate(IdentityValidate identity)
    {
        return await PostRequestToObject<Portal2FvDto, IdentityValidate>("api/public/v1/PortalVerificationUsername", identity);
    }

    /// <summary>
    /// Returns only the helper's bool and reads nothing back into the Portal2FvDto. Verify2FVCode,
    /// by contrast, receives a new Portal2FvDto from the server.
    /// </summary>
    public async Task<bool> Send2FVCode(Portal2FvDto contactInfo)
    {
        return await PostRequest("api/public/v1/PortalVerificationSendCode", contactInfo);
    }

    public async Task<Portal2FvDto> Verify2FVCode(Portal2FvDto contactInfo)
    {
        return await PostRequestToObject<Portal2FvDto, Portal2FvDto>($"api/public/v1/PortalVerificationConfirmCode", contactInfo);
    }

    public async Task<bool> ResetPassword(Portal2FvDto contactInfo)
    {
        return await PostRequest("api/public/v1/PortalVerificationPasswordReset", contactInfo);
    }

    /// <summary>
    /// The two RegistrationValidation routes and the two Registration routes take distinct model
    /// types. Each call returns PostRequest's bool and nothing else.
    /// </summary>
    public async Task<bool> PersonRegistrationValidate(PersonValidateRegistration person)
    {
        return await PostRequest("api/public/v1/RegistrationValidationIndividual", person);
    }

    public async Task<bool> CompanyRegistrationValidate(CompanyValidateRegistration company)
    {
        return await PostRequest("api/public/v1/RegistrationValidationCompany", company);
    }

    public async Task<bool> PersonRegistration(PersonRegistration person)
    {
        return await PostRequest("api/public/v1/RegistrationIndividual", person);
    }

    public async Task<bool> CompanyRegistration(CompanyRegistration company)
    {
        return await PostRequest("api/public/v1/RegistrationCompany", company);
    }

    /// <summary>
    /// With NoCache true the server is always asked; its result overwrites the cached
    /// EDeliveryDetails and that fetched object is returned. With NoCache false a request is made
    /// only when no EDeliveryDetails entry exists, and the result is then read back from the cache.
    /// The clientId shapes only the request, not the cache lookup, so with NoCache false any stored
    /// EDeliveryDetails is returned whatever clientId is passed.
    /// </summary>
    public async Task<EDeliveryDetails> EDelivery(string clientId, bool NoCache)
    {
        if(NoCache)
        {
            var model = await GetRequestToObject<EDeliveryDetails>($"api/v1/SignatureNeeded?clientId={clientId}");
            await DataCache.AddOrUpdateAsync(model);
            return model;
        }
        // Fetches on a miss, then falls through, so both the hit path and the miss path return
        // through the single GetAsync below.
        if (!await DataCache.ExistsAsync<EDeliveryDetails>())
        {
            var model = await GetRequestToObject<EDeliveryDetails>($"api/v1/SignatureNeeded?clientId={clientId}");
            await DataCache.AddOrUpdateAsync(model);
        }
        return await DataCache.GetAsync<EDeliveryDetails>();
    }

    /// <summary>
    /// Uses the same two-path scheme as EDelivery. NoCache forces a fresh list and replaces the
    /// cached List&lt;PolicySummary&gt;; otherwise the server is asked only when no list is stored.
    /// </summary>
    public async Task<List<PolicySummary>> PolicyList(string clientId, bool NoCache)
    {
        if(NoCache)
        {
            var plist = await GetRequestToObject<List<PolicySummary>>($"api/v1/PolicyList?clientId={clientId}");
            await DataCache.AddOrUpdateAsync(plist);
            return plist;
        }
        if (!await DataCache.ExistsAsync<List<PolicySummary>>())
        {
            var model = await GetRequestToObject<List<PolicySummary>>($"api/v1/PolicyList?clientId={clientId}");
            await DataCache.AddOrUpdateAsync(model);
        }
        return await DataCache.GetAsync<List<PolicySummary>>();
    }

    /// <summary>
    /// There is no NoCache switch here. The stored List&lt;PolicyAgentSummary&gt; stays until
    /// something removes it, and no method in this class removes it.
    /// </summary>
    public async Task<List<PolicyAgentSummary>> PolicyAgentList(string clientId)
    {
        if (!await DataCache.ExistsAsync<List<PolicyAgentSummary>>())
        {
            var model = await GetRequestToObject<List<PolicyAgentSummary>>($"api/v1/PolicyAgentList?clientId={clientId}");
            await DataCache.AddOrUpdateAsync(model);
        }
        return await DataCache.GetAsync<List<PolicyAgentSummary>>();
    }

    /// <summary>
    /// UpdateClientAddress and UpdatePolicyAddress both drop the cached ClientInfoCombo, so the
    /// first call after either of them fetches again.
    /// </summary>
    public async Task<ClientInfoCombo> ClientAddress(string clientId)
    {
        if (!await DataCache.ExistsAsync<ClientInfoCombo>())
        {
            var model = await GetRequestToObject<ClientInfoCombo>($"api/v1/ClientAddress?clientId={clientId}");
            await DataCache.AddOrUpdateAsync(model);
        }
        return await DataCache.GetAsync<ClientInfoCombo>();
    }

    public async Task<bool> UpdateClientAddress(string clientId, Address ClientAddy)
    {
        // The entry is removed before the post, so even a failed or throwing update makes the next
        // ClientAddress call refetch.
        await DataCache.RemoveAsync<ClientInfoCombo>();
        return await PostRequest($"api/v1/UpdateClientAddress?clientId={clientId}", ClientAddy);
    }

    public async Task<bool> UpdatePolicyAddress(string ownerClientId, ClientInfoPolicy policyUpdateDetails)
    {
        // Clears the same ClientInfoCombo entry as UpdateClientAddress, so address data is
        // refetched after a policy address change as well. The owner's id is sent as the clientId
        // query value.
        await DataCache.RemoveAsync<ClientInfoCombo>();
        return await PostRequest($"api/v1/UpdatePolicyAddress?clientId={ownerClientId}", policyUpdateDetails);
    }

    /// <summary>
    /// Takes no id, so one cached AddyOptions is returned to every caller until the entry is
    /// removed. This class never removes it.
    /// </summary>
    public async Task<AddyOptions> AddressOptions()
    {
        if(!await DataCache.ExistsAsync<AddyOptions>())
        {
            var model = await GetRequestToObject<AddyOptions>("api/public/v1/AddressOptions");
            await DataCache.AddOrUpdateAsync(model);
        }
        return await DataCache.GetAsync<AddyOptions>();
    }
    /// <summary>
    /// Not cached, so every call requests the agent detail afresh.
    /// </summary>
    public async Task<AgentDetail> AgentDetail(string clientId)
    {
        return await GetRequestToObject<AgentDetail>($"api/v1/AgentInfo?clientId={clientId}");
    }

    /// <summary>
    /// Both values are placed in the query string of a GET. The result is GetRequest's bool, not a
    /// response body.
    /// </summary>
    public async Task<bool> AccountActivation(string username, string activationCode)
    {
        return await GetRequest($"api/v1/AccountActivation?userId={username}&activationCode={activationCode}");
    }

    public async Task<bool> ChangePassword(ChangePasswordValidate changePassword)
    {
        return await PostRequest("api/v1/ChangePassword", changePassword);
    }

    /// <summary>
    /// Reads the response body as a plain string rather than a typed object.
    /// </summary>
    public async Task<string> SignatureURL(EDeliveryView eDeliveryView)
    {
        return await PostRequestToString("api/v1/SignatureURL", eDeliveryView);
    }

    /// <summary>
    /// The request uses both username and clientId, but the cached ContactSummary is found by type
    /// alone. OwnerContactUpdate is the only method here that clears it.
    /// </summary>
    public async Task<ContactSummary> OwnerContact(string clientId, string username)
    {
        if (!await DataCache.ExistsAsync<ContactSummary>())
        {
            var model = await GetRequestToObject<ContactSummary>($"api/v1/OwnerContact?username={username}&clientId={clientId}");
            await DataCache.AddOrUpdateAsync(model);
        }
        return await DataCache.GetAsync<ContactSummary>();
    }

    public async Task<bool> OwnerContactUpdate(ContactSummaryValidate contactSummaryValidate)
    {
        // Removes the entry before posting, so the next OwnerContact call fetches again even if
        // this post fails.
        await DataCache.RemoveAsync<ContactSummary>();
        return await PostRequest("api/v1/OwnerContactUpdate", contactSummaryValidate);
    }

    /// <summary>
    /// Upsell options are fetched on every call; UpsellSelection posts the chosen option to the
    /// UpsellChoice route.
    /// </summary>
    public async Task<List<UpsellOption>> UpsellOptions(string policyId)
    {
        return await GetRequestToObject<List<UpsellOption>>($"api/v1/UpsellOptions?policyId={policyId}");
    }

    public async Task<bool> UpsellSelection(UpsellSelection upsellSelection)
    {
        return await PostRequest("api/v1/UpsellChoice", upsellSelection);
    }

    public async Task<PolicyDetail> PolicyDetail(string policyId)
    {
        return await GetRequestToObject<PolicyDetail>($"api/v1/PolicyDetail?policyId={policyId}");
    }

    /// <summary>
    /// Keeps one cached List&lt;PolicyDashboardDetail&gt; that grows as policies are requested,
    /// rather than one entry per policy. Example: the list holds A; a call for B finds no match,
    /// fetches B, appends it and stores [A, B]; a later call for A returns the stored A without a
    /// request. No method in this class removes this list, so stored details are not refreshed.
    /// </summary>
    public async Task<PolicyDashboardDetail> PolicyDashboardDetail(string policyId)
    {
        if (await DataCache.ExistsAsync<List<PolicyDashboardDetail>>())
        {
            var policies = await DataCache.GetAsync<List<PolicyDashboardDetail>>();
            // FirstOrDefault gives null when no item matches. In the else branch, First uses the
            // same predicate that just matched, so it finds the item.
            if (policies.FirstOrDefault(x => x.PolicyId == policyId) == null)
            {
                var contactInfo = await GetRequestToObject<PolicyDashboardDetail>($"api/v1/PolicyDetail/Dashboard?policyId={policyId}");
                policies.Add(contactInfo);
                // The appended list is written back so that the stored entry holds the new detail
                // for the next call.
                await DataCache.AddOrUpdateAsync(policies);
                return contactInfo;
            }
            else
                return policies.First(x => x.PolicyId == policyId);
        }
        else
        {
            // With no list cached yet, the fetched detail becomes the first item of a new
            // one-element list.
            var contactInfo = await GetRequestToObject<PolicyDashboardDetail>($"api/v1/PolicyDetail/Dashboard?policyId={policyId}");
            List<PolicyDashboardDetail> policies = [contactInfo];
            await DataCache.AddOrUpdateAsync(policies);
            return contactInfo;
        }
    }

    /// <summary>
    /// Posts the search criteria and reads back the matching users as a list. Each search is a
    /// fresh request.
    /// </summary>
    public async Task<List<IdentityStoreUser>> FindCustomer(IdentityStoreUser searchCriteria)
    {
        return await PostRequestToObject<List<IdentityStoreUser>, IdentityStoreUser>($"api/v1/DirectorySearch", searchCriteria);
    }

    /// <summary>
    /// The returned CymeTiaUser is the type that IsCymeTiaUserConnected and the update and save
    /// methods below take as input.
    /// </summary>
    public async Task<CymeTiaUser> GetLsAccessToken(string authCode, IAppUser norrivanLoggedInUser)
    {
        // The auth code and current user are wrapped in the private record above, and the response
        // is read as a CymeTiaUser.
        return await PostRequestToObject<CymeTiaUser, LSAuthCodeAuthUser>("api/v1/ValidateLSAccess", new LSAuthCodeAuthUser(
            authCode, norrivanLoggedInUser
        ));
    }

    public async Task<bool> IsCymeTiaUserConnected(CymeTiaUser cymeTiaUser)
    {
        // Reads the response body as a bool through PostRequestToObject. The methods below instead
        // return PostRequest's own bool.
        return await PostRequestToObject<bool, CymeTiaUser>("api/v1/GetIsUserConnected", cymeTiaUser);
    }

    /// <summary>
    /// UpdateLsNorrivanId, UpdateLsCymeTiaId, UpdateLsEstateGuruUser and SaveCymeTiaUser all post
    /// the whole CymeTiaUser; only the route differs between them.
    /// </summary>
    public async Task<bool> UpdateLsNorrivanId(CymeTiaUser cymeTiaUser)
    {
        return await PostRequest("api/v1/UpdateSBLIID", cymeTiaUser);
    }

    public async Task<bool> UpdateLsCymeTiaId(CymeTiaUser cymeTiaUser)
    {
        return await PostRequest("api/v1/UpdateCymeTiaId", cymeTiaUser);
    }

    public async Task<bool> UpdateLsEstateGuruUser(CymeTiaUser cymeTiaUser)
    {
        return await PostRequest("api/v1/UpdateEGUser", cymeTiaUser);
    }

    public async Task<bool> SaveCymeTiaUser(CymeTiaUser cymeTiaUser)
    {
        return await PostRequest("api/v1/UpsertLSUser", cymeTiaUser);
    }

    public async Task<CymeTiaUser> GetCymeTiaUser(string norrivanClientId, string cymeTiaUserId)
    {
        // The query keys here are snake_case, unlike the camelCase keys used elsewhere in this
        // class.
        return await GetRequestToObject<CymeTiaUser>($"api/v1/GetLSUser?norrivan_client_id={norrivanClientId}&cymetia_id={cymeTiaUserId}");
    }

    /// <summary>
    /// This nested record has no access modifier, so it is private to APIService. Its positional
    /// parameters become the Code and NorrivanLoggedInUser properties of the ValidateLSAccess body.
    /// </summary>
    record LSAuthCodeAuthUser(string Code, IAppUser NorrivanLoggedInUser)
    {
    }

    public async Task<PeopleDetails> AddPeople(AddPeopleRequest addPeopleRequest)
    {
        // Clears the cached recipient list before adding, so the next GetAllRecipients call
        // fetches again; the list is cleared even if the post fails.
        await DataCache.RemoveAsync<List<VaultItemShare>>();
        return await PostRequestToObject<PeopleDetails, AddPeopleRequest>($"api/v1/People/Add", addPeopleRequest);
    }

    public async Task<VaultItemShare> AddItemShare(AddItemShareRequest addItemShareRequest)
    {
        // AddItemShare, UpdateItemShare and DeleteItemShare leave the recipient cache untouched.
        // Only AddPeople clears it.
        return await PostRequestToObject<VaultItemShare, AddItemShareRequest>($"api/v1/ItemShare/Add", addItemShareRequest);
    }

    public async Task<FlagContainer> FeatureFlags()
    {
        if (!await DataCache.ExistsAsync<FlagContainer>())
        {
            // The endpoint is read as a bare string array. It is wrapped in a FlagContainer so the
            // cache entry has its own type for ExistsAsync and GetAsync to find. No method in this
            // class removes it.
            var model = await GetRequestToObject<string[]>($"api/public/v1/FeatureFlags");
            await DataCache.AddOrUpdateAsync(new FlagContainer { Flags = model});
        }
        return await DataCache.GetAsync<FlagContainer>();
    }

    /// <summary>
    /// Forms and messages are public reads fetched on every call. The company code is sent as the
    /// coid query value.
    /// </summary>
    public async Task<List<Form>> GetForms()
    {
        return await GetRequestToObject<List<Form>>($"api/public/v1/GetForms");
    }

    public async Task<Message> GetMessages(string companyCode)
    {
        return await GetRequestToObject<Message>($"api/public/v1/GetMessages?coid={companyCode}");
    }

    /// <summary>
    /// The vault item list is not cached, unlike the recipient list.
    /// </summary>
    public async Task<List<VaultItem>> GetVaultItemsAsync(string lsId)
    {
        return await GetRequestToObject<List<VaultItem>>($"api/v1/Vault/List?lsId={lsId}");
    }

    /// <summary>
    /// The caller builds the multipart body, which is passed unchanged to FormRequestToObject.
    /// </summary>
    public async Task<VaultItem> CreateVaultItem(MultipartFormDataContent content)
    {
        return await FormRequestToObject<VaultItem>("api/v1/Vault/Add", content);
    }

    public async Task<bool> DeleteVaultItem(string lsId, string externalId)
    {
        // Deletion is a GET with both ids in the query string, returning GetRequest's bool.
        return await GetRequest($"api/v1/Item/Delete?loggedInUserId={lsId}&itemExternalId={externalId}");
    }

    public async Task<IAPIResponse> DownloadVaultItem(string fileExtId, string cymeTiaUserId)
    {
        // Returns the raw IAPIResponse instead of a typed object, leaving the caller to read the
        // downloaded content.
        return await GetRequestToApiResponse($"api/v1/Vault/Download?fileExtId={fileExtId}&userId={cymeTiaUserId}");
    }

    public async Task<bool> UpdateItemShare(AddItemShareRequest itemShareRequest)
    {
        return await PostRequest($"api/v1/ItemShare/Update", itemShareRequest);
    }

    public async Task<bool> DeleteItemShare(ItemShareRequest itemShareRequest)
    {
        return await PostRequest($"api/v1/ItemShare/Delete", itemShareRequest);
    }

    /// <summary>
    /// Vault updates post the VaultItemDetails and do not touch any cache entry.
    /// </summary>
    public async Task<bool> UpdateVaultItem(VaultItemDetails item)
    {
        return await PostRequest($"api/v1/Vault/Update", item);
    }

    //List all recipients
    public async Task<List<VaultItemShare>> GetAllRecipients(string lsId)
    {
        // Cleared only by AddPeople. The lsId shapes the request but not the lookup, so any stored
        // list is returned.
        if (!await DataCache.ExistsAsync<List<VaultItemShare>>())
        {
            var model = await GetRequestToObject<List<VaultItemShare>>($"api/v1/People/RecipientList?lsid={lsId}");
            await DataCache.AddOrUpdateAsync(model);
        }
        return await DataCache.GetAsync<List<VaultItemShare>>();
    }

    public async Task<bool> ChangePaperlessSetting(ClientProcessingOption newChoice)
    {
        // ChangePaperlessSetting, ChangePrivacySetting and ChangeReminderSetting all clear the
        // List<ClientProcessingOption> cached by AllProcessingOptions, so its next call fetches
        // again.
        await DataCache.RemoveAsync<List<ClientProcessingOption>>();
        return await PostRequest($"api/v1/StorePaperlessOption", newChoice);
    }

    public async Task<ClientInquiries> PolicyClientInquiry(string policyId)
    {
        // A public route keyed by policyId rather than by GovId.
        return await GetRequestToObject<ClientInquiries>($"api/public/v1/ClientInquiry?policyId={policyId}");
    }

    public async Task<bool> ChangePrivacySetting(ClientProcessingOption newChoice)
    {
        await DataCache.RemoveAsync<List<ClientProcessingOption>>();
        return await PostRequest($"api/v1/Store/Privacy", newChoice);
    }
    /// <summary>
    /// Public
    /// </summary>
    public async Task<ClientProcessingOption> GetPrivacySettingExternal(string clientId)
    {
        // A public read that bypasses the cache, so it always asks the server.
        return await GetRequestToObject<ClientProcessingOption>($"api/public/v1/RetrievePrivacy?clientId={clientId}");
    }
    /// <summary>
    /// Public
    /// </summary>
    public async Task<bool> ChangePrivacySettingExternal(ClientProcessingOption newChoice)
    {
        // This public write does not clear the cached processing options; ChangePrivacySetting
        // does.
        return await PostRequest($"api/public/v1/Store/Privacy", newChoice);
    }

    public async Task<List<ClientProcessingOption>> AllProcessingOptions(string clientId)
    {
        // Stored until one of the three setting changes above removes it. The clientId is not part
        // of the lookup.
        if (!await DataCache.ExistsAsync<List<ClientProcessingOption>>())
        {
            var model = await GetRequestToObject<List<ClientProcessingOption>>($"api/v1/RetrieveOptions?clientId={clientId}");
            await DataCache.AddOrUpdateAsync(model);
        }
        return await DataCache.GetAsync<List<ClientProcessingOption>>();
    }

    public async Task<bool> ChangeReminderSetting(ClientProcessingOption newChoice)
    {
        await DataCache.RemoveAsync<List<ClientProcessingOption>>();
        return await PostRequest($"api/v1/StoreReminderOption", newChoice);
    }

    public async Task<List<CommunicationProcessingOption>> GetAllCommunicationOptions(CommunicationProcessingOption communicationProcessingOptionRequest)
    {
        // The request object is posted only when nothing is cached. Once a list is stored, later
        // calls return it whatever request is passed, until UpdateCommunicationOption clears it.
        if (!await DataCache.ExistsAsync<List<CommunicationProcessingOption>>())
        {
            var model = await PostRequestToObject<List<CommunicationProcessingOption>, CommunicationProcessingOption>($"api/v1/GetCommunicationOptions", communicationProcessingOptionRequest);
            await DataCache.AddOrUpdateAsync(model);
        }
        return await DataCache.GetAsync<List<CommunicationProcessingOption>>();
    }

    public async Task<bool> UpdateCommunicationOption(CommunicationProcessingOption communicationProcessingOptionRequest)
    {
        // Clears the communication options before posting, so the next GetAllCommunicationOptions
        // call posts its request again.
        await DataCache.RemoveAsync<List<CommunicationProcessingOption>>();
        return await PostRequest($"api/v1/StoreCommunicationOption", communicationProcessingOptionRequest);
    }

    public async Task<List<UserDocuments>> GetDocuments(string clientId)
    {
        // Cached by type, and no method in this class clears the document list.
        if (!await DataCache.ExistsAsync<List<UserDocuments>>())
        {
            var model = await GetRequestToObject<List<UserDocuments>>($"api/v1/documents?clientId={clientId}");
            await DataCache.AddOrUpdateAsync(model);
        }
        return await DataCache.GetAsync<List<UserDocuments>>();
    }

    public async Task<IAPIResponse> ViewImage(string url)
    {
        // The argument is appended after the question mark exactly as given, so it must already be
        // a query string. For example, "a=1&b=2" becomes "api/v1/ViewDocuments?a=1&b=2".
        return await GetRequestToApiResponse("api/v1/ViewDocuments?" + url);
    }

    public async Task<ClientDocumentLS> AvailableLSDocuments(string clientId)
    {
        // Cached by type like the other reads. This class never clears ClientDocumentLS.
        if (!await DataCache.ExistsAsync<ClientDocumentLS>())
        {
            var model = await GetRequestToObject<ClientDocumentLS>($"api/v1/ClientDocumentsAvailable?clientId={clientId}");
            await DataCache.AddOrUpdateAsync(model);
        }
        return await DataCache.GetAsync<ClientDocumentLS>();
    }

    /// <summary>
    /// Public
    /// </summary>
    public async Task<WalletSessionData> CreateWalletSession(string EnrollmentId)
    {
        // A public route whose query key keeps the parameter's own capitalisation, EnrollmentId.
        return await GetRequestToObject<WalletSessionData>($"api/public/v1/CreateWalletSession?EnrollmentId={EnrollmentId}");
    }

    public async Task<PaymentData> ValidatePolicy(MakePaymentValidate MakePaymentData)
    {
        // Posts the payment details to the public verification route and reads back PaymentData.
        return await PostRequestToObject<PaymentData, MakePaymentValidate>("api/public/v1/VerifyPaymentInfo", MakePaymentData);
    }

    public async Task SendEmailMessage(SendEmailData MakePaymentData)
    {
        // The helper's result is awaited but not returned, so the task completes with no value.
        await PostRequest("api/public/v1/SendPaymentConfirmation", MakePaymentData);
    }

    public async Task<bool> ValidateDeathClaim(DeathClaimValidate deathClaimData)
    {
        return await PostRequest("api/public/v1/ProcessDeathClaim", deathClaimData);
    }

    /// <summary>
    /// This is an explicit interface implementation, callable only through an IAPIService
    /// reference. It posts to the same ProcessDeathClaim route as ValidateDeathClaim.
    /// </summary>
    async Task<bool> IAPIService.SubmitDeathClaim(DeathClaimValidate deathClaimData)
    {
        return await PostRequest("api/public/v1/ProcessDeathClaim", deathClaimData);
    }


    /// <summary>
    /// The key is passed straight through as the key query value.
    /// </summary>
    public async Task<ExternalCodesData> GetExternalCodes(string key)
    {
        return await GetRequestToObject<ExternalCodesData>($"api/public/v1/GetExternalCodes?key={key}");
    }

    public async Task<bool> WriteIRNote(IRNote iRNote)
    {
        return await PostRequest("api/v1/WriteIRNote", iRNote);
    }

    /// <summary>
    /// The policy detail reads down to GetPolicyAccept are uncached GETs, each with its ids in the
    /// query.
    /// </summary>
    public async Task<PolicyDetails> AnnuityPolicyDetail(string policyId)
    {
        return await GetRequestToObject<PolicyDetails>($"api/v1/AnnuityPolicyDetail?policyId={policyId}");
    }
    public async Task<FullPolicyDetail> FullPolicyDetail(string policyId, string clientId)
    {
        return await GetRequestToObject<FullPolicyDetail>($"api/v1/FullPolicyDetail?policyId={policyId}&clientId={clientId}");
    }
    public async Task<PaymentInformation> GetPaymentInformation(string policyId)
    {
        return await GetRequestToObject<PaymentInformation>($"api/v1/PaymentInformation?policyId={policyId}");
    }
    public async Task<PeopleInformation> GetPeopleInformation(string policyId)
    {
        return await GetRequestToObject<PeopleInformation>($"api/v1/PeopleInformation?policyId={policyId}");
    }
    public async Task<PolicyBankInfo> GetBankingInformation(string policyId)
    {
        return await GetRequestToObject<PolicyBankInfo>($"api/v1/BankingInformation?policyId={policyId}");
    }
    public async Task<DividendInformation> GetDividendInformation(string policyId)
    {
        return await GetRequestToObject<DividendInformation>($"api/v1/DividendInformation?policyId={policyId}");
    }
    public async Task<DocuSignOption> GetDocuSignOptionSelected(string envelopeId, string policyId)
    {
        return await GetRequestToObject<DocuSignOption>($"api/v1/GetPolicyDeliveryReceiptOption?envelopeId={envelopeId}&policyId={policyId}");
    }
    public async Task<List<RequirementDto>> GetPolicyRequirementList(string policyId)
    {
        return await GetRequestToObject<List<RequirementDto>>($"api/v1/PolicyRequirementList?policyId={policyId}");
    }
    public async Task<List<RequirementDto>> GetClientRequirementList(string clientId)
    {
        return await GetRequestToObject<List<RequirementDto>>($"api/v1/ClientRequirementList?clientId={clientId}");
    }
    public async Task<bool> UpdateRequirements(UpdateRequirement updateRequirement)
    {
        return await PostRequest("api/v1/UpdateRequirements", updateRequirement);
    }
    public async Task<PolicyAcceptDetails> GetPolicyAccept(string policyId)
    {
        return await GetRequestToObject<PolicyAcceptDetails>($"api/v1/GetPolicyAccept?policyId={policyId}");
    }

    /// <summary>
    /// Returns PostRequest's bool; nothing is read back.
    /// </summary>
    public async Task<bool> UpdateEDLVYRequirement(UpdateEDLVYRequirement updateRequirement)
    {
        return await PostRequest($"api/v1/UpdateEDLVYRequirement", updateRequirement);
    }

    public async Task<bool> CompletedDocument(string envelopeId, string policyId)
    {
        // A GET carries both ids and returns GetRequest's bool.
        return await GetRequest($"api/v1/CompletedDocument?envelopeId={envelopeId}&policyId={policyId}");
    }

    public async Task<string> SaveAcceptPolicyChoice(EdeliveryClientProcessingOption newChoice)
    {
        // Returns the response body as a string rather than a bool.
        return await PostRequestToString($"api/v1/SaveProcessingOptionsByPolicyId", newChoice);
    }
    public async Task<WalletData> CreditCardInfo(string clientId)
    {
        // Cached by type. No method in this class clears WalletData, so SaveCCEntrollment does not
        // refresh it.
        if (!await DataCache.ExistsAsync<WalletData>())
        {
            var model = await GetRequestToObject<WalletData>($"api/v1/CreditCardInfo?clientId={clientId}");
            await DataCache.AddOrUpdateAsync(model);
        }
        return await DataCache.GetAsync<WalletData>();
    }
    public async Task<PolicyData> GetPolicyData(string policyId)
    {
        return await GetRequestToObject<PolicyData>($"api/v1/GetPolicyData?policyId={policyId}");
    }

    public async Task<bool> GetUpsell(string policyId)
    {
        // The response body is read as a bool through GetRequestToObject, rather than through
        // GetRequest.
        return await GetRequestToObject<bool>($"api/v1/GetUpsell?policyId={policyId}");
    }

    public async Task<bool> UpdatePolicyBillMode(UpdatePolicy updatePolicy)
    {
        return await PostRequest($"api/v1/UpdatePolicyBillMode", updatePolicy);
    }

    public async Task<BankAcctList> GetBankAcctList(string clientId)
    {
        return await GetRequestToObject<BankAcctList>($"api/v1/GetBankAcctList?clientId={clientId}");
    }
    public async Task<bool> UpdateBank(UserBankDetail userBankDetail)
    {
        return await PostRequest("api/v1/UpdateBank", userBankDetail);
    }

    public async Task<bool> UpdateEFTBank(UserEFTBankDetail userBankDetail)
    {
        return await PostRequest("api/v1/UpdateEFTBank", userBankDetail);
    }

    public async Task<IpResponse> GetIpAddress()
    {
        return await GetRequestToObject<IpResponse>($"api/v1/GetIpAddress");
    }

    public async Task<bool> UpdateDEFTARequirement(string policyId)
    {
        // This update is issued as a GET and returns GetRequest's bool.
        return await GetRequest($"api/v1/UpdateDEFTARequirement?policyId={policyId}");
    }

    public async Task<BankData> GetBankLookUp(string routingNumber)
    {
        // The routing number is sent as the rNumber query value.
        return await GetRequestToObject<BankData>($"api/v1/CBankLookUp?rNumber={routingNumber}");
    }

    public async Task<PaymentInq> GetPaymentInqList(string clientId)
    {
        return await GetRequestToObject<PaymentInq>($"api/v1/GetPaymentInqList?clientId={clientId}");
    }

    public async Task<bool> CancelPayment(CancelPaymentRequest cancelPaymentRequest)
    {
        return await PostRequest($"api/v1/CancelPayment", cancelPaymentRequest);
    }

    public async Task<WalletEnrollment> SaveCCEntrollment(WalletEnrollment walletData)
    {
        // Posts the enrollment and reads back a WalletEnrollment of the same type.
        return await PostRequestToObject<WalletEnrollment, WalletEnrollment>($"api/v1/SaveCCEntrollment", walletData);
    }

    public async Task<bool> BillingUpdate(string policyId)
    {
        // The policy id string itself is the post body; no query value is added.
        return await PostRequest($"api/v1/CCBillingUpdate", policyId);
    }

    public async Task<PolicyCreditCardInfo> CreditCardInfoOnPolicy(string policyId)
    {
        return await GetRequestToObject<PolicyCreditCardInfo>($"api/v1/CreditCardInfoOnPolicy?policyId={policyId}");
    }

    public async Task<bool> SchedulePayment(SchedulePaymentRequest schedulePaymentRequest)
    {
        return await PostRequest($"api/v1/SchedulePayment", schedulePaymentRequest);
    }

    public async Task<string> SimpleMakePayment(SimpleMakePaymentRequest simpleMakePaymentRequest)
    {
        // Returns the response body as a string.
        return await PostRequestToString($"api/v1/SimpleMakePayment", simpleMakePaymentRequest);
    }
    /// <summary>
    /// Public
    /// </summary>
    public async Task<MobileAppDetail> GetMobileAppDetails()
    {
        // A public read with no cache step, fetched on every call.
        return await GetRequestToObject<MobileAppDetail>($"api/public/v1/MobileAppDetails");
    }
}//eoc
