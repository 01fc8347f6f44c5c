// Stand-in for the legacy ASP.NET WebForms site framed under IFramesBaseURI (/legacy/{page}.aspx; LoginOkta.aspx?u=&r= signs the user in and opens page r), the form CDN (/cdn/forms/{file}, a blank PDF), and the public site (any other address: a page that names it).
using System.Net;
using System.Text;

namespace PortalApi.Endpoints;

public static class LegacySiteEndpoints
{
    public static void MapLegacySiteEndpoints(this WebApplication app)
    {
        app.MapGet("/legacy/{page}", (string page, string? u, string? r, Store store) =>
        {
            if (!page.EndsWith(".aspx", StringComparison.OrdinalIgnoreCase)) return Results.NotFound();
            var name = page[..^5];
            var signedIn = "";
            if (name.Equals("LoginOkta", StringComparison.OrdinalIgnoreCase))
            {
                UserRecord? user;
                lock (store.Gate) user = store.Data.Users.FirstOrDefault(x => x.Id == u);
                if (user == null || string.IsNullOrEmpty(r)) return Results.NotFound();
                name = r;
                signedIn = $"<p id=\"user\">Signed in as {WebUtility.HtmlEncode(user.Username)}</p>";
            }
            return Results.Content(
                $"<!DOCTYPE html><html lang=\"en\"><head><meta charset=\"utf-8\"><title>{WebUtility.HtmlEncode(name)}</title></head>" +
                $"<body style=\"font-family:sans-serif\"><h1 id=\"page\">{WebUtility.HtmlEncode(name)}</h1>{signedIn}</body></html>", "text/html", Encoding.UTF8);
        });

        app.MapGet("/cdn/forms/{file}", (string file, Store store) =>
        {
            lock (store.Gate)
                if (!store.Data.Forms.Any(f => string.Equals(f.FormFile, file, StringComparison.OrdinalIgnoreCase))) return Results.NotFound();
            return Results.File(BlankPdf(), "application/pdf");
        });

        // The public site (settings DotComRootDomainURL, SiteSwitchURL, AceURL): any other address a browser asks for
        // gets a plain page named after it; an API path that is not served stays 404.
        app.MapFallback((HttpContext ctx) =>
        {
            var path = ctx.Request.Path.Value ?? "/";
            if (!HttpMethods.IsGet(ctx.Request.Method) || path.StartsWith("/api/", StringComparison.OrdinalIgnoreCase)) return Results.NotFound();
            return Results.Content(
                $"<!DOCTYPE html><html lang=\"en\"><head><meta charset=\"utf-8\"><title>Public site</title></head>" +
                $"<body style=\"font-family:sans-serif\"><h1 id=\"page\">{WebUtility.HtmlEncode(path)}</h1></body></html>", "text/html", Encoding.UTF8);
        });
    }

    /// <summary>A one-page PDF with nothing on it.</summary>
    static byte[] BlankPdf()
    {
        var objects = new[]
        {
            "<< /Type /Catalog /Pages 2 0 R >>",
            "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
            "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 612 792] >>",
        };
        var pdf = new StringBuilder("%PDF-1.4\n");
        var offsets = new List<int>();
        for (int i = 0; i < objects.Length; i++)
        {
            offsets.Add(pdf.Length);
            pdf.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
        }
        int xref = pdf.Length;
        pdf.Append($"xref\n0 {objects.Length + 1}\n0000000000 65535 f \n");
        foreach (var o in offsets) pdf.Append($"{o:D10} 00000 n \n");
        pdf.Append($"trailer\n<< /Size {objects.Length + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
        return Encoding.ASCII.GetBytes(pdf.ToString());
    }
}
