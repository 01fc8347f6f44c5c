// Stand-in for the portal backend's databases and Okta's user directory: one in-memory store seeded from Data/seed.json.
using System.Collections.Concurrent;
using System.Text.Json;

namespace PortalApi;

/// <summary>
/// Everything seed.json holds. To add a collection: add a property here and the same key (camelCase) to seed.json.
/// </summary>
public class SeedData
{
    public List<UserRecord> Users { get; set; } = new();
    public List<ClientRecord> Clients { get; set; } = new();
    /// <summary>Policy rows (as PolicyList returns them) keyed by the owner's NORRIVAN client id.</summary>
    public Dictionary<string, List<PolicySummary>> Policies { get; set; } = new();
    /// <summary>Names of the enabled feature flags.</summary>
    public List<string> FeatureFlags { get; set; } = new();
    /// <summary>Banner message keyed by company code (coid); no key means no banner.</summary>
    public Dictionary<string, Message> Messages { get; set; } = new();
    /// <summary>E-delivery state keyed by client id; a client with no entry has nothing pending.</summary>
    public Dictionary<string, EDeliveryDetails> EDelivery { get; set; } = new();
    public List<Endpoints.AgentRecord> Agents { get; set; } = new();
    /// <summary>Beneficiaries, insureds, premiums, values and agent of a policy, keyed by policy id.</summary>
    public Dictionary<string, Endpoints.PolicyRecord> PolicyRecords { get; set; } = new();
    /// <summary>Processing options (EBIL paperless, EBRN reminder, PRIV privacy) keyed by client id.</summary>
    public Dictionary<string, List<ClientProcessingOption>> ProcessingOptions { get; set; } = new();
    /// <summary>Policy documents the client may add to CymeTia, keyed by client id.</summary>
    public Dictionary<string, ClientDocumentLS> ClientDocumentsAvailable { get; set; } = new();
    /// <summary>Text-message (alert) choices keyed by client id, one per phone number and channel.</summary>
    public Dictionary<string, List<CommunicationProcessingOption>> CommunicationOptions { get; set; } = new();
    /// <summary>Countries, US states and Canadian provinces the address forms offer.</summary>
    public AddyOptions AddressOptions { get; set; } = new();
    /// <summary>"MA" for a policy that uses its owner's mailing address, keyed by policy id; no key means the home address ("PR").</summary>
    public Dictionary<string, string> PolicyAddressTypes { get; set; } = new();
    /// <summary>Documents and tax forms keyed by client id; each holds the text its file is made from.</summary>
    public Dictionary<string, List<DocumentRecord>> Documents { get; set; } = new();
    /// <summary>Code lists (GetExternalCodes) keyed by list name, e.g. "txrole".</summary>
    public Dictionary<string, List<ExternalCode>> ExternalCodes { get; set; } = new();
    /// <summary>Death claims filed through the public claim form.</summary>
    public List<DeathClaimValidate> DeathClaims { get; set; } = new();
    /// <summary>CymeTia's own accounts (its sign-in), each linked to a NORRIVAN client once connected.</summary>
    public List<CymeTiaAccount> CymeTiaAccounts { get; set; } = new();
    /// <summary>The backend's rows for linked CymeTia users (UpsertLSUser / GetLSUser).</summary>
    public List<LsUserRecord> LsUsers { get; set; } = new();
    /// <summary>Vault files and folders with their owner's CymeTia id (and a file's bytes).</summary>
    public List<VaultEntry> VaultItems { get; set; } = new();
    /// <summary>People a vault owner has saved to share with.</summary>
    public List<VaultPerson> VaultPeople { get; set; } = new();
    /// <summary>Which person may see which vault item, and when.</summary>
    public List<VaultShare> VaultShares { get; set; } = new();
    /// <summary>Policy detail keyed by policy id.</summary>
    public Dictionary<string, PolicyDetail> PolicyDetails { get; set; } = new();
    /// <summary>Coverage increases offered on delivery, keyed by policy id; PolicyUpsellAcceptCode holds the answer.</summary>
    public Dictionary<string, List<UpsellOption>> UpsellOptions { get; set; } = new();
    /// <summary>Envelope ids signed at the DocuSign stand-in.</summary>
    public List<string> SignedEnvelopes { get; set; } = new();
    /// <summary>The accept or decline answer of a signed policy, keyed by policy id.</summary>
    public Dictionary<string, EdeliveryClientProcessingOption> PolicyAcceptChoices { get; set; } = new();
    /// <summary>Decline reason codes that mean the policy is redated and reissued.</summary>
    public List<string> RedateDeclineReasons { get; set; } = new();
    /// <summary>Requirements keyed by policy id.</summary>
    public Dictionary<string, List<RequirementDto>> Requirements { get; set; } = new();
    /// <summary>IR notes written on policies.</summary>
    public List<IRNote> IRNotes { get; set; } = new();
    /// <summary>The public forms catalogue.</summary>
    public List<Form> Forms { get; set; } = new();
    /// <summary>OneInc wallets keyed by client id (a client without one gets an empty wallet on first read).</summary>
    public Dictionary<string, WalletData> Wallets { get; set; } = new();
    /// <summary>EFT bank accounts and the policies drawing on them, keyed by client id.</summary>
    public Dictionary<string, BankAcctList> BankAccounts { get; set; } = new();
    /// <summary>Bank name by routing number (the routing-number look-up).</summary>
    public Dictionary<string, string> Banks { get; set; } = new();
    /// <summary>Billing-confirmation data of a newly issued policy, keyed by policy id.</summary>
    public Dictionary<string, PolicyData> PolicyData { get; set; } = new();
    /// <summary>Ids of the policies whose owner accepted an upsell on delivery.</summary>
    public List<string> Upsells { get; set; } = new();
    /// <summary>Scheduled (pending) payments keyed by client id.</summary>
    public Dictionary<string, PaymentInq> PendingPayments { get; set; } = new();
}

