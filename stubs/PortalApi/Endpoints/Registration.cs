// Stand-in for the portal backend Web API calls of registration, activation, username and password recovery (the e-mail/text it "sends" goes to this log) and change password.
using System.Security.Cryptography;
using System.Text.RegularExpressions;

namespace PortalApi.Endpoints;

public static class RegistrationEndpoints
{
    const int CodeLifetimeMinutes = 10;

    public static void MapRegistrationEndpoints(this WebApplication app)
    {
        var log = app.Services.GetRequiredService<ILoggerFactory>().CreateLogger("PortalApi.Registration");

        // Identity checks of username and password recovery: 400 when nothing matches, else where a code can be sent.
        app.MapPost("/api/public/v1/PortalVerificationIndividual", (PersonValidate body, Store store) =>
        {
            lock (store.Gate)
                return Contact(store, PersonUser(store, body.FirstName, body.LastName, body.SSNLastFour, body.PostalCode), body.Email, null);
        });

        app.MapPost("/api/public/v1/PortalVerificationCompany", (CompanyValidate body, Store store) =>
        {
            lock (store.Gate)
                return Contact(store, CompanyUser(store, body.CompanyName, body.TaxpayerID, body.PostalCode), body.Email, null);
        });

        app.MapPost("/api/public/v1/PortalVerificationUsername", (IdentityValidate body, Store store) =>
        {
            lock (store.Gate)
            {
                var user = store.FindUser(body.UserName);
                var client = user == null ? null : ClientOf(store, user);
                return Contact(store, client != null && Last4(client.GovId, body.SSNLastFour) ? user : null, body.Email, user?.Username);
            }
        });

        // "Sends" a new six-digit code to the user's e-mail or cell phone by writing it to this log.
        app.MapPost("/api/public/v1/PortalVerificationSendCode", (Portal2FvDto body, Store store) =>
        {
            lock (store.Gate)
            {
                var user = UserFor(store, body);
                var address = user == null ? null : body.VerificationMethod == TwoFaEnum.SMS ? ClientOf(store, user)?.Phone : user.Email;
                if (string.IsNullOrEmpty(address)) return Results.BadRequest();
                var code = RandomNumberGenerator.GetInt32(0, 1_000_000).ToString("D6");
                store.TwoFvCodes[user!.Username] = new TwoFvCode(code, DateTime.UtcNow.AddMinutes(CodeLifetimeMinutes));
                log.LogInformation("{Method} to {Address} for {Username}: your security code is {Code}", body.VerificationMethod, address, user.Username, code);
                return Results.Ok();
            }
        });

        // Checks the code sent last; a valid code answers the username too.
        app.MapPost("/api/public/v1/PortalVerificationConfirmCode", (Portal2FvDto body, Store store) =>
        {
            lock (store.Gate)
            {
                var user = UserFor(store, body);
                if (user == null) return Results.BadRequest();
                body.TwoFvHasExpired = store.TwoFvCodes.TryGetValue(user.Username, out var sent) && sent.ExpiresUtc <= DateTime.UtcNow;
                body.TwoFvValid = CodeValid(store, user, body.VerificationCd);
                if (body.TwoFvValid) body.Username = user.Username;
                return Results.Json(body);
            }
        });

        app.MapPost("/api/public/v1/PortalVerificationPasswordReset", (Portal2FvDto body, Store store) =>
        {
            lock (store.Gate)
            {
                var user = UserFor(store, body);
                if (user == null || !CodeValid(store, user, body.VerificationCd)) return Results.BadRequest();
                if (!PasswordOk(body.Password)) return Refuse("PC04001002");
                user.Password = body.Password;
                store.TwoFvCodes.TryRemove(user.Username, out _);
                return Results.Ok();
            }
        });

        // Registration: the policy's owner must match what was sent and have no sign-in yet (406 with the code the page reads).
        app.MapPost("/api/public/v1/RegistrationValidationIndividual", (PersonValidateRegistration body, Store store) =>
        {
            lock (store.Gate)
                return Refusal(OwnerCheck(store, body.PolicyID, PersonDetails(body.FirstName, body.LastName, body.SSNLastFour, body.PostalCode), out _));
        });

        app.MapPost("/api/public/v1/RegistrationValidationCompany", (CompanyValidateRegistration body, Store store) =>
        {
            lock (store.Gate)
                return Refusal(OwnerCheck(store, body.PolicyID, CompanyDetails(body.CompanyName, body.TaxpayerID, body.PostalCode), out _));
        });

        app.MapPost("/api/public/v1/RegistrationIndividual", (PersonRegistration body, Store store) =>
        {
            lock (store.Gate)
                return Register(store, log, OwnerCheck(store, body.PolicyID, PersonDetails(body.FirstName, body.LastName, body.SSNLastFour, body.PostalCode), out var client),
                    client, body.Username, body.Password, body.Email);
        });

        app.MapPost("/api/public/v1/RegistrationCompany", (CompanyRegistration body, Store store) =>
        {
            lock (store.Gate)
                return Register(store, log, OwnerCheck(store, body.PolicyID, CompanyDetails(body.CompanyName, body.TaxpayerID, body.PostalCode), out var client),
                    client, body.Username, body.Password, body.Email);
        });

        app.MapGet("/api/v1/AccountActivation", (string? userId, string? activationCode, Store store) =>
        {
            var user = store.FindUser(userId);
            if (user == null) return Results.BadRequest();
            lock (store.Gate)
            {
                if (user.PortalStatus == "LOCKED") return Refuse("PC03001002");
                if (user.PortalStatus != "NEW" || string.IsNullOrEmpty(activationCode) || user.ActivationCode != activationCode) return Refuse("PC03001001");
                user.PortalStatus = "ACTIVE";
                user.ActivationCode = "";
                return Results.Ok();
            }
        });

        // A wrong current password and a new one that breaks the rules both answer 406; a temporary (RESET) password is then replaced.
        app.MapPost("/api/v1/ChangePassword", (ChangePasswordValidate body, Store store) =>
        {
            var user = store.FindUser(body.Username);
            if (user == null) return Results.BadRequest();
            lock (store.Gate)
            {
                if (user.Password != body.OldPassword) return Refuse("PC04001001");
                if (!PasswordOk(body.NewPassword)) return Refuse("PC04001002");
                user.Password = body.NewPassword;
                if (user.PortalStatus == "RESET") user.PortalStatus = "ACTIVE";
                return Results.Ok();
            }
        });
    }

