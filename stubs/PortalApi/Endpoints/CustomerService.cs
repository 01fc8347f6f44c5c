// Stand-in for the portal backend Web API calls of the staff pages: the directory search behind Find Customer and the client inquiries of the API security test.
namespace PortalApi.Endpoints;

public static class CustomerServiceEndpoints
{
    public static void MapCustomerServiceEndpoints(this WebApplication app)
    {
        // Staff search over the directory's users: names and company match from the start, every other field exactly.
        app.MapPost("/api/v1/DirectorySearch", (IdentityStoreUser criteria, HttpContext ctx, Store store) =>
        {
            var caller = ctx.SignedInUser()!;
            if (!caller.CustomerService && !caller.ApplicationAdmin) return Results.StatusCode(StatusCodes.Status403Forbidden);
            static bool StartsWith(string value, string? wanted) => string.IsNullOrWhiteSpace(wanted) || value.StartsWith(wanted.Trim(), StringComparison.OrdinalIgnoreCase);
            static bool Exact(string value, string? wanted) => string.IsNullOrWhiteSpace(wanted) || string.Equals(value, wanted.Trim(), StringComparison.OrdinalIgnoreCase);
            lock (store.Gate)
                return Results.Json(store.Data.Users
                    .Where(u => StartsWith(u.FirstName, criteria.FirstName) && StartsWith(u.LastName, criteria.LastName) && StartsWith(u.Company, criteria.Company)
                        && Exact(u.Email, criteria.Email) && Exact(u.Username, criteria.UserName) && Exact(u.ClientId, criteria.NorrivanClientId))
                    .Select(u => new IdentityStoreUser
                    {
                        NorrivanClientId = u.ClientId, OktaId = u.Id, IngeniumID = "", CymeTiaId = u.CymeTiaId, UserName = u.Username,
                        DisplayName = string.IsNullOrEmpty(u.FirstName) ? u.Company : $"{u.FirstName} {u.LastName}",
                        FirstName = u.FirstName, LastName = u.LastName, Company = u.Company, Email = u.Email,
                        Status = u.PortalStatus, PortalStatus = u.PortalStatus, JaltabexIND = u.Jaltabex,
                    }).ToList());
        });

        // The same inquiry at four security levels: anonymous, then the roles the names say (roles nest: admin ⊃ customer service ⊃ policyholder).
        app.MapGet("/api/ClientInquiry", (string? govId, Store store) => Results.Json(Inquiry(store, govId)));
        app.MapGet("/api/v1/ClientInquiryPolicyholder", (string? govId, HttpContext ctx, Store store) =>
            InRole(ctx, u => u.Policyholder || u.CustomerService || u.ApplicationAdmin, store, govId));
        app.MapGet("/api/v1/ClientInquiryCustomerService", (string? govId, HttpContext ctx, Store store) =>
            InRole(ctx, u => u.CustomerService || u.ApplicationAdmin, store, govId));
        app.MapGet("/api/v1/ClientInquiryAdminstrator", (string? govId, HttpContext ctx, Store store) =>
            InRole(ctx, u => u.ApplicationAdmin, store, govId));
    }

    static IResult InRole(HttpContext ctx, Func<UserRecord, bool> allowed, Store store, string? govId) =>
        allowed(ctx.SignedInUser()!) ? Results.Json(Inquiry(store, govId)) : Results.StatusCode(StatusCodes.Status403Forbidden);

    /// <summary>One row per policy the clients with this government id own.</summary>
    static ClientInquiries Inquiry(Store store, string? govId)
    {
        lock (store.Gate)
            return new ClientInquiries
            {
                Clients = store.Data.Clients.Where(c => !string.IsNullOrEmpty(govId) && c.GovId == govId.Trim())
                    .SelectMany(c => store.Data.Policies.GetValueOrDefault(c.ClientId, new()).Select(p => new ClientInquiries.ClientInquiryClient
                    {
                        ClientId = c.ClientId, ClientIsOwner = true, FirstName = c.FirstName, LastName = c.LastName, GovtId = c.GovId,
                        PolicyId = p.PolicyID, PolicyStatus = p.Status,
                    })).ToList(),
            };
    }
}
