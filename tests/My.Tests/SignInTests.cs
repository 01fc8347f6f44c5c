/*
 * Checks sign-in behaviour: the signed-in top and left navigation, where the page's sign-in and
 * sign-out callbacks send each kind of user, how API refusals become exceptions, and which return
 * address a signed-out visitor is sent to sign in with. AuthenticationProbe exposes the protected
 * OnLoggedIn and OnLoggedOut callbacks of AuthenticationBase so they can be called on the
 * renderer's dispatcher. SignInRecorder takes the place of the OIDC service to capture the return
 * address without leaving the process.
 */
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.Extensions.DependencyInjection;
using My.AppMain;
using My.AppMain.Pages;
using My.AppMain.Services;

namespace My.Tests;

public class SignInTests : IClassFixture<Portal>
{
    private readonly Portal portal;

    public SignInTests(Portal portal) => this.portal = portal;

    [Fact]
    public async Task SignedInPolicyholderSeesTheirNameInTheTopNavAndTheLeftNav()
    {
        using var ctx = portal.Context(await portal.SignIn("jsmith"));
        var app = ctx.Render<My.Norrivan.App>();
        ctx.Services.GetRequiredService<NavigationManager>().NavigateTo("/");

        app.WaitForAssertion(() =>
        {
            // Both navigation bars reflect the signed-in user: the greeting in the top nav and the
            // documents link in the left nav.
            Assert.Contains("Hello, John!", app.Markup);
            Assert.Contains("Logout", app.Markup);
            Assert.NotNull(app.Find("nav.leftnav a[href='my-documents']"));
        });
    }

    [Theory]
    [InlineData("jsmith", "http://localhost/my-policies")]
    [InlineData("mjones", "/Delivery")]
    [InlineData("newuser", "/Activation")]
    [InlineData("resetuser", "/TemporaryPasswordReset")]
    [InlineData("csagent", "/find-customer")]
    public async Task AfterSignInEachUserIsSentOnByRoleAndStatus(string username, string expectedReturnUrl)
    {
        using var ctx = portal.Context(await portal.SignIn(username));
        // The probe is rendered so it has its injected services and a dispatcher to run on.
        var probe = ctx.Render<AuthenticationProbe>();
        // LoggedIn changes this object's ReturnUrl in place, which is what the test reads back.
        var state = new RemoteAuthenticationState { ReturnUrl = "http://localhost/my-policies" };

        await probe.InvokeAsync(() => probe.Instance.LoggedIn(state));

        Assert.Equal(expectedReturnUrl, state.ReturnUrl);
    }

    [Fact]
    public async Task LockedUserIsSignedOutToTheAccountStatusPage()
    {
        using var ctx = portal.Context(await portal.SignIn("lockeduser"));
        var probe = ctx.Render<AuthenticationProbe>();

        await probe.InvokeAsync(() => probe.Instance.LoggedIn(new RemoteAuthenticationState { ReturnUrl = "http://localhost/my-policies" }));

        var navigation = ctx.Services.GetRequiredService<NavigationManager>();
        // A locked user is navigated to the logout route, and the account-status address with
        // LOCKED rides along in the history entry state.
        Assert.Equal("http://localhost/authentication/logout", navigation.Uri);
        Assert.Contains("http://localhost/AccountStatus/LOCKED", navigation.HistoryEntryState);
    }

    [Fact]
    public async Task SignOutReturnsToTheHomePage()
    {
        using var ctx = portal.Context(await portal.SignIn("jsmith"));
        var probe = ctx.Render<AuthenticationProbe>();
        var state = new RemoteAuthenticationState { ReturnUrl = "authentication/logged-out" };

        await probe.InvokeAsync(() => probe.Instance.LoggedOut(state));

        // The logged-out return address is replaced by the root path.
        Assert.Equal("/", state.ReturnUrl);
    }

