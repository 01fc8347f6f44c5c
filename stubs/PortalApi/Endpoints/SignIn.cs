// Stand-in for the portal backend Web API calls the sign-in and the signed-in frame make (feature flags, banner, e-delivery status, policy list).
namespace PortalApi.Endpoints;

public static class SignInEndpoints
{
    public static void MapSignInEndpoints(this WebApplication app)
    {
        app.MapGet("/api/public/v1/FeatureFlags", (Store store) =>
        {
            lock (store.Gate) return Results.Json(store.Data.FeatureFlags.ToArray());
        });

        // The banner for a company code; 204 when that company has none.
        app.MapGet("/api/public/v1/GetMessages", (string? coid, Store store) =>
        {
            lock (store.Gate)
            {
                var message = store.Data.Messages.FirstOrDefault(m => string.Equals(m.Key, coid, StringComparison.OrdinalIgnoreCase)).Value;
                return message == null ? Results.NoContent() : Results.Json(message);
            }
        });

        // What the client still has to sign or confirm; nothing pending when the store has no entry for it.
        app.MapGet("/api/v1/SignatureNeeded", (string? clientId, Store store) =>
        {
            lock (store.Gate)
                return Results.Json(clientId != null && store.Data.EDelivery.TryGetValue(clientId, out var d) ? d : new EDeliveryDetails());
        });

        app.MapGet("/api/v1/PolicyList", (string? clientId, Store store) =>
        {
            lock (store.Gate)
                return Results.Json(clientId != null && store.Data.Policies.TryGetValue(clientId, out var list) ? list.ToList() : new List<PolicySummary>());
        });
    }
}
