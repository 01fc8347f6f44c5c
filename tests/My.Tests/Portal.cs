/*
 * Hosts the backend in-process with WebApplicationFactory and builds bUnit contexts whose portal
 * services, named HttpClient and authentication match a signed-in or signed-out browser. SignIn
 * runs the backend's authorization-code flow with PKCE as a browser would and turns the returned
 * ID token into a ClaimsPrincipal. Context then hands the access token to the HTTP pipeline and
 * the principal to the authentication state. Test classes take one Portal as a class fixture, and
 * disposing it shuts the host down.
 */
using System.Net;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using Bunit;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using My.Norrivan;

namespace My.Tests;

/// <summary>
/// The stand-in backend hosted in-process, and bUnit contexts wired the way Program.cs wires the
/// site, with the HttpClient pointed at it. Signing in goes through the stand-in's own OIDC flow.
/// </summary>
public class Portal : IDisposable
{
    /// <summary>
    /// Created lazily: the host starts when Server or Services is first used.
    /// </summary>
    public WebApplicationFactory<PortalApi.Store> Api { get; } = new();

    /// <summary>
    /// Resolved from the host's services on each access; tests read and change this store directly.
    /// </summary>
    public PortalApi.Store Store => Api.Services.GetRequiredService<PortalApi.Store>();

    public BunitContext Context(SignedIn? user = null)
    {
        // This property is static, so the setting applies to every bUnit context in the process,
        // not just this one.
        BunitContext.DefaultWaitTimeout = TimeSpan.FromSeconds(20);
        var ctx = new BunitContext();
        // Loose mode returns defaults for JS calls that have no setup instead of throwing.
        ctx.JSInterop.Mode = JSRuntimeMode.Loose;
        // Drops bUnit's placeholder authorization registrations so they don't take the place of
        // the ones added below.
        foreach (var placeholder in ctx.Services.Where(d => d.ImplementationType?.Namespace == "Bunit.TestDoubles" && d.ServiceType.Namespace.StartsWith("Microsoft.AspNetCore.Authorization")).ToList())
        {
            ctx.Services.Remove(placeholder);
        }
        var configuration = new ConfigurationBuilder().AddJsonFile(Path.Combine(AppContext.BaseDirectory, "appsettings.json")).Build();
        ctx.Services.AddPortalServices(configuration);
        // The named client's primary handler is the test server's in-memory handler, so API calls
        // never leave the process.
        ctx.Services.AddHttpClient("PortalApi").ConfigurePrimaryHttpMessageHandler(() => Api.Server.CreateHandler());
        // A null token, meaning signed out, makes the provider report RequiresRedirect, which
        // surfaces as AccessTokenNotAvailableException when a page calls a protected API.
        ctx.Services.AddSingleton<IAccessTokenProvider>(new TokenProvider(user?.AccessToken));
        // Without a user the principal's identity has no authentication type, so it counts as
        // unauthenticated.
        ctx.Services.AddSingleton<AuthenticationStateProvider>(new FixedAuthenticationState(user?.Principal ?? new ClaimsPrincipal(new ClaimsIdentity())));
        ctx.Services.AddCascadingAuthenticationState();
        return ctx;
    }

