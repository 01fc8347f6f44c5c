// Stand-in for CymeTia and Estate Guru: the backend's vault, sharing, people and CymeTia-link calls, CymeTia's sign-in, registration and home pages, and the Estate Guru hand-over page.
using System.Collections.Concurrent;
using System.Net;
using System.Text;
using System.Text.Json;

namespace PortalApi
{
    /// <summary>A CymeTia account (CymeTia's own sign-in); NorrivanClientId is set once it is linked to a NORRIVAN client.</summary>
    public class CymeTiaAccount
    {
        public string Id { get; set; } = "";
        public string Email { get; set; } = "";
        public string Password { get; set; } = "";
        public string FirstName { get; set; } = "";
        public string LastName { get; set; } = "";
        public string NorrivanClientId { get; set; } = "";
        /// <summary>The portal user handed to Estate Guru through this account (UpdateEGUser).</summary>
        public string EstateGuruUser { get; set; } = "";
    }

    /// <summary>The backend's row for a linked CymeTia user.</summary>
    public class LsUserRecord
    {
        public string CymeTiaId { get; set; } = "";
        public string NorrivanClientId { get; set; } = "";
        public string NorrivanUserName { get; set; } = "";
        public string AgencyId { get; set; } = "";
        public bool IsJaltabex { get; set; }
        public bool IsEGAuthorized { get; set; }
    }

    /// <summary>A vault file or folder, its owner's CymeTia id and, for a file, its bytes.</summary>
    public class VaultEntry
    {
        public string OwnerId { get; set; } = "";
        public VaultItem Item { get; set; } = new();
        public byte[] Content { get; set; } = [];
    }

    /// <summary>A person a vault owner saved to share with.</summary>
    public class VaultPerson
    {
        public string OwnerId { get; set; } = "";
        public Guid ExternalId { get; set; }
        public string FirstName { get; set; } = "";
        public string LastName { get; set; } = "";
        public string Email { get; set; } = "";
        public UserRelationshipTypes? RelationshipType { get; set; }
    }

    /// <summary>One vault item shared with one person.</summary>
    public class VaultShare
    {
        public Guid ExternalId { get; set; }
        public Guid ItemExternalId { get; set; }
        public Guid RecipientExternalId { get; set; }
        public ItemShareTypes ShareType { get; set; }
    }
}

namespace PortalApi.Endpoints
{
    public static class VaultEndpoints
    {
        /// <summary>Codes the CymeTia sign-in handed out, each to the CymeTia account that signed in.</summary>
        static readonly ConcurrentDictionary<string, string> Codes = new();
        /// <summary>File chunks received so far, by the upload's multipartFileId.</summary>
        static readonly ConcurrentDictionary<string, MemoryStream> Uploads = new();

