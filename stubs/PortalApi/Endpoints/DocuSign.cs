// Stand-in for DocuSign: the embedded signing ceremony (returns to the address it was given with event=signing_complete) and the PowerForms the forms library links to.
using System.Net;
using System.Text;

namespace PortalApi.Endpoints;

public static class DocuSignEndpoints
{
    public static void MapDocuSignEndpoints(this WebApplication app)
    {
        // Opens for any envelope with a delivery, any number of times; DocuSign recipient view
        // URLs are single-use and short-lived.
        app.MapGet("/docusign/signing", (string? envelopeId, string? returnUrl, Store store) =>
        {
            lock (store.Gate)
                if (envelopeId == null || returnUrl == null || !store.Data.EDelivery.Values.Any(d => d.EnvelopeID == envelopeId))
                    return Results.NotFound();
            return Page("Sign your documents", $"""
                <h1>Review and sign</h1>
                <p>Envelope <span id="envelope">{WebUtility.HtmlEncode(envelopeId)}</span></p>
                <form method="post" action="/docusign/signing">
                <input type="hidden" name="envelopeId" value="{WebUtility.HtmlEncode(envelopeId)}">
                <input type="hidden" name="returnUrl" value="{WebUtility.HtmlEncode(returnUrl)}">
                <p><button id="finish" type="submit">Finish</button></p>
                </form>
                """);
        });

        // Finish: the envelope counts as signed, and the signer goes back with the signing event.
        app.MapPost("/docusign/signing", async (HttpRequest request, Store store) =>
        {
            var form = await request.ReadFormAsync();
            string envelopeId = form["envelopeId"], returnUrl = form["returnUrl"];
            lock (store.Gate)
            {
                if (string.IsNullOrEmpty(returnUrl) || !store.Data.EDelivery.Values.Any(d => d.EnvelopeID == envelopeId)) return Results.NotFound();
                if (!store.Data.SignedEnvelopes.Contains(envelopeId)) store.Data.SignedEnvelopes.Add(envelopeId);
            }
            // Always signing_complete, since the page has only Finish; DocuSign can also return
            // events such as cancel or decline.
            return Results.Redirect(returnUrl + (returnUrl.Contains('?') ? "&" : "?") + "event=signing_complete");
        });

        app.MapGet("/docusign/powerform", (string? form) =>
            Page("PowerForm", $"<h1>PowerForm</h1><p id=\"form\">{WebUtility.HtmlEncode(form)}</p>"));
    }

    static IResult Page(string title, string body) => Results.Content(
        $"<!DOCTYPE html><html lang=\"en\"><head><meta charset=\"utf-8\"><title>{title}</title></head>" +
        $"<body style=\"font-family:sans-serif;max-width:32em;margin:3em auto\">{body}</body></html>", "text/html", Encoding.UTF8);
}