/// <summary>A client's document as the document store keeps it: the listed row plus its id and the text of its file.</summary>
public class DocumentRecord : UserDocuments
{
    public string Id { get; set; } = "";
    public string Text { get; set; } = "";
}

/// <summary>A portal sign-in (an Okta user with the portal's profile attributes).</summary>
public class UserRecord
{
    /// <summary>Okta user id: the token's sub.</summary>
    public string Id { get; set; } = "";
    public string Username { get; set; } = "";
    public string Password { get; set; } = "";
    /// <summary>ACTIVE, NEW, LOCKED, CANCELLED or RESET.</summary>
    public string PortalStatus { get; set; } = "ACTIVE";
    public string ClientId { get; set; } = "";
    public string FirstName { get; set; } = "";
    public string LastName { get; set; } = "";
    public string Company { get; set; } = "";
    public string Email { get; set; } = "";
    public bool Policyholder { get; set; }
    public bool CustomerService { get; set; }
    public bool ApplicationAdmin { get; set; }
    public string CymeTiaId { get; set; } = "";
    public bool Jaltabex { get; set; }
    /// <summary>Code a NEW user enters on the Activation page.</summary>
    public string ActivationCode { get; set; } = "";
}

/// <summary>A NORRIVAN client (person or company) as the policy system knows it.</summary>
public class ClientRecord
{
    public string ClientId { get; set; } = "";
    /// <summary>"Individual" or "Company".</summary>
    public string ClientType { get; set; } = "Individual";
    public string FirstName { get; set; } = "";
    public string LastName { get; set; } = "";
    public string CompanyName { get; set; } = "";
    /// <summary>SSN for a person, TIN for a company (digits only).</summary>
    public string GovId { get; set; } = "";
    public DateTime? DateOfBirth { get; set; }
    public string Email { get; set; } = "";
    public string Phone { get; set; } = "";
    public string AddressLine1 { get; set; } = "";
    public string City { get; set; } = "";
    public string State { get; set; } = "";
    public string Zip { get; set; } = "";
    public string AddressLine2 { get; set; } = "";
    public string Country { get; set; } = "US";
    /// <summary>The contact phones besides Phone, which is the cell phone.</summary>
    public string HomePhone { get; set; } = "";
    public string BusinessPhone { get; set; } = "";
    /// <summary>A mailing address apart from the home address, or null.</summary>
    public Address? MailingAddress { get; set; }
}