    static IResult Refuse(string code) => Results.Json(new { content = code }, statusCode: StatusCodes.Status406NotAcceptable);

    static IResult Refusal(string? code) => code == null ? Results.Ok() : Refuse(code);

    static bool Same(string? a, string? b) => string.Equals(a?.Trim(), b?.Trim(), StringComparison.OrdinalIgnoreCase);

    static string Digits(string? s) => new((s ?? "").Where(char.IsDigit).ToArray());

    static bool Last4(string govId, string? last4) => Digits(last4).Length == 4 && govId.EndsWith(Digits(last4));

    /// <summary>At least 8 characters with a digit, an upper and a lower case letter (the rule the pages state).</summary>
    static bool PasswordOk(string? p) => p != null && p.Length >= 8 && p.Any(char.IsDigit) && p.Any(char.IsUpper) && p.Any(char.IsLower);

    static ClientRecord? ClientOf(Store store, UserRecord user) => store.Data.Clients.FirstOrDefault(c => c.ClientId == user.ClientId && c.ClientId != "");

    static UserRecord? UserOf(Store store, ClientRecord? client) => client == null ? null : store.Data.Users.FirstOrDefault(u => u.ClientId == client.ClientId);

    static UserRecord? PersonUser(Store store, string? first, string? last, string? last4, string? zip) =>
        UserOf(store, store.Data.Clients.FirstOrDefault(c => c.ClientType == "Individual" && Same(c.FirstName, first) && Same(c.LastName, last) && Last4(c.GovId, last4) && Same(c.Zip, zip)));

