// Stand-in for the portal backend Web API's preference and contact paths: contact details, paperless, reminder, privacy and text options, addresses.
using System.ComponentModel.DataAnnotations;

namespace PortalApi.Endpoints;

public static class PreferencesEndpoints
{
    public static void MapPreferencesEndpoints(this WebApplication app)
    {
        // The owner's contact details.
        app.MapGet("/api/v1/OwnerContact", (string? clientId, string? username, Store store) =>
        {
            lock (store.Gate)
            {
                var client = FindClient(store, clientId);
                return client == null ? Results.NotFound() : Results.Json(Contact(store, client));
            }
        });

        app.MapPost("/api/v1/OwnerContactUpdate", (ContactSummaryValidate update, Store store) =>
        {
            if (!IsValid(update)) return Results.BadRequest();
            lock (store.Gate)
            {
                var client = FindClient(store, update.ClientId);
                if (client == null) return Results.NotFound();
                client.Email = update.Email.Trim();
                client.Phone = update.CellPhone ?? "";
                client.HomePhone = update.HomePhone ?? "";
                client.BusinessPhone = update.BusinessPhone ?? "";
                return Results.Ok();
            }
        });

        // Every processing option the client has.
        app.MapGet("/api/v1/RetrieveOptions", (string? clientId, Store store) =>
        {
            lock (store.Gate)
                return Results.Json(FindClient(store, clientId) is { } client ? Options(store, client) : new List<ClientProcessingOption>());
        });

        app.MapPost("/api/v1/StorePaperlessOption", (ClientProcessingOption choice, Store store) => StoreOption(store, choice, "EBIL"));
        app.MapPost("/api/v1/StoreReminderOption", (ClientProcessingOption choice, Store store) => StoreOption(store, choice, "EBRN"));
        app.MapPost("/api/v1/Store/Privacy", (ClientProcessingOption choice, Store store) => StoreOption(store, choice, "PRIV"));
        app.MapPost("/api/public/v1/Store/Privacy", (ClientProcessingOption choice, Store store) => StoreOption(store, choice, "PRIV"));

        app.MapGet("/api/public/v1/RetrievePrivacy", (string? clientId, Store store) =>
        {
            lock (store.Gate)
            {
                var client = FindClient(store, clientId);
                return client == null ? Results.NotFound() : Results.Json(Options(store, client).First(o => o.OptionCode == "PRIV"));
            }
        });

        // The client's text-message choices for the phone number asked about.
        app.MapPost("/api/v1/GetCommunicationOptions", (CommunicationProcessingOption request, Store store) =>
        {
            lock (store.Gate)
                return Results.Json(request.ClientId != null && store.Data.CommunicationOptions.TryGetValue(request.ClientId, out var list)
                    ? list.Where(o => o.CommunicationType == request.CommunicationType && o.CommunicationTypeValue == request.CommunicationTypeValue).ToList()
                    : new List<CommunicationProcessingOption>());
        });

        app.MapPost("/api/v1/StoreCommunicationOption", (CommunicationProcessingOption option, Store store) =>
        {
            lock (store.Gate)
            {
                var client = FindClient(store, option.ClientId);
                if (client == null || string.IsNullOrEmpty(option.CommunicationTypeValue) || option.CommunicationChannels == null || option.CommunicationChannels.Count == 0)
                    return Results.BadRequest();
                if (!store.Data.CommunicationOptions.TryGetValue(client.ClientId, out var list))
                    store.Data.CommunicationOptions[client.ClientId] = list = new List<CommunicationProcessingOption>();
                foreach (var channel in option.CommunicationChannels)
                {
                    list.RemoveAll(o => o.CommunicationType == option.CommunicationType && o.CommunicationTypeValue == option.CommunicationTypeValue && o.CommunicationChannel == channel.CommunicationChannel);
                    list.Add(new CommunicationProcessingOption
                    {
                        ClientId = client.ClientId, UserId = option.UserId, CommunicationType = option.CommunicationType, CommunicationTypeValue = option.CommunicationTypeValue,
                        CommunicationChannel = channel.CommunicationChannel, OptIn = channel.OptIn, CommunicationOptedIn = channel.OptIn == CommunicationOptInEnum.OptIn,
                        CommunicationChannels = new List<CommunicationChannelProcessing> { channel },
                    });
                }
                return Results.Ok();
            }
        });

        app.MapGet("/api/public/v1/AddressOptions", (Store store) =>
        {
            lock (store.Gate) return Results.Json(store.Data.AddressOptions);
        });

        // Home ("pr") and mailing ("ma") addresses of the owner, and which one each of its policies uses.
        app.MapGet("/api/v1/ClientAddress", (string? clientId, Store store) =>
        {
            lock (store.Gate)
            {
                var client = FindClient(store, clientId);
                if (client == null) return Results.NotFound();
                var addresses = new List<ClientInfoCombo.ClientInfoAddress>
                {
                    Lines("pr", client.AddressLine1, client.AddressLine2, client.City, client.State, client.Zip, client.Country),
                };
                var mail = client.MailingAddress;
                if (mail != null)
                    addresses.Add(Lines("ma", mail.Address1, mail.Address2, mail.City, mail.Country == "CA" ? mail.Province : mail.State, mail.Zip, mail.Country));
                var policies = store.Data.Policies.TryGetValue(client.ClientId, out var list) ? list : new List<PolicySummary>();
                return Results.Json(new ClientInfoCombo
                {
                    Addresses = addresses,
                    Policies = policies.Select(p => new ClientInfoPolicy
                    {
                        PolicyId = p.PolicyID, InsuredName = p.InsuredName, ClientType = "o",
                        AddressType = store.Data.PolicyAddressTypes.TryGetValue(p.PolicyID, out var type) ? type : "PR",
                    }).ToList(),
                });
            }
        });

        app.MapPost("/api/v1/UpdateClientAddress", (string? clientId, Address address, Store store) =>
        {
            if (!IsValid(address) || (address.ClientAddressType != "pr" && address.ClientAddressType != "ma")) return Results.BadRequest();
            lock (store.Gate)
            {
                var client = FindClient(store, clientId);
                if (client == null) return Results.NotFound();
                var options = store.Data.AddressOptions;
                bool known = address.Country switch
                {
                    "US" => options.states.Any(s => s.key == address.State),
                    "CA" => options.provinces.Any(p => p.key == address.Province),
                    _ => options.countries.Any(c => c.key == address.Country),
                };
                if (!known) return Results.BadRequest();
                if (address.ClientAddressType == "ma")
                {
                    client.MailingAddress = address;
                }
                else
                {
                    client.AddressLine1 = address.Address1;
                    client.AddressLine2 = address.Address2 ?? "";
                    client.City = address.City;
                    client.State = address.Country == "CA" ? address.Province : address.State ?? "";
                    client.Zip = address.Zip;
                    client.Country = address.Country;
                }
                return Results.Ok();
            }
        });

        // Switches one of the owner's policies to its home ("pr") or mailing ("ma") address.
        app.MapPost("/api/v1/UpdatePolicyAddress", (string? clientId, ClientInfoPolicy policy, Store store) =>
        {
            lock (store.Gate)
            {
                var client = FindClient(store, clientId);
                string type = policy.AddressType?.ToUpperInvariant();
                if (client == null || !store.Data.Policies.TryGetValue(client.ClientId, out var list) || !list.Any(p => p.PolicyID == policy.PolicyId)
                    || (type != "PR" && type != "MA") || (type == "MA" && client.MailingAddress == null))
                    return Results.BadRequest();
                store.Data.PolicyAddressTypes[policy.PolicyId] = type;
                return Results.Ok();
            }
        });
    }