/// <summary>A sign-in session at the Okta stand-in (its cookie).</summary>
public record OktaSession(string Sid, string Username);

/// <summary>An authorization code waiting to be exchanged.</summary>
public record AuthCode(string Code, string Username, string Sid, string ClientId, string RedirectUri,
    string CodeChallenge, string? Nonce, string Scope, DateTime ExpiresUtc);

/// <summary>An access token the Okta stand-in issued; the backend accepts it until it expires or its session ends.</summary>
public record AccessToken(string Token, string Username, string Sid, DateTime ExpiresUtc);

/// <summary>A two-factor security code "sent" to a user (written to the stand-in's log).</summary>
public record TwoFvCode(string Code, DateTime ExpiresUtc);

public class Store
{
    public static readonly JsonSerializerOptions Json = new(JsonSerializerDefaults.Web) { ReadCommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };

    /// <summary>The seeded collections. Take <see cref="Gate"/> while changing them.</summary>
    public SeedData Data { get; }
    public object Gate { get; } = new();

    public ConcurrentDictionary<string, OktaSession> Sessions { get; } = new();
    public ConcurrentDictionary<string, AuthCode> Codes { get; } = new();
    public ConcurrentDictionary<string, AccessToken> Tokens { get; } = new();
    /// <summary>The last two-factor code sent, keyed by username.</summary>
    public ConcurrentDictionary<string, TwoFvCode> TwoFvCodes { get; } = new(StringComparer.OrdinalIgnoreCase);

    /// <summary>OneInc wallet sessions: session id → the enrollment id it was opened for ("" for a guest).</summary>
    public ConcurrentDictionary<string, string> WalletSessions { get; } = new();
    /// <summary>Payment confirmation e-mails sent.</summary>
    public ConcurrentQueue<SendEmailData> SentEmails { get; } = new();
    /// <summary>A charge through the backend answers unpaid unless a test sets this.</summary>
    public bool ApprovePayments { get; set; }

    public Store(string seedFile)
    {
        Data = JsonSerializer.Deserialize<SeedData>(File.ReadAllText(seedFile), Json)
               ?? throw new InvalidOperationException($"Seed file {seedFile} is empty");
    }

    public UserRecord? FindUser(string? username)
    {
        if (string.IsNullOrWhiteSpace(username)) return null;
        lock (Gate)
            return Data.Users.FirstOrDefault(u => string.Equals(u.Username, username.Trim(), StringComparison.OrdinalIgnoreCase));
    }

    public UserRecord? CheckPassword(string? username, string? password)
    {
        var user = FindUser(username);
        return user != null && user.Password == password ? user : null;
    }

    /// <summary>The user behind a live access token, or null.</summary>
    public UserRecord? UserForToken(string? token)
    {
        if (string.IsNullOrEmpty(token) || !Tokens.TryGetValue(token, out var t)) return null;
        if (t.ExpiresUtc <= DateTime.UtcNow)
        {
            Tokens.TryRemove(token, out _);
            return null;
        }
        return FindUser(t.Username);
    }

    /// <summary>Ends an Okta session and every access token issued in it.</summary>
    public void EndSession(string sid)
    {
        Sessions.TryRemove(sid, out _);
        foreach (var t in Tokens.Values.Where(t => t.Sid == sid).ToList())
            Tokens.TryRemove(t.Token, out _);
    }

    public static string NewId(int bytes = 32) =>
        Base64Url(System.Security.Cryptography.RandomNumberGenerator.GetBytes(bytes));

    public static string Base64Url(byte[] data) =>
        Convert.ToBase64String(data).TrimEnd('=').Replace('+', '-').Replace('/', '_');
}
