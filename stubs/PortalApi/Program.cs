// Stand-in for what sits outside the portal: its backend Web API and the Okta sign-in server, on one host (default http://localhost:5100).
using PortalApi;
using PortalApi.Endpoints;

var builder = WebApplication.CreateBuilder(args);
if (string.IsNullOrEmpty(builder.Configuration["urls"])) builder.WebHost.UseUrls("http://localhost:5100");

// Seed file: configuration key SeedFile (a test may set it), else Data/seed.json beside the project or the build output.
builder.Services.AddSingleton(sp =>
{
    var seedFile = sp.GetRequiredService<IConfiguration>()["SeedFile"];
    if (string.IsNullOrEmpty(seedFile))
    {
        seedFile = Path.Combine(sp.GetRequiredService<IWebHostEnvironment>().ContentRootPath, "Data", "seed.json");
        if (!File.Exists(seedFile)) seedFile = Path.Combine(AppContext.BaseDirectory, "Data", "seed.json");
    }
    return new Store(seedFile);
});
builder.Services.AddSingleton<OktaKeys>();
builder.Services.ConfigureHttpJsonOptions(o => { o.SerializerOptions.PropertyNameCaseInsensitive = true; });
var siteOrigin = builder.Configuration["SiteOrigin"] ?? "http://localhost:5000";
builder.Services.AddCors(o => o.AddDefaultPolicy(p => p.WithOrigins(siteOrigin).AllowAnyHeader().AllowAnyMethod()));

var app = builder.Build();
app.Services.GetRequiredService<Store>(); // load the seed now, so a broken seed file stops the start
app.UseCors();
app.UseStaticFiles();
app.UseBackendAuth();

app.MapOktaEndpoints();
app.MapSignInEndpoints();
app.MapRegistrationEndpoints();
app.MapPolicyEndpoints();
app.MapPreferencesEndpoints();
app.MapDocumentsEndpoints();
app.MapVaultEndpoints();
app.MapCustomerServiceEndpoints();
app.MapDeliveryEndpoints();
app.MapDocuSignEndpoints();
app.MapLegacySiteEndpoints();
app.MapPaymentsEndpoints();

app.Run();

public partial class Program { }