    /// <summary>The client's processing options; privacy is "no preference" (opted in, DEFAULT) until the client chooses.</summary>
    static List<ClientProcessingOption> Options(Store store, ClientRecord client)
    {
        var list = store.Data.ProcessingOptions.TryGetValue(client.ClientId, out var saved) ? saved.ToList() : new List<ClientProcessingOption>();
        if (!list.Any(o => o.OptionCode == "PRIV"))
            list.Add(new ClientProcessingOption { ClientId = client.ClientId, OptionCode = "PRIV", OptedIn = true, OptedValue = "DEFAULT" });
        return list;
    }

    static ClientRecord? FindClient(Store store, string? clientId) =>
        store.Data.Clients.FirstOrDefault(c => c.ClientId == clientId);

    static ContactSummary Contact(Store store, ClientRecord client) => new()
    {
        ClientId = client.ClientId,
        Name = client.ClientType == "Company" ? client.CompanyName : $"{client.FirstName} {client.LastName}",
        Email = client.Email,
        CellPhone = client.Phone,
        HomePhone = client.HomePhone,
        BusinessPhone = client.BusinessPhone,
        ImageRightDrawer = store.Data.Policies.TryGetValue(client.ClientId, out var list) ? list.FirstOrDefault()?.ImageRightDrawer : null,
    };

    /// <summary>Keeps the client's option of the given code; the option sent must carry that code.</summary>
    static IResult StoreOption(Store store, ClientProcessingOption choice, string optionCode)
    {
        if (choice.OptionCode != optionCode) return Results.BadRequest();
        if (optionCode == "EBRN" && choice.OptedIn && !int.TryParse(choice.OptedValue, out _)) return Results.BadRequest();
        lock (store.Gate)
        {
            var client = FindClient(store, choice.ClientId);
            if (client == null) return Results.NotFound();
            if (!store.Data.ProcessingOptions.TryGetValue(client.ClientId, out var list))
                store.Data.ProcessingOptions[client.ClientId] = list = new List<ClientProcessingOption>();
            list.RemoveAll(o => o.OptionCode == optionCode);
            list.Add(new ClientProcessingOption { ClientId = client.ClientId, OptionCode = optionCode, OptedIn = choice.OptedIn, OptedValue = choice.OptedValue ?? "" });
            return Results.Ok();
        }
    }

    static ClientInfoCombo.ClientInfoAddress Lines(string type, string line1, string line2, string city, string state, string zip, string country) => new()
    {
        AddressType = type,
        ClientType = "o",
        Address1 = line1,
        Address2 = line2,
        Address3 = $"{city}, {state} {zip}".Trim(),
        Address4 = country == "US" ? "" : country,
        Address5 = "",
        Address6 = "",
    };

    static bool IsValid(object body) =>
        body != null && Validator.TryValidateObject(body, new ValidationContext(body), null, validateAllProperties: true);
}
