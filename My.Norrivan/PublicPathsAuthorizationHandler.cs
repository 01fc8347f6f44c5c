/*
 * Runs inside the PortalApi client's pipeline. Each request's path goes through IsPublic, a
 * non-public request gets a freshly requested bearer token, and then the request continues down
 * the chain.
 */
using System.Net.Http.Headers;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;

namespace My.Norrivan;

/// <summary>
/// Signs backend calls with the user's access token. Anonymous paths (api/public/* and
/// api/ClientInquiry) go out unsigned, so visitors can use the public pages.
/// </summary>
public class PublicPathsAuthorizationHandler : DelegatingHandler
{
    private readonly IAccessTokenProvider tokenProvider;
    private readonly NavigationManager navigation;

    public PublicPathsAuthorizationHandler(IAccessTokenProvider tokenProvider, NavigationManager navigation)
    {
        this.tokenProvider = tokenProvider;
        this.navigation = navigation;
    }

    public static bool IsPublic(Uri uri)
    {
        // The path is lowercased and taken without the query, so /API/Public/forms and
        // /api/clientinquiry?id=1 count as public, while /api/clientinquiry/5 does not.
        string path = uri.AbsolutePath.ToLowerInvariant();
        return path.StartsWith("/api/public/") || path == "/api/clientinquiry";
    }

    protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
    {
        if (!IsPublic(request.RequestUri))
        {
            var result = await tokenProvider.RequestAccessToken();
            if (!result.TryGetToken(out var token))
            {
                // Pages catch this to flag a timeout; the navigation manager and the token result
                // let the catching code call Redirect to start sign-in.
                throw new AccessTokenNotAvailableException(navigation, result, null);
            }
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token.Value);
        }
        return await base.SendAsync(request, cancellationToken);
    }
}
