// Stand-in for the portal backend Web API calls of the documents, help and claim pages (documents and their files, policy client inquiry, code lists, address options, death claims).
using System.ComponentModel.DataAnnotations;
using System.Text;

namespace PortalApi.Endpoints;

public static class DocumentsEndpoints
{
    public static void MapDocumentsEndpoints(this WebApplication app)
    {
        // The client's documents and tax forms, as listed rows.
        app.MapGet("/api/v1/documents", (string? clientId, Store store) =>
        {
            lock (store.Gate)
                return Results.Json(clientId != null && store.Data.Documents.TryGetValue(clientId, out var docs)
                    ? docs.Select(d => new UserDocuments { Name = d.Name, PolicyId = d.PolicyId, Description = d.Description, CreateDt = d.CreateDt, imageURL = d.imageURL }).ToList()
                    : new List<UserDocuments>());
        });

        // The file of one document (the query string its row's imageURL holds), as a PDF made from its stored text.
        app.MapGet("/api/v1/ViewDocuments", (string? clientId, string? docId, Store store) =>
        {
            DocumentRecord? doc;
            lock (store.Gate)
                doc = clientId != null && store.Data.Documents.TryGetValue(clientId, out var docs) ? docs.FirstOrDefault(d => d.Id == docId) : null;
            return doc == null ? Results.NotFound() : Results.File(Pdf(doc.Text), "application/pdf", doc.Description + ".pdf");
        });

        // The clients on a policy (its owner), with the full government id for the callers' last-four checks; no clients when the policy is unknown.
        app.MapGet("/api/public/v1/ClientInquiry", (string? policyId, Store store) =>
        {
            lock (store.Gate)
            {
                var owned = store.Data.Policies.SelectMany(p => p.Value.Select(policy => (ClientId: p.Key, Policy: policy)))
                    .Where(x => string.Equals(x.Policy.PolicyID, policyId?.Trim(), StringComparison.OrdinalIgnoreCase)).ToList();
                if (owned.Count == 0) return Results.Json(new ClientInquiries());
                return Results.Json(new ClientInquiries
                {
                    Clients = owned.Join(store.Data.Clients, x => x.ClientId, c => c.ClientId, (x, c) => new ClientInquiries.ClientInquiryClient
                    {
                        ClientId = c.ClientId, ClientIsOwner = true, FirstName = c.ClientType == "Company" ? c.CompanyName : c.FirstName, LastName = c.LastName,
                        GovtId = c.GovId, PolicyId = x.Policy.PolicyID, PolicyStatus = x.Policy.StatusCode == "1" ? "ACTIVE" : x.Policy.Status,
                    }).ToList(),
                });
            }
        });

        // A code list by name; an unknown name has no codes.
        app.MapGet("/api/public/v1/GetExternalCodes", (string? key, Store store) =>
        {
            lock (store.Gate)
                return Results.Json(new ExternalCodesData
                {
                    ExternalCodes = key != null && store.Data.ExternalCodes.TryGetValue(key, out var codes) ? codes.ToList() : new List<ExternalCode>(),
                });
        });

        // Files a death claim: the form's own rules, every policy number given must be on file and the relationship a known code; 400 with the reasons otherwise.
        app.MapPost("/api/public/v1/ProcessDeathClaim", (DeathClaimValidate claim, Store store) =>
        {
            var results = new List<ValidationResult>();
            Validator.TryValidateObject(claim, new ValidationContext(claim), results, validateAllProperties: true);
            var errors = results.Select(r => r.ErrorMessage).ToList();
            lock (store.Gate)
            {
                var policyIds = store.Data.Policies.Values.SelectMany(l => l).Select(p => p.PolicyID).ToHashSet(StringComparer.OrdinalIgnoreCase);
                errors.AddRange((claim.PolicyNumbers ?? Array.Empty<string>()).Where(n => !policyIds.Contains(n)).Select(n => $"Policy or contract {n} was not found."));
                var roles = store.Data.ExternalCodes.TryGetValue("txrole", out var codes) ? codes.Select(c => c.key).ToHashSet() : new HashSet<string>();
                if (claim.RelationshipToInsured != null && !roles.Contains(claim.RelationshipToInsured)) errors.Add("Relationship to the insured/annuitant is not known.");
                if (claim.RelationshipToRecipient != null && !roles.Contains(claim.RelationshipToRecipient)) errors.Add("Relationship of the recipient is not known.");
                if (errors.Count > 0) return Results.BadRequest(string.Join(" ", errors));
                store.Data.DeathClaims.Add(claim);
            }
            return Results.Ok();
        });
    }

    /// <summary>A one-page PDF showing the given lines of text.</summary>
    static byte[] Pdf(string text)
    {
        var content = new StringBuilder("BT /F1 12 Tf 72 740 Td 16 TL\n");
        foreach (var line in text.Split('\n'))
            content.Append('(').Append(line.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)")).Append(") Tj T*\n");
        content.Append("ET");
        var objects = new[]
        {
            "<< /Type /Catalog /Pages 2 0 R >>",
            "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
            "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 612 792] /Resources << /Font << /F1 4 0 R >> >> /Contents 5 0 R >>",
            "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>",
            $"<< /Length {Encoding.Latin1.GetByteCount(content.ToString())} >>\nstream\n{content}\nendstream",
        };
        var pdf = new StringBuilder("%PDF-1.4\n");
        var offsets = new List<int>();
        for (int i = 0; i < objects.Length; i++)
        {
            offsets.Add(Encoding.Latin1.GetByteCount(pdf.ToString()));
            pdf.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
        }
        int xref = Encoding.Latin1.GetByteCount(pdf.ToString());
        pdf.Append($"xref\n0 {objects.Length + 1}\n0000000000 65535 f \n");
        foreach (var offset in offsets) pdf.Append($"{offset:D10} 00000 n \n");
        pdf.Append($"trailer\n<< /Size {objects.Length + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
        return Encoding.Latin1.GetBytes(pdf.ToString());
    }
}
