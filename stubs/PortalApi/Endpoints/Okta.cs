// Stand-in for the Okta authorization server (authority <host>/oauth2/default): discovery, authorize with a sign-in form, token, keys, userinfo, logout.
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace PortalApi.Endpoints;

/// <summary>The RSA key the id tokens are signed with; made at start, published at v1/keys.</summary>
public class OktaKeys
{
    /// <summary>
    /// The key pair is new on each start and never rotated, so an id token from an earlier run
    /// fails to verify here; Okta keeps its signing keys across restarts and rotates them.
    /// </summary>
    readonly RSA rsa = RSA.Create(2048);
    public string Kid { get; } = Store.NewId(8);

    public object Jwks()
    {
        var p = rsa.ExportParameters(false);
        return new { keys = new[] { new { kty = "RSA", use = "sig", alg = "RS256", kid = Kid, n = Store.Base64Url(p.Modulus!), e = Store.Base64Url(p.Exponent!) } } };
    }

    public string Sign(Dictionary<string, object?> payload)
    {
        var header = Store.Base64Url(JsonSerializer.SerializeToUtf8Bytes(new { alg = "RS256", kid = Kid, typ = "JWT" }));
        var body = Store.Base64Url(JsonSerializer.SerializeToUtf8Bytes(payload));
        var sig = rsa.SignData(Encoding.ASCII.GetBytes(header + "." + body), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        return header + "." + body + "." + Store.Base64Url(sig);
    }

    /// <summary>The payload of a JWT this key signed (expired or not), or null.</summary>
    public JsonElement? Read(string? jwt)
    {
        var parts = jwt?.Split('.');
        if (parts is not { Length: 3 }) return null;
        try
        {
            var ok = rsa.VerifyData(Encoding.ASCII.GetBytes(parts[0] + "." + parts[1]), FromBase64Url(parts[2]),
                HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            return ok ? JsonSerializer.Deserialize<JsonElement>(FromBase64Url(parts[1])) : null;
        }
        catch (FormatException) { return null; }
        catch (JsonException) { return null; }
    }

    static byte[] FromBase64Url(string s)
    {
        s = s.Replace('-', '+').Replace('_', '/');
        return Convert.FromBase64String(s.PadRight(s.Length + (4 - s.Length % 4) % 4, '='));
    }
}

public static class OktaEndpoints
{
    const string Prefix = "/oauth2/default";
    const string SessionCookie = "okta_stub_sid";
    const int TokenLifetimeSeconds = 3600;

    public static void MapOktaEndpoints(this WebApplication app)
    {
        var clientId = app.Configuration["Okta:ClientId"] ?? "norrivan-portal";
        var siteOrigin = (app.Configuration["SiteOrigin"] ?? "http://localhost:5000").TrimEnd('/');
        // Any address at or under siteOrigin counts as registered, for both redirect_uri and
        // post_logout_redirect_uri; Okta accepts only the redirect URIs registered for the app,
        // matched exactly.
        bool OnSite(string? uri) => uri != null && (uri == siteOrigin || uri.StartsWith(siteOrigin + "/", StringComparison.Ordinal));

        var g = app.MapGroup(Prefix);

        g.MapGet("/.well-known/openid-configuration", (HttpRequest req) =>
        {
            var iss = Issuer(req);
            // Lists only the code flow with S256 PKCE, the authorization_code grant and no client
            // authentication; a real Okta authorization server also advertises other response
            // types, grant types, scopes and token endpoint auth methods.
            return Results.Json(new Dictionary<string, object>
            {
                ["issuer"] = iss,
                ["authorization_endpoint"] = iss + "/v1/authorize",
                ["token_endpoint"] = iss + "/v1/token",
                ["userinfo_endpoint"] = iss + "/v1/userinfo",
                ["jwks_uri"] = iss + "/v1/keys",
                ["end_session_endpoint"] = iss + "/v1/logout",
                ["response_types_supported"] = new[] { "code" },
                ["response_modes_supported"] = new[] { "query", "fragment" },
                ["grant_types_supported"] = new[] { "authorization_code" },
                ["code_challenge_methods_supported"] = new[] { "S256" },
                ["id_token_signing_alg_values_supported"] = new[] { "RS256" },
                ["subject_types_supported"] = new[] { "public" },
                ["scopes_supported"] = new[] { "openid", "profile", "email" },
                ["token_endpoint_auth_methods_supported"] = new[] { "none" },
                ["claims_supported"] = new[] { "iss", "aud", "sub", "iat", "exp", "nonce", "sid", "preferred_username", "given_name", "family_name", "name", "email",
                    "company", "norrivanClientId", "portalStatus", "cymeTiaId", "jaltabexIND", "GroupPolicyholder", "GroupCustomerService", "GroupApplicationAdmin" },
            });
        });

        g.MapGet("/v1/keys", (OktaKeys keys) => Results.Json(keys.Jwks()));

        // Authorization-code flow with PKCE. GET shows the form (or answers at once for a live session / prompt=none);
        // POST checks the form's username and password against the store's users.
        g.MapMethods("/v1/authorize", new[] { "GET", "POST" }, async (HttpContext ctx, Store store) =>
        {
            var isPost = HttpMethods.IsPost(ctx.Request.Method);
            var p = isPost && ctx.Request.HasFormContentType
                ? (await ctx.Request.ReadFormAsync()).ToDictionary(kv => kv.Key, kv => kv.Value.ToString())
                : ctx.Request.Query.ToDictionary(kv => kv.Key, kv => kv.Value.ToString());
            string P(string k) => p.TryGetValue(k, out var v) ? v : "";

            if (P("client_id") != clientId) return Results.BadRequest($"Unknown client_id '{P("client_id")}'.");
            if (!OnSite(P("redirect_uri"))) return Results.BadRequest($"redirect_uri '{P("redirect_uri")}' is not registered for this client.");

            IResult Back(params (string k, string? v)[] values)
            {
                var sep = P("response_mode") == "fragment" ? "#" : (P("redirect_uri").Contains('?') ? "&" : "?");
                var q = string.Join("&", values.Append((k: "state", v: (string?)P("state"))).Where(x => !string.IsNullOrEmpty(x.v))
                    .Select(x => x.k + "=" + Uri.EscapeDataString(x.v!)));
                return Results.Redirect(P("redirect_uri") + sep + q);
            }
            if (P("response_type") != "code") return Back(("error", "unsupported_response_type"));
            if (string.IsNullOrEmpty(P("code_challenge")) || P("code_challenge_method") != "S256")
                return Back(("error", "invalid_request"), ("error_description", "PKCE with code_challenge_method=S256 is required"));
            if (!P("scope").Split(' ').Contains("openid")) return Back(("error", "invalid_scope"), ("error_description", "The openid scope is required"));

            IResult IssueCode(string username, string sid)
            {
                var code = Store.NewId();
                store.Codes[code] = new AuthCode(code, username, sid, P("client_id"), P("redirect_uri"), P("code_challenge"),
                    string.IsNullOrEmpty(P("nonce")) ? null : P("nonce"), P("scope"), DateTime.UtcNow.AddMinutes(5));
                return Back(("code", code));
            }

            if (!isPost)
            {
                var cookie = ctx.Request.Cookies[SessionCookie];
                if (P("prompt") != "login" && cookie != null && store.Sessions.TryGetValue(cookie, out var live) && store.FindUser(live.Username) != null)
                    return IssueCode(live.Username, live.Sid);
                if (P("prompt") == "none") return Back(("error", "login_required"));
                return SignInForm(p, null, 200);
            }

            // Only the username and password are checked here, with no MFA or other sign-on policy
            // step of the kind Okta can apply.
            var user = store.CheckPassword(P("username"), P("password"));
            if (user == null) return SignInForm(p, "Sign-in failed: the username or password is not right.", 401);

            var session = new OktaSession(Store.NewId(16), user.Username);
            store.Sessions[session.Sid] = session;
            ctx.Response.Cookies.Append(SessionCookie, session.Sid, new CookieOptions { HttpOnly = true, SameSite = SameSiteMode.Lax, Path = Prefix });
            return IssueCode(user.Username, session.Sid);
        }).DisableAntiforgery();

        g.MapPost("/v1/token", async (HttpContext ctx, Store store, OktaKeys keys) =>
        {
            if (!ctx.Request.HasFormContentType) return TokenError("invalid_request", "The body must be form-encoded.");
            var f = await ctx.Request.ReadFormAsync();
            // Okta also serves refresh_token and other grants; this stub answers only the code
            // exchange and never returns a refresh token.
            if (f["grant_type"] != "authorization_code") return TokenError("unsupported_grant_type", "Only authorization_code is served.");
            if (!store.Codes.TryRemove(f["code"].ToString(), out var code) || code.ExpiresUtc < DateTime.UtcNow)
                return TokenError("invalid_grant", "The authorization code is invalid or has expired.");
            if (f["client_id"] != code.ClientId) return TokenError("invalid_client", "client_id does not match the code.");
            if (f["redirect_uri"] != code.RedirectUri) return TokenError("invalid_grant", "redirect_uri does not match the code.");
            var verifier = f["code_verifier"].ToString();
            if (string.IsNullOrEmpty(verifier) || Store.Base64Url(SHA256.HashData(Encoding.ASCII.GetBytes(verifier))) != code.CodeChallenge)
                return TokenError("invalid_grant", "PKCE verification failed.");
            var user = store.FindUser(code.Username);
            if (user == null || !store.Sessions.ContainsKey(code.Sid)) return TokenError("invalid_grant", "The session has ended.");

            var now = DateTimeOffset.UtcNow;
            // The access token is a random opaque string kept in the store and good only at this
            // stub's userinfo; Okta's custom authorization servers issue signed JWT access tokens.
            var access = new AccessToken(Store.NewId(), user.Username, code.Sid, now.UtcDateTime.AddSeconds(TokenLifetimeSeconds));
            store.Tokens[access.Token] = access;

            var payload = new Dictionary<string, object?>
            {
                ["iss"] = Issuer(ctx.Request),
                ["aud"] = code.ClientId,
                ["iat"] = now.ToUnixTimeSeconds(),
                ["exp"] = now.ToUnixTimeSeconds() + TokenLifetimeSeconds,
                ["auth_time"] = now.ToUnixTimeSeconds(),
                ["sid"] = code.Sid,
                ["at_hash"] = Store.Base64Url(SHA256.HashData(Encoding.ASCII.GetBytes(access.Token))[..16]),
            };
            if (code.Nonce != null) payload["nonce"] = code.Nonce;
            foreach (var kv in UserClaims(user)) payload[kv.Key] = kv.Value;

            ctx.Response.Headers.CacheControl = "no-store";
            return Results.Json(new
            {
                token_type = "Bearer",
                access_token = access.Token,
                id_token = keys.Sign(payload),
                expires_in = TokenLifetimeSeconds,
                scope = code.Scope,
            });
        }).DisableAntiforgery();

        g.MapMethods("/v1/userinfo", new[] { "GET", "POST" }, (HttpContext ctx, Store store) =>
        {
            var header = ctx.Request.Headers.Authorization.ToString();
            var token = header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? header[7..].Trim() : null;
            var user = store.UserForToken(token);
            if (user == null)
            {
                ctx.Response.Headers.WWWAuthenticate = "Bearer error=\"invalid_token\"";
                return Results.Unauthorized();
            }
            // Every claim of the user is returned, whatever scopes were granted; Okta's userinfo
            // gives only the claims of the granted scopes.
            return Results.Json(UserClaims(user));
        }).DisableAntiforgery();

        // End-session: forgets the Okta session (from id_token_hint, else the cookie) and its access tokens.
        g.MapMethods("/v1/logout", new[] { "GET", "POST" }, async (HttpContext ctx, Store store, OktaKeys keys) =>
        {
            var p = HttpMethods.IsPost(ctx.Request.Method) && ctx.Request.HasFormContentType
                ? (await ctx.Request.ReadFormAsync()).ToDictionary(kv => kv.Key, kv => kv.Value.ToString())
                : ctx.Request.Query.ToDictionary(kv => kv.Key, kv => kv.Value.ToString());
            string P(string k) => p.TryGetValue(k, out var v) ? v : "";

            var hint = keys.Read(P("id_token_hint"));
            if (hint is { } h && h.TryGetProperty("sid", out var sid) && sid.GetString() is { } s) store.EndSession(s);
            if (ctx.Request.Cookies[SessionCookie] is { } c) store.EndSession(c);
            ctx.Response.Cookies.Delete(SessionCookie, new CookieOptions { Path = Prefix });

            var back = P("post_logout_redirect_uri");
            if (OnSite(back))
            {
                var state = P("state");
                return Results.Redirect(string.IsNullOrEmpty(state) ? back : back + (back.Contains('?') ? "&" : "?") + "state=" + Uri.EscapeDataString(state));
            }
            return Results.Content(Page("Signed out", "<p id=\"signed-out\">You are signed out.</p>"), "text/html");
        }).DisableAntiforgery();
    }

    static string Issuer(HttpRequest req) => $"{req.Scheme}://{req.Host}{Prefix}";

    /// <summary>The user's claims as the id token and userinfo carry them (names from ClaimName.cs; group flags as "true"/"false").</summary>
    public static Dictionary<string, object> UserClaims(UserRecord u)
    {
        var c = new Dictionary<string, object>
        {
            ["sub"] = u.Id,
            ["preferred_username"] = u.Username,
            ["name"] = $"{u.FirstName} {u.LastName}".Trim(),
            ["portalStatus"] = u.PortalStatus,
            ["jaltabexIND"] = Flag(u.Jaltabex),
            ["GroupPolicyholder"] = Flag(u.Policyholder),
            ["GroupCustomerService"] = Flag(u.CustomerService),
            ["GroupApplicationAdmin"] = Flag(u.ApplicationAdmin),
        };
        void Opt(string k, string v) { if (!string.IsNullOrEmpty(v)) c[k] = v; }
        Opt("given_name", u.FirstName);
        Opt("family_name", u.LastName);
        Opt("email", u.Email);
        Opt("company", u.Company);
        Opt("norrivanClientId", u.ClientId);
        Opt("cymeTiaId", u.CymeTiaId);
        return c;
    }

    static string Flag(bool b) => b ? "true" : "false";

    static IResult TokenError(string error, string description) =>
        Results.Json(new { error, error_description = description }, statusCode: 400);

    static IResult SignInForm(Dictionary<string, string> p, string? error, int status)
    {
        var hidden = new StringBuilder();
        foreach (var k in new[] { "client_id", "redirect_uri", "response_type", "response_mode", "scope", "state", "nonce", "code_challenge", "code_challenge_method" })
            if (p.TryGetValue(k, out var v))
                hidden.Append($"<input type=\"hidden\" name=\"{k}\" value=\"{WebUtility.HtmlEncode(v)}\">\n");
        var username = p.TryGetValue("username", out var un) ? un : p.GetValueOrDefault("login_hint", "");
        var body = $"""
            <h1>Sign in to myNORRIVAN</h1>
            {(error == null ? "" : $"<p id=\"error\" role=\"alert\" style=\"color:#b00\">{WebUtility.HtmlEncode(error)}</p>")}
            <form method="post" action="{Prefix}/v1/authorize">
            {hidden}<p><label for="username">Username</label><br><input id="username" name="username" autocomplete="username" value="{WebUtility.HtmlEncode(username)}" required></p>
            <p><label for="password">Password</label><br><input id="password" name="password" type="password" autocomplete="current-password" required></p>
            <p><button id="signin" type="submit">Sign in</button></p>
            </form>
            """;
        return Results.Content(Page("Sign in", body), "text/html", Encoding.UTF8, status);
    }

    static string Page(string title, string body) =>
        $"<!DOCTYPE html><html lang=\"en\"><head><meta charset=\"utf-8\"><title>{title}</title></head>" +
        $"<body style=\"font-family:sans-serif;max-width:24em;margin:3em auto\">{body}</body></html>";
}
