// Stand-in for the portal backend Web API calls of e-delivery (upsell offers, signing, policy acceptance, requirements, IR notes) and the public forms catalogue.
namespace PortalApi.Endpoints;

public static class DeliveryEndpoints
{
    public static void MapDeliveryEndpoints(this WebApplication app)
    {
        app.MapGet("/api/v1/UpsellOptions", (string? policyId, Store store) =>
        {
            lock (store.Gate)
                return Results.Json(policyId != null && store.Data.UpsellOptions.TryGetValue(policyId, out var list) ? list : new List<UpsellOption>());
        });

        // Records the answer to each offer: "N" keeps the current coverage, a mode letter takes that amount.
        app.MapPost("/api/v1/UpsellChoice", (UpsellSelection selection, HttpContext ctx, Store store) =>
        {
            lock (store.Gate)
            {
                var refused = PendingDelivery(ctx, store, selection.PolicyID, selection.EnvelopeID);
                if (refused != null) return refused;
                if (!store.Data.UpsellOptions.TryGetValue(selection.PolicyID, out var offers)) return NotAcceptable("The policy has no coverage offers.");
                if (selection.UpsellOptions == null || selection.UpsellOptions.Any(o => string.IsNullOrEmpty(o.PolicyUpsellAcceptCode) || !offers.Any(x => x.FaceAmt == o.FaceAmt)))
                    return NotAcceptable("Answer each coverage offer of the policy.");
                foreach (var answer in selection.UpsellOptions)
                    offers.First(x => x.FaceAmt == answer.FaceAmt).PolicyUpsellAcceptCode = answer.PolicyUpsellAcceptCode;
                return Results.Ok();
            }
        });

        // The address of the signing ceremony at the DocuSign stand-in; it returns to AfterSignatureURL.
        app.MapPost("/api/v1/SignatureURL", (EDeliveryView view, HttpContext ctx, Store store) =>
        {
            lock (store.Gate)
            {
                var refused = PendingDelivery(ctx, store, view.PolicyID, view.EnvelopeID);
                if (refused != null) return refused;
                if (string.IsNullOrEmpty(view.AfterSignatureURL)) return NotAcceptable("No return address.");
                return Results.Text($"{ctx.Request.Scheme}://{ctx.Request.Host}/docusign/signing?envelopeId={Uri.EscapeDataString(view.EnvelopeID)}&returnUrl={Uri.EscapeDataString(view.AfterSignatureURL)}");
            }
        });

        // After signing: the envelope must have been signed at DocuSign; the delivery then waits for acceptance.
        app.MapGet("/api/v1/CompletedDocument", (string? envelopeId, string? policyId, HttpContext ctx, Store store) =>
        {
            lock (store.Gate)
            {
                var refused = PendingDelivery(ctx, store, policyId, envelopeId);
                if (refused != null) return refused;
                if (!store.Data.SignedEnvelopes.Contains(envelopeId)) return NotAcceptable("The envelope is not signed.");
                var delivery = store.Data.EDelivery[ctx.SignedInUser().ClientId];
                delivery.HasPendingEdelivery = false;
                delivery.HasEdeliveryEDEL = true;
                return Results.Ok();
            }
        });

        // The accept or decline answer for a signed policy. Answers ACCEPTED, DECLINED, or REDATE when the decline reason means a reissue.
        app.MapPost("/api/v1/SaveProcessingOptionsByPolicyId", (EdeliveryClientProcessingOption choice, HttpContext ctx, Store store) =>
        {
            lock (store.Gate)
            {
                var delivery = Delivery(ctx, store, choice.PolicyId);
                if (delivery == null || !delivery.HasEdeliveryEDEL) return NotAcceptable("The policy is not awaiting acceptance.");
                if (!choice.OptedIn && (!store.Data.ExternalCodes.TryGetValue("declinereason", out var reasons) || !reasons.Any(r => r.key == choice.OptedValue)))
                    return NotAcceptable("Select the reason for declining the policy.");
                store.Data.PolicyAcceptChoices[choice.PolicyId] = choice;
                if (choice.OptedIn) return Results.Text("ACCEPTED");
                delivery.HasEdeliveryEDEL = false;
                return Results.Text(store.Data.RedateDeclineReasons.Contains(choice.OptedValue) ? "REDATE" : "DECLINED");
            }
        });

        // Completes the policy's EDLVY requirement once the policy has been accepted.
        app.MapPost("/api/v1/UpdateEDLVYRequirement", (UpdateEDLVYRequirement update, HttpContext ctx, Store store) =>
        {
            lock (store.Gate)
            {
                var delivery = Delivery(ctx, store, update.PolicyId);
                if (delivery == null || delivery.EnvelopeID != update.EnvelopeId) return NotAcceptable("No delivery of this policy and envelope.");
                if (!store.Data.PolicyAcceptChoices.TryGetValue(update.PolicyId, out var choice) || !choice.OptedIn) return NotAcceptable("The policy has not been accepted.");
                var requirement = store.Data.Requirements.GetValueOrDefault(update.PolicyId)?.FirstOrDefault(r => r.RequirementCode == "EDLVY");
                if (requirement == null) return NotAcceptable("The policy has no e-delivery requirement.");
                requirement.Status = "Completed";
                delivery.HasEdeliveryEDEL = false;
                return Results.Ok();
            }
        });

        // A note on the policy's ImageRight drawer; only on a policy of the signed-in client.
        app.MapPost("/api/v1/WriteIRNote", (IRNote note, HttpContext ctx, Store store) =>
        {
            lock (store.Gate)
            {
                if (!OwnsPolicy(ctx, store, note.PolicyId)) return NotAcceptable("Unknown policy.");
                if (string.IsNullOrEmpty(note.NoteCode)) return NotAcceptable("No note code.");
                store.Data.IRNotes.Add(note);
                return Results.Ok();
            }
        });

        // The PowerForm addresses are kept relative to this host (the DocuSign stand-in).
        app.MapGet("/api/public/v1/GetForms", (HttpContext ctx, Store store) =>
        {
            lock (store.Gate)
                return Results.Json(store.Data.Forms.Select(f => new Form
                {
                    FormCode = f.FormCode, FormName = f.FormName, FormFile = f.FormFile, CategoryCode = f.CategoryCode, CompanyCode = f.CompanyCode,
                    Order = f.Order, PublicDescription = f.PublicDescription, SubDescription = f.SubDescription,
                    SignatureUrl = string.IsNullOrEmpty(f.SignatureUrl) ? f.SignatureUrl : $"{ctx.Request.Scheme}://{ctx.Request.Host}{f.SignatureUrl}",
                }).ToList());
        });
    }

    static bool OwnsPolicy(HttpContext ctx, Store store, string? policyId) =>
        policyId != null && store.Data.Policies.TryGetValue(ctx.SignedInUser().ClientId, out var list) && list.Any(p => p.PolicyID == policyId);

    /// <summary>The signed-in client's e-delivery record when it is about this policy, else null.</summary>
    static EDeliveryDetails? Delivery(HttpContext ctx, Store store, string? policyId) =>
        policyId != null && store.Data.EDelivery.TryGetValue(ctx.SignedInUser().ClientId, out var d) && d.PolicyID == policyId ? d : null;

    /// <summary>Null when the signed-in client has this policy and envelope pending signature, else the refusal.</summary>
    static IResult? PendingDelivery(HttpContext ctx, Store store, string? policyId, string? envelopeId)
    {
        var delivery = Delivery(ctx, store, policyId);
        return delivery != null && delivery.HasPendingEdelivery && delivery.EnvelopeID == envelopeId ? null : NotAcceptable("No pending delivery of this policy and envelope.");
    }

    static IResult NotAcceptable(string content) => Results.Json(new { content }, statusCode: StatusCodes.Status406NotAcceptable);
}