    [Fact]
    public async Task BackendRefusalsBecomeTheExceptionsThePagesCatch()
    {
        using var signedOut = portal.Context();
        var api = signedOut.Services.GetRequiredService<IAPIService>();
        // Feature flags answer without a token, so the signed-out context still gets them.
        Assert.NotEmpty((await api.FeatureFlags()).Flags);
        // A policy-list call without a token fails before it reaches the backend, because
        // TokenProvider reports RequiresRedirect.
        await Assert.ThrowsAsync<AccessTokenNotAvailableException>(() => api.PolicyList("C1001", true));

        using var forged = portal.Context(new SignedIn("not-a-token", new System.Security.Claims.ClaimsPrincipal()));
        // A token the backend rejects comes back as APIUnauthorizedException instead.
        await Assert.ThrowsAsync<APIUnauthorizedException>(() => forged.Services.GetRequiredService<IAPIService>().PolicyList("C1001", true));
    }

    [Theory]
    [InlineData("/webforms/s/SomePage", "http://localhost/WebForms/s/SomePage")]
    [InlineData("/webforms/s/SomePage?policy=L1001001&tab=2", "http://localhost/WebForms/s/SomePage?policy=L1001001&tab=2")]
    [InlineData("/my-addresses", "http://localhost/address-info")]
    public void SignedOutVisitorIsSentToSignInWithThePageAskedAsItsReturnAddress(string link, string returnUrl)
    {
        using var ctx = portal.Context();
        var signIn = new SignInRecorder();
        // Registers the platform's OIDC services, then replaces its remote authentication service
        // with the recorder; the later singleton registration is the one resolved.
        ctx.Services.AddOidcAuthentication(_ => { });
        ctx.Services.AddSingleton<IRemoteAuthenticationService<RemoteAuthenticationState>>(signIn);
        var nav = ctx.Services.GetRequiredService<NavigationManager>();
        var app = ctx.Render<My.Norrivan.App>();
        // Navigating through the dispatcher lets the router see the change while App is rendered.
        app.InvokeAsync(() => nav.NavigateTo(link)).Wait();

        // The recorded return address is absolute, keeps the query string and uses the route's
        // canonical spelling, WebForms, or address-info for the short link.
        app.WaitForAssertion(() => Assert.Equal(returnUrl, signIn.ReturnUrl));
        // The visitor is left on the login route.
        Assert.Equal("http://localhost/authentication/login", nav.Uri);
    }

    /// <summary>Stands where the OIDC service starts the sign-in redirect, and keeps the address it is to return to.</summary>
    private class SignInRecorder : IRemoteAuthenticationService<RemoteAuthenticationState>
    {
        /// <summary>
        /// Null until SignInAsync runs.
        /// </summary>
        public string ReturnUrl { get; private set; }

        public Task<RemoteAuthenticationResult<RemoteAuthenticationState>> SignInAsync(RemoteAuthenticationContext<RemoteAuthenticationState> context)
        {
            ReturnUrl = context.InteractiveRequest?.ReturnUrl;
            // A Redirect status ends the sign-in without completing it.
            return Task.FromResult(new RemoteAuthenticationResult<RemoteAuthenticationState> { Status = RemoteAuthenticationStatus.Redirect });
        }

        /// <summary>
        /// The other three operations aren't reached in these tests and throw NotSupportedException
        /// if they are.
        /// </summary>
        public Task<RemoteAuthenticationResult<RemoteAuthenticationState>> CompleteSignInAsync(RemoteAuthenticationContext<RemoteAuthenticationState> context) => throw new NotSupportedException();
        public Task<RemoteAuthenticationResult<RemoteAuthenticationState>> SignOutAsync(RemoteAuthenticationContext<RemoteAuthenticationState> context) => throw new NotSupportedException();
        public Task<RemoteAuthenticationResult<RemoteAuthenticationState>> CompleteSignOutAsync(RemoteAuthenticationContext<RemoteAuthenticationState> context) => throw new NotSupportedException();
    }

    /// <summary>Reaches the page's sign-in callbacks, which RemoteAuthenticatorView calls in the browser.</summary>
    public class AuthenticationProbe : AuthenticationBase
    {
        /// <summary>
        /// Public wrappers over the protected callbacks of AuthenticationBase.
        /// </summary>
        public Task LoggedIn(RemoteAuthenticationState state) => OnLoggedIn(state);
        public Task LoggedOut(RemoteAuthenticationState state) => OnLoggedOut(state);
    }
}