        public static void MapVaultEndpoints(this WebApplication app)
        {
            var siteOrigin = (app.Configuration["SiteOrigin"] ?? "http://localhost:5000").TrimEnd('/');
            bool OnSite(string? uri) => uri != null && (uri == siteOrigin || uri.StartsWith(siteOrigin + "/", StringComparison.Ordinal));

            // ---- Linking a CymeTia account to the portal user ----

            // Body: { code, norrivanLoggedInUser }. The code is the one the CymeTia sign-in sent back to the site.
            app.MapPost("/api/v1/ValidateLSAccess", (JsonElement body, Store store) =>
            {
                var code = body.TryGetProperty("code", out var c) ? c.GetString() : null;
                var userName = body.TryGetProperty("norrivanLoggedInUser", out var u) && u.TryGetProperty("userName", out var n) ? n.GetString() : null;
                if (code == null || !Codes.TryRemove(code, out var accountId)) return Results.BadRequest("The CymeTia authorization code is invalid or was used already.");
                if (store.FindUser(userName) == null) return Results.BadRequest("Unknown portal user.");
                return Results.Json(new CymeTiaUser { LsAccessToken = new LSAccessToken { LSSubject = accountId } });
            });

            // Whether the CymeTia account is already linked to a NORRIVAN client.
            app.MapPost("/api/v1/GetIsUserConnected", (CymeTiaUser user, Store store) =>
            {
                lock (store.Gate)
                {
                    var account = Account(store, user);
                    return account == null ? Results.BadRequest("Unknown CymeTia user.") : Results.Json(!string.IsNullOrEmpty(account.NorrivanClientId));
                }
            });

            // Tells CymeTia the NORRIVAN client id of the account.
            app.MapPost("/api/v1/UpdateSBLIID", (CymeTiaUser user, Store store) =>
                Link(store, user, (account, portalUser) => account.NorrivanClientId = portalUser.ClientId));

            // Hands the portal user to Estate Guru through the CymeTia account.
            app.MapPost("/api/v1/UpdateEGUser", (CymeTiaUser user, Store store) =>
                Link(store, user, (account, portalUser) => account.EstateGuruUser = portalUser.Username));

            // Writes the CymeTia id on the portal user (the cymeTiaId claim from the next sign-in on).
            app.MapPost("/api/v1/UpdateCymeTiaId", (CymeTiaUser user, Store store) =>
                Link(store, user, (account, portalUser) => portalUser.CymeTiaId = account.Id));

            app.MapPost("/api/v1/UpsertLSUser", (CymeTiaUser user, Store store) =>
                Link(store, user, (account, portalUser) =>
                {
                    var row = store.Data.LsUsers.FirstOrDefault(r => r.CymeTiaId == account.Id);
                    if (row == null) store.Data.LsUsers.Add(row = new LsUserRecord { CymeTiaId = account.Id });
                    row.NorrivanClientId = portalUser.ClientId;
                    row.NorrivanUserName = portalUser.Username;
                    row.AgencyId = user.AgencyId;
                    row.IsJaltabex = user.IsJaltabex;
                    row.IsEGAuthorized = user.IsEGAuthorized;
                }));

            app.MapGet("/api/v1/GetLSUser", (string? norrivan_client_id, string? cymetia_id, Store store) =>
            {
                lock (store.Gate)
                {
                    var row = store.Data.LsUsers.FirstOrDefault(r => r.CymeTiaId == cymetia_id && r.NorrivanClientId == norrivan_client_id);
                    return row == null ? Results.NotFound() : Results.Json(new CymeTiaUser
                    {
                        NorrivanUserName = row.NorrivanUserName, AgencyId = row.AgencyId, IsJaltabex = row.IsJaltabex,
                        IsEGAuthorized = row.IsEGAuthorized, LsAccessToken = new LSAccessToken { LSSubject = row.CymeTiaId },
                    });
                }
            });

            // ---- The vault ----

            app.MapGet("/api/v1/Vault/List", (string? lsId, Store store) =>
            {
                lock (store.Gate)
                    return Results.Json(store.Data.VaultItems.Where(v => v.OwnerId == lsId).Select(v => WithShares(store, v.Item)).ToList());
            });

            // Multipart: a folder in one call; a file in chunks of one upload (multipartFileId), created when the last chunk arrives.
            app.MapPost("/api/v1/Vault/Add", async (HttpRequest req, Store store) =>
            {
                var f = await req.ReadFormAsync();
                string owner = f["loggedInUserId"].ToString(), parent = f["parentExternalId"].ToString(), type = f["type"].ToString();
                ulong? parentId = null;
                if (!string.IsNullOrEmpty(parent))
                {
                    if (!ulong.TryParse(parent, out var p)) return Results.BadRequest("parentExternalId is not a folder id.");
                    parentId = p;
                }
                string name;
                byte[] content = [];
                if (type == "folder")
                {
                    name = f["name"].ToString();
                }
                else if (type == "file" && f.Files["fileChunk"] is { } chunk
                    && int.TryParse(f["chunkIndex"], out var index) && int.TryParse(f["totalChunks"], out var total) && long.TryParse(f["fileSize"], out var size))
                {
                    var upload = Uploads.GetOrAdd(f["multipartFileId"].ToString(), _ => new MemoryStream());
                    await chunk.CopyToAsync(upload);
                    if (index < total - 1) return Results.Ok();
                    Uploads.TryRemove(f["multipartFileId"].ToString(), out _);
                    if (upload.Length != size) return Results.BadRequest($"Received {upload.Length} of {size} bytes.");
                    name = chunk.FileName;
                    content = upload.ToArray();
                }
                else return Results.BadRequest("type must be folder or file (with its chunk fields).");
                if (string.IsNullOrWhiteSpace(name)) return Results.BadRequest("Name is required.");

                lock (store.Gate)
                {
                    var account = store.Data.CymeTiaAccounts.FirstOrDefault(a => a.Id == owner);
                    if (account == null) return Results.BadRequest("Unknown CymeTia user.");
                    if (parentId != null && !store.Data.VaultItems.Any(v => v.OwnerId == owner && v.Item.Id == parentId && v.Item.IsFolder()))
                        return Results.BadRequest("The parent folder is not in this vault.");
                    var item = new VaultItem
                    {
                        Id = store.Data.VaultItems.Select(v => v.Item.Id ?? 0).DefaultIfEmpty(0UL).Max() + 1,
                        ExternalId = Guid.NewGuid(),
                        ParentItemId = parentId,
                        ItemTypeId = type == "folder" ? ItemTypes.FOLDER : ItemTypes.FILE,
                        Name = name,
                        OriginalName = type == "folder" ? null : name,
                        Description = f["description"].ToString(),
                        CreatorName = $"{account.FirstName} {account.LastName}".Trim(),
                        CreatedAt = DateTime.UtcNow,
                    };
                    store.Data.VaultItems.Add(new VaultEntry { OwnerId = owner, Item = item, Content = content });
                    return Results.Json(item);
                }
            }).DisableAntiforgery().WithMetadata(new Microsoft.AspNetCore.Mvc.DisableRequestSizeLimitAttribute());

            app.MapPost("/api/v1/Vault/Update", (VaultItemDetails details, Store store) =>
            {
                if (string.IsNullOrWhiteSpace(details.Name)) return Results.BadRequest("Name is required.");
                lock (store.Gate)
                {
                    var item = store.Data.VaultItems.FirstOrDefault(v => v.OwnerId == details.LoggedInUserId && v.Item.ExternalId == details.ExternalId)?.Item;
                    if (item == null) return Results.NotFound();
                    item.Name = details.Name;
                    item.Description = details.Description;
                    item.Category = details.Category;
                    item.Location = details.Location;
                    item.Instruction = details.Instruction;
                    item.IsCollaborationEnabled = details.IsCollaborationEnabled;
                    item.IsImmediateRelease = details.IsImmediateRelease;
                    return Results.Ok();
                }
            });

            // Deletes the item; a folder takes everything in it along, and the shares of all of them go too.
            app.MapGet("/api/v1/Item/Delete", (string? loggedInUserId, Guid itemExternalId, Store store) =>
            {
                lock (store.Gate)
                {
                    var entry = store.Data.VaultItems.FirstOrDefault(v => v.OwnerId == loggedInUserId && v.Item.ExternalId == itemExternalId);
                    if (entry == null) return Results.NotFound();
                    var gone = new List<VaultEntry> { entry };
                    for (int i = 0; i < gone.Count; i++)
                        gone.AddRange(store.Data.VaultItems.Where(v => v.OwnerId == loggedInUserId && v.Item.ParentItemId == gone[i].Item.Id));
                    store.Data.VaultItems.RemoveAll(gone.Contains);
                    store.Data.VaultShares.RemoveAll(s => gone.Any(g => g.Item.ExternalId == s.ItemExternalId));
                    return Results.Ok();
                }
            });

            app.MapGet("/api/v1/Vault/Download", (Guid fileExtId, string? userId, Store store) =>
            {
                lock (store.Gate)
                {
                    var entry = store.Data.VaultItems.FirstOrDefault(v => v.OwnerId == userId && v.Item.ExternalId == fileExtId && !v.Item.IsFolder());
                    return entry == null ? Results.NotFound() : Results.File(entry.Content, "application/octet-stream", entry.Item.OriginalName);
                }
            });

            // ---- Sharing and people ----

            app.MapPost("/api/v1/ItemShare/Add", (AddItemShareRequest r, Store store) =>
            {
                if (!Enum.TryParse<ItemShareTypes>(r.ShareType, true, out var shareType)) return Results.BadRequest("Unknown share type.");
                lock (store.Gate)
                {
                    if (!store.Data.VaultItems.Any(v => v.OwnerId == r.CymeTiaId && v.Item.ExternalId == r.ItemExternalId)) return Results.NotFound();
                    if (!store.Data.VaultPeople.Any(p => p.OwnerId == r.CymeTiaId && p.ExternalId == r.RecipientExternalId)) return Results.BadRequest("Unknown person.");
                    if (store.Data.VaultShares.Any(s => s.ItemExternalId == r.ItemExternalId && s.RecipientExternalId == r.RecipientExternalId))
                        return Results.Text("The item is already shared with this person.", statusCode: StatusCodes.Status406NotAcceptable);
                    var share = new VaultShare { ExternalId = Guid.NewGuid(), ItemExternalId = r.ItemExternalId, RecipientExternalId = r.RecipientExternalId, ShareType = shareType };
                    store.Data.VaultShares.Add(share);
                    return Results.Json(ToItemShare(store, share));
                }
            });

            app.MapPost("/api/v1/ItemShare/Update", (AddItemShareRequest r, Store store) =>
            {
                if (!Enum.TryParse<ItemShareTypes>(r.ShareType, true, out var shareType)) return Results.BadRequest("Unknown share type.");
                lock (store.Gate)
                {
                    var share = store.Data.VaultShares.FirstOrDefault(s => s.ExternalId == r.ItemShareExternalId && s.ItemExternalId == r.ItemExternalId
                        && store.Data.VaultItems.Any(v => v.OwnerId == r.CymeTiaId && v.Item.ExternalId == s.ItemExternalId));
                    if (share == null) return Results.NotFound();
                    share.ShareType = shareType;
                    return Results.Ok();
                }
            });

            app.MapPost("/api/v1/ItemShare/Delete", (ItemShareRequest r, Store store) =>
            {
                lock (store.Gate)
                    return store.Data.VaultShares.RemoveAll(s => s.ExternalId == r.ItemShareExternalId && s.ItemExternalId == r.ItemExternalId) == 0
                        ? Results.NotFound() : Results.Ok();
            });

            // Saves a person; 406 when the owner already saved that email.
            app.MapPost("/api/v1/People/Add", (AddPeopleRequest r, Store store) =>
            {
                if (r.PeopleDetails == null || string.IsNullOrWhiteSpace(r.PeopleDetails.Email)) return Results.BadRequest("Email address is required.");
                lock (store.Gate)
                {
                    if (!store.Data.CymeTiaAccounts.Any(a => a.Id == r.CymeTiaId)) return Results.BadRequest("Unknown CymeTia user.");
                    if (store.Data.VaultPeople.Any(p => p.OwnerId == r.CymeTiaId && string.Equals(p.Email, r.PeopleDetails.Email.Trim(), StringComparison.OrdinalIgnoreCase)))
                        return Results.Text("Relationship already exist.", statusCode: StatusCodes.Status406NotAcceptable);
                    var person = new VaultPerson
                    {
                        OwnerId = r.CymeTiaId, ExternalId = Guid.NewGuid(), FirstName = r.PeopleDetails.FirstName ?? "", LastName = r.PeopleDetails.LastName ?? "",
                        Email = r.PeopleDetails.Email.Trim(), RelationshipType = r.PeopleDetails.RelationshipType,
                    };
                    store.Data.VaultPeople.Add(person);
                    return Results.Json(new PeopleDetails
                    {
                        ExternalId = person.ExternalId, FirstName = person.FirstName, LastName = person.LastName, Email = person.Email, RelationshipType = person.RelationshipType,
                    });
                }
            });

            // The owner's saved people, as shares of the default type (ExternalId is the person's).
            app.MapGet("/api/v1/People/RecipientList", (string? lsid, Store store) =>
            {
                lock (store.Gate)
                    return Results.Json(store.Data.VaultPeople.Where(p => p.OwnerId == lsid).Select(p => new VaultItemShare
                    {
                        ExternalId = p.ExternalId, FirstName = p.FirstName, LastName = p.LastName, Email = p.Email, ShareType = ItemShareTypes.EVENT,
                    }).ToList());
            });

            // ---- CymeTia's own pages ----

            // OAuth sign-in: GET shows the form, POST checks it against the CymeTia accounts and sends the browser back with ?code=.
            app.MapMethods("/cymetia/oauth/authorize", new[] { "GET", "POST" }, async (HttpContext ctx, Store store) =>
            {
                var p = HttpMethods.IsPost(ctx.Request.Method) && ctx.Request.HasFormContentType
                    ? (await ctx.Request.ReadFormAsync()).ToDictionary(kv => kv.Key, kv => kv.Value.ToString())
                    : ctx.Request.Query.ToDictionary(kv => kv.Key, kv => kv.Value.ToString());
                string P(string k) => p.TryGetValue(k, out var v) ? v : "";
                if (P("response_type") != "code" || string.IsNullOrEmpty(P("client_id"))) return Results.BadRequest("response_type=code and client_id are required.");
                if (!OnSite(P("redirect_uri"))) return Results.BadRequest($"redirect_uri '{P("redirect_uri")}' is not registered.");

                string? error = null;
                if (HttpMethods.IsPost(ctx.Request.Method))
                {
                    CymeTiaAccount? account;
                    lock (store.Gate)
                        account = store.Data.CymeTiaAccounts.FirstOrDefault(a => string.Equals(a.Email, P("email").Trim(), StringComparison.OrdinalIgnoreCase) && a.Password == P("password"));
                    if (account != null)
                    {
                        var code = Store.NewId();
                        // A code stays in Codes until ValidateLSAccess takes it, with no expiry,
                        // whereas an OAuth 2.0 server must let an authorization code expire
                        // shortly after issuing it.
                        Codes[code] = account.Id;
                        // Only the code is appended to redirect_uri, and any state parameter is
                        // not carried through the form or the redirect, whereas an OAuth 2.0
                        // server must return an incoming state value unchanged alongside the code.
                        return Results.Redirect(P("redirect_uri") + (P("redirect_uri").Contains('?') ? "&" : "?") + "code=" + Uri.EscapeDataString(code));
                    }
                    error = "The email or password is not right.";
                }
                var hidden = string.Concat(new[] { "client_id", "response_type", "scope", "redirect_uri" }.Select(k => $"<input type=\"hidden\" name=\"{k}\" value=\"{H(P(k))}\">"));
                return Page("Sign in to CymeTia", $"""
                    <h1>Sign in to CymeTia</h1>
                    <p>myNORRIVAN asks to connect to your CymeTia account.</p>
                    {(error == null ? "" : $"<p id=\"error\" role=\"alert\" style=\"color:#b00\">{error}</p>")}
                    <form method="post" action="/cymetia/oauth/authorize">{hidden}
                    <p><label for="email">Email</label><br><input id="email" name="email" type="email" value="{H(P("email"))}" required></p>
                    <p><label for="password">Password</label><br><input id="password" name="password" type="password" required></p>
                    <p><button id="approve" type="submit">Sign in and connect</button></p>
                    </form>
                    """, error == null ? 200 : 401);
            }).DisableAntiforgery();

            // Registration (opened in a new window): data is base64 of "ClientID=..&AgencyID=..&FirstName=..&LastName=..".
            app.MapMethods("/cymetia/registration/{token}/step2", new[] { "GET", "POST" }, async (string token, HttpContext ctx, Store store) =>
            {
                var p = HttpMethods.IsPost(ctx.Request.Method) && ctx.Request.HasFormContentType
                    ? (await ctx.Request.ReadFormAsync()).ToDictionary(kv => kv.Key, kv => kv.Value.ToString())
                    : ctx.Request.Query.ToDictionary(kv => kv.Key, kv => kv.Value.ToString());
                string P(string k) => p.TryGetValue(k, out var v) ? v : "";
                var data = new Dictionary<string, string>();
                try
                {
                    var text = Encoding.UTF8.GetString(Convert.FromBase64String(P("data").Replace(' ', '+')));
                    foreach (var pair in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
                        data[pair.Split('=')[0]] = pair.Contains('=') ? pair[(pair.IndexOf('=') + 1)..] : "";
                }
                catch (FormatException) { }
                string D(string k) => data.TryGetValue(k, out var v) ? v : "";

                string? error = null;
                if (HttpMethods.IsPost(ctx.Request.Method))
                {
                    lock (store.Gate)
                    {
                        if (string.IsNullOrWhiteSpace(P("email")) || string.IsNullOrEmpty(P("password"))) error = "Email and password are required.";
                        else if (store.Data.CymeTiaAccounts.Any(a => string.Equals(a.Email, P("email").Trim(), StringComparison.OrdinalIgnoreCase))) error = "There is already a CymeTia account for this email.";
                        else store.Data.CymeTiaAccounts.Add(new CymeTiaAccount
                        {
                            Id = "ct-" + Random.Shared.Next(10000000, 99999999), Email = P("email").Trim(), Password = P("password"),
                            FirstName = P("firstName"), LastName = P("lastName"),
                        });
                    }
                    if (error == null)
                        return Page("CymeTia account created", $"""
                            <h1 id="registered">Your CymeTia account is ready</h1>
                            <p>Go back to <a href="{siteOrigin}/">myNORRIVAN</a> and choose "Yes, connect my account" to connect it.</p>
                            """, 200);
                }
                return Page("Create your CymeTia account", $"""
                    <h1>Create your CymeTia account</h1>
                    {(error == null ? "" : $"<p id=\"error\" role=\"alert\" style=\"color:#b00\">{error}</p>")}
                    <form method="post" action="/cymetia/registration/{H(token)}/step2"><input type="hidden" name="data" value="{H(P("data"))}">
                    <p><label for="firstName">First name</label><br><input id="firstName" name="firstName" value="{H(P("firstName") == "" ? D("FirstName") : P("firstName"))}"></p>
                    <p><label for="lastName">Last name</label><br><input id="lastName" name="lastName" value="{H(P("lastName") == "" ? D("LastName") : P("lastName"))}"></p>
                    <p><label for="email">Email</label><br><input id="email" name="email" type="email" value="{H(P("email"))}" required></p>
                    <p><label for="password">Password</label><br><input id="password" name="password" type="password" required></p>
                    <p><button id="register" type="submit">Create account</button></p>
                    </form>
                    """, error == null ? 200 : 400);
            }).DisableAntiforgery();

            app.MapGet("/cymetia/home", () => Page("CymeTia", $"""
                <h1>CymeTia</h1>
                <p id="cymetia-home">Your digital vault. <a href="{siteOrigin}/my-digital-vault">Open it in myNORRIVAN</a>.</p>
                """, 200));

            // ---- Estate Guru's hand-over (the nav links {EstateGuruDomain}/init, the estate planning page {EstateGuruDomain}/oauth2/init) ----

            foreach (var path in new[] { "/estateguru/init", "/estateguru/oauth2/init" })
                app.MapGet(path, (string? use) => Page("Estate Guru", $"""
                    <h1>Estate Guru</h1>
                    <p id="estateguru-init">Welcome{(string.IsNullOrEmpty(use) ? "" : $", {H(use)} customer")}. Your estate plan starts here.</p>
                    """, 200));
        }

        static CymeTiaAccount? Account(Store store, CymeTiaUser? user) =>
            store.Data.CymeTiaAccounts.FirstOrDefault(a => a.Id == user?.LsAccessToken?.LSSubject);

        /// <summary>One link step: the CymeTia account in the body and the portal user it names, both from the store.</summary>
        static IResult Link(Store store, CymeTiaUser user, Action<CymeTiaAccount, UserRecord> change)
        {
            var portalUser = store.FindUser(user?.NorrivanUserName);
            lock (store.Gate)
            {
                var account = Account(store, user);
                if (account == null || portalUser == null) return Results.BadRequest("Unknown CymeTia or portal user.");
                change(account, portalUser);
                return Results.Ok();
            }
        }

        static VaultItem WithShares(Store store, VaultItem item)
        {
            item.ItemShares = store.Data.VaultShares.Where(s => s.ItemExternalId == item.ExternalId).Select(s => ToItemShare(store, s)).ToList();
            return item;
        }

        static VaultItemShare ToItemShare(Store store, VaultShare share)
        {
            var person = store.Data.VaultPeople.First(p => p.ExternalId == share.RecipientExternalId);
            return new VaultItemShare { ExternalId = share.ExternalId, FirstName = person.FirstName, LastName = person.LastName, Email = person.Email, ShareType = share.ShareType };
        }

        static string H(string s) => WebUtility.HtmlEncode(s);

        static IResult Page(string title, string body, int status) => Results.Content(
            $"<!DOCTYPE html><html lang=\"en\"><head><meta charset=\"utf-8\"><title>{title}</title></head>" +
            $"<body style=\"font-family:sans-serif;max-width:28em;margin:3em auto\">{body}</body></html>", "text/html", Encoding.UTF8, status);
    }
}
