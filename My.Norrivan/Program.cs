/*
 * Top-level statements build the WebAssembly host: they mount the root components, register the
 * app services through AddPortalServices, add OIDC sign-in from the Okta settings, and run.
 * AddPortalServices reads configuration once into singletons and routes the named PortalApi client
 * through PublicPathsAuthorizationHandler, so each APIService request passes through the token
 * step. The handler's IAccessTokenProvider comes from AddOidcAuthentication. The container
 * resolves it only when a client is first created, so the order of those two registrations does
 * not matter.
 */
using Blazored.LocalStorage;
using BlazorApplicationInsights;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using My.AppMain;
using My.AppMain.Infrastructure;
using My.AppMain.Interfaces;
using My.AppMain.Models.Okta;
using My.AppMain.Services;
using My.Norrivan;
using My.Norrivan.Services;

var builder = WebAssemblyHostBuilder.CreateDefault(args);
builder.RootComponents.Add<App>("#app");
// head::after appends HeadOutlet's output at the end of the head element, where page titles and
// meta tags go.
builder.RootComponents.Add<HeadOutlet>("head::after");

builder.Services.AddPortalServices(builder.Configuration);

builder.Services.AddOidcAuthentication(options =>
{
    // Bind copies the keys of the Okta section onto the ProviderOptions properties of the same
    // name; absent keys leave the defaults in place.
    builder.Configuration.Bind("Okta", options.ProviderOptions);
});
// The not-found page's layout checks the user outside any AuthorizeRouteView.
builder.Services.AddCascadingAuthenticationState();

await builder.Build().RunAsync();

namespace My.Norrivan
{
    public static class PortalServices
    {
        /// <summary>
        /// Everything the pages inject, built from the site's settings. Sign-in is added by the caller.
        /// </summary>
        public static IServiceCollection AddPortalServices(this IServiceCollection services, IConfiguration configuration)
        {
            // Built once, at registration, from configuration that is already loaded.
            services.AddSingleton<IGlobalVariables>(CreateGlobalVariables(configuration));
            services.AddSingleton<IAppState, AppState>();
            services.AddSingleton<IFormFactor, FormFactor>();
            services.AddSingleton<IEventMessagingService, EventMessagingService>();
            // A factory lets the cache receive IJSRuntime from the container alongside its numeric
            // constructor argument.
            services.AddSingleton<IDataCache>(sp => new DataCache(60, sp.GetRequiredService<IJSRuntime>()));
            // In Blazor WebAssembly a scoped service lives as long as the app, just as a singleton
            // does.
            services.AddScoped<ISegment, My.AppMain.Infrastructure.Segment>();
            services.AddBlazoredLocalStorage();
            // Needs AddBlazoredLocalStorage above, because LocalStorageService wraps the library
            // service that it registers.
            services.AddScoped<My.AppMain.Services.ILocalStorageService, LocalStorageService>();
            services.AddBlazorApplicationInsights();

            services.AddTransient<PublicPathsAuthorizationHandler>();
            // The lambda runs when a client is created, so a missing PortalApi:BaseAddress throws
            // at that point, not at startup. Relative request URLs resolve against this base
            // address.
            services.AddHttpClient("PortalApi", client => client.BaseAddress = new Uri(configuration["PortalApi:BaseAddress"]))
                .AddHttpMessageHandler<PublicPathsAuthorizationHandler>();
            // Taking the named client gives APIService both the base address and the token
            // handler.
            services.AddScoped<IAPIService>(sp => new APIService(sp.GetRequiredService<IHttpClientFactory>().CreateClient("PortalApi"), sp.GetRequiredService<IDataCache>()));

            services.AddAuthorizationCore(options =>
            {
                options.AddPolicy("Policyholder", policy => policy.RequireAssertion(context => context.User.ToAppRoles().InRolePolicyholder));
                options.AddPolicy("CustomerService", policy => policy.RequireAssertion(context => context.User.ToAppRoles().InRoleCustomerService));
            });
            return services;
        }

        private static GlobalVariables CreateGlobalVariables(IConfiguration configuration)
        {
            // A missing key gives null, which is passed straight into the constructors. Only
            // CurrentProject is checked, because Enum.Parse throws on null or on an unknown name.
            var site = configuration.GetSection("GlobalVariables");
            var contact = configuration.GetSection("ContactInfo");
            var identity = configuration.GetSection("CorporateIdentity");
            var powerform = configuration.GetSection("DocusignPowerform");
            var cymeTia = configuration.GetSection("CymeTia");
            return new GlobalVariables(
                Enum.Parse<WasmProject>(site["CurrentProject"]),
                site["CurrentProjectName"],
                site["DotComRootDomainURL"],
                site["SiteSwitchURL"],
                site["SiteURL"],
                site["IFramesBaseURI"],
                site["AceURL"],
                site["FormCDNURL"],
                site["ImageCDNURL"],
                new ContactInfo(contact["AnnuityFax"], contact["CustomerServiceAddressLine1"], contact["CustomerServiceAddressCity"],
                    contact["CustomerServiceAddressState"], contact["CustomerServiceAddressZip"], contact["CustomerServiceEmail"],
                    contact["CustomerServiceFax"], contact["CustomerServiceHours"], contact["CustomerServicePhone"],
                    contact["DeliveryRequirementAddressLine1"], contact["DeliveryRequirementAddressCity"], contact["DeliveryRequirementAddressState"],
                    contact["DeliveryRequirementAddressZip"], contact["OvernightMailAddressLine1"], contact["OvernightMailAddressCity"],
                    contact["OvernightMailAddressState"], contact["OvernightMailAddressZip"], contact["PaymentAddressLine1"],
                    contact["PaymentAddressCity"], contact["PaymentAddressState"], contact["PaymentAddressZip"],
                    contact["RecordsDeptEmail"], contact["RegistrationEmail"], contact["SMSFromService"]),
                new CorporateIdentity(identity["BrandID"], identity["Company"], identity["CompanyFullName"], identity["CompanyShortName"],
                    identity["TermsFullName"], identity["TermsShortName"], identity["CompanyName"]),
                new DocusignPowerform(powerform["ChangeOfBeneficiary"], powerform["DividendRequest"], powerform["PolicyChange"],
                    powerform["PolicyChangeRemoveRating"], powerform["PolicyLoanRequest"], powerform["PolicySurrender"],
                    powerform["BankAccountEFT"], powerform["CreditCard"], powerform["RecurringCreditCard"], powerform["ElectronicFundsTransfer"]),
                new CymeTia(cymeTia["ClientId"], cymeTia["RedirectUri"], cymeTia["Scopes"], cymeTia["Domain"], cymeTia["RegisterToken"], cymeTia["EstateGuruDomain"]),
                new SAMConfiguration(configuration["SAMConfiguration:AgencyID"]),
                new Banking(configuration["Banking:OneIncURL"]));
        }
    }
}