    static UserRecord? CompanyUser(Store store, string? name, string? taxpayerId, string? zip) =>
        UserOf(store, store.Data.Clients.FirstOrDefault(c => c.ClientType != "Individual" && Same(c.CompanyName, name) && c.GovId == Digits(taxpayerId) && Same(c.Zip, zip)));

    /// <summary>The user a posted-back verification record names: by username (password reset) or by the person/company details (username recovery).</summary>
    static UserRecord? UserFor(Store store, Portal2FvDto dto)
    {
        if (!string.IsNullOrEmpty(dto.Username))
        {
            var user = store.FindUser(dto.Username);
            var client = user == null ? null : ClientOf(store, user);
            return client != null && Last4(client.GovId, dto.GovtIdLast4) ? user : null;
        }
        return !string.IsNullOrEmpty(dto.CompanyName)
            ? CompanyUser(store, dto.CompanyName, dto.GovtIdLast4, dto.PostalCode)
            : PersonUser(store, dto.FirstName, dto.LastName, dto.GovtIdLast4, dto.PostalCode);
    }

    static IResult Contact(Store store, UserRecord? user, string? email, string? username) =>
        user == null || !Same(user.Email, email)
            ? Results.BadRequest()
            : Results.Json(new Portal2FvDto { Username = username, Email = user.Email, CellPhone = ClientOf(store, user)?.Phone });

    static bool CodeValid(Store store, UserRecord user, string? code) =>
        store.TwoFvCodes.TryGetValue(user.Username, out var sent) && sent.ExpiresUtc > DateTime.UtcNow && sent.Code == code?.Trim();

    static Func<ClientRecord, string?> PersonDetails(string? first, string? last, string? last4, string? zip) => c =>
        !Same(c.FirstName, first) || !Same(c.LastName, last) ? "CS90169007"
        : !Last4(c.GovId, last4) ? "CS90169008"
        : !Same(c.Zip, zip) ? "CS90169006" : null;

    static Func<ClientRecord, string?> CompanyDetails(string? name, string? taxpayerId, string? zip) => c =>
        !Same(c.CompanyName, name) ? "CS90169007"
        : c.GovId != Digits(taxpayerId) ? "CS90169008"
        : !Same(c.Zip, zip) ? "CS90169006" : null;

    /// <summary>The error code for the policy's owner against what was sent, or null when the owner matches and has no sign-in yet.</summary>
    static string? OwnerCheck(Store store, string? policyId, Func<ClientRecord, string?> details, out ClientRecord? client)
    {
        var owner = store.Data.Policies.FirstOrDefault(kv => kv.Value.Any(p => Same(p.PolicyID, policyId))).Key;
        client = store.Data.Clients.FirstOrDefault(c => c.ClientId == owner);
        if (client == null) return "CS90169002";
        return details(client) ?? (UserOf(store, client) != null ? "PC01001006" : null);
    }

    /// <summary>Creates the NEW sign-in and "e-mails" its activation link to this log.</summary>
    static IResult Register(Store store, ILogger log, string? ownerCode, ClientRecord? client, string? username, string? password, string? email)
    {
        if (ownerCode != null) return Refuse(ownerCode);
        if (username == null || !Regex.IsMatch(username, "^[\\w\\d_\\.\\-]{7,11}[\\w\\d_\\-]{1}$")) return Refuse("PC02001001");
        if (store.FindUser(username) != null) return Refuse("PC02001002");
        if (!PasswordOk(password)) return Refuse("PC02001003");
        var user = new UserRecord
        {
            Id = "00u" + Store.NewId(8), Username = username, Password = password!, PortalStatus = "NEW", ClientId = client!.ClientId,
            FirstName = client.FirstName, LastName = client.LastName, Company = client.CompanyName, Email = email ?? "", Policyholder = true,
            ActivationCode = RandomNumberGenerator.GetInt32(0, 1_000_000).ToString("D6"),
        };
        store.Data.Users.Add(user);
        log.LogInformation("E-mail to {Email} for {Username}: activate your account at /Activation/{Code}", user.Email, user.Username, user.ActivationCode);
        return Results.Ok();
    }
}