    /// <summary>Signs in at the stand-in's authorize form and exchanges the code, as the browser does.</summary>
    public async Task<SignedIn> SignIn(string username, string password = "Password1!")
    {
        // No auto-redirect, so the 302 carrying the code stays readable; no cookies, so each
        // sign-in starts without a session.
        var client = Api.CreateClient(new WebApplicationFactoryClientOptions { AllowAutoRedirect = false, HandleCookies = false });
        // PKCE: the verifier is 32 random bytes in base64url (43 characters, padding dropped, +
        // and / swapped), and the challenge is the base64url SHA-256 of its ASCII bytes, sent with
        // method S256.
        string verifier = Convert.ToBase64String(RandomNumberGenerator.GetBytes(32)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        string challenge = Convert.ToBase64String(SHA256.HashData(Encoding.ASCII.GetBytes(verifier))).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        const string redirect = "http://localhost:5000/authentication/login-callback";
        var form = new Dictionary<string, string>
        {
            ["client_id"] = "norrivan-portal", ["redirect_uri"] = redirect, ["response_type"] = "code", ["scope"] = "openid profile",
            ["state"] = "s1", ["nonce"] = "n1", ["code_challenge"] = challenge, ["code_challenge_method"] = "S256", ["response_mode"] = "query",
            ["username"] = username, ["password"] = password,
        };
        // The credentials go with the authorize request in a single post.
        var answer = await client.PostAsync("/oauth2/default/v1/authorize", new FormUrlEncodedContent(form));
        // Any answer other than a redirect means no code was issued; the null then makes Context
        // build a signed-out context.
        if (answer.StatusCode != HttpStatusCode.Redirect && answer.StatusCode != HttpStatusCode.Found)
        {
            return null;
        }
        // The code is read from the redirect's query because response_mode is query.
        string code = System.Web.HttpUtility.ParseQueryString(answer.Headers.Location!.Query)["code"];
        // The verifier and the same redirect_uri go with the code so the backend can match them
        // against the challenge and the authorize request.
        var token = await client.PostAsync("/oauth2/default/v1/token", new FormUrlEncodedContent(new Dictionary<string, string>
        {
            ["grant_type"] = "authorization_code", ["code"] = code, ["redirect_uri"] = redirect, ["code_verifier"] = verifier, ["client_id"] = "norrivan-portal",
        }));
        var tokens = JsonDocument.Parse(await token.Content.ReadAsStringAsync()).RootElement;
        string idToken = tokens.GetProperty("id_token").GetString();
        // The payload is the JWT's middle segment; base64url characters are mapped back to base64.
        var payload = idToken.Split('.')[1].Replace('-', '+').Replace('_', '/');
        // Padding restores the length to a multiple of four: a 10-character payload gets (4 - 2) %
        // 4 = 2 '=' signs, a 12-character one (4 - 0) % 4 = 0. String claims keep their value;
        // other values keep their raw JSON text, so a number stays digits and an array stays
        // bracketed.
        var claims = JsonDocument.Parse(Convert.FromBase64String(payload.PadRight(payload.Length + (4 - payload.Length % 4) % 4, '='))).RootElement
            .EnumerateObject().Select(p => new Claim(p.Name, p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString() : p.Value.GetRawText()));
        return new SignedIn(tokens.GetProperty("access_token").GetString(), new ClaimsPrincipal(new ClaimsIdentity(claims, "oidc")));
    }

    public void Dispose() => Api.Dispose();

    private class TokenProvider(string token) : IAccessTokenProvider
    {
        /// <summary>
        /// Always returns the same token with an hour's expiry; only the status says whether it may
        /// be used.
        /// </summary>
        public ValueTask<AccessTokenResult> RequestAccessToken() => new(new AccessTokenResult(
            token == null ? AccessTokenResultStatus.RequiresRedirect : AccessTokenResultStatus.Success,
            new AccessToken { Value = token, Expires = DateTimeOffset.Now.AddHours(1) }, "authentication/login",
            new InteractiveRequestOptions { Interaction = InteractionType.GetToken, ReturnUrl = "/" }));

        /// <summary>
        /// The options are ignored.
        /// </summary>
        public ValueTask<AccessTokenResult> RequestAccessToken(AccessTokenRequestOptions options) => RequestAccessToken();
    }

    private class FixedAuthenticationState(ClaimsPrincipal user) : AuthenticationStateProvider
    {
        /// <summary>
        /// The principal is fixed for the context's lifetime.
        /// </summary>
        public override Task<AuthenticationState> GetAuthenticationStateAsync() => Task.FromResult(new AuthenticationState(user));
    }
}

/// <summary>
/// The access token for API calls and the principal built from the ID token's claims.
/// </summary>
public record SignedIn(string AccessToken, ClaimsPrincipal Principal);
