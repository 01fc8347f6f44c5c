// Stand-in for the portal backend's bearer-token check: every api/v1/* call needs an access token the Okta stand-in issued.
namespace PortalApi;

public static class BackendAuth
{
    const string UserKey = "PortalApi.User";

    /// <summary>
    /// api/v1/* answers 401 without "Authorization: Bearer &lt;token&gt;" of a live access token;
    /// api/public/* and api/ClientInquiry stay anonymous. The signed-in user is then in <see cref="SignedInUser"/>.
    /// </summary>
    public static IApplicationBuilder UseBackendAuth(this IApplicationBuilder app) =>
        app.Use(async (ctx, next) =>
        {
            if (ctx.Request.Path.StartsWithSegments("/api/v1") && !HttpMethods.IsOptions(ctx.Request.Method))
            {
                var header = ctx.Request.Headers.Authorization.ToString();
                var token = header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? header[7..].Trim() : null;
                var user = ctx.RequestServices.GetRequiredService<Store>().UserForToken(token);
                if (user == null)
                {
                    ctx.Response.StatusCode = StatusCodes.Status401Unauthorized;
                    ctx.Response.Headers.WWWAuthenticate = "Bearer";
                    return;
                }
                ctx.Items[UserKey] = user;
            }
            await next();
        });

    /// <summary>The user whose token signed this api/v1 call (null on anonymous routes).</summary>
    public static UserRecord? SignedInUser(this HttpContext ctx) => ctx.Items[UserKey] as UserRecord;
}
