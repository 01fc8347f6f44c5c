// Stand-in for the BlazorApplicationInsights package: writes each telemetry call to the browser console.
using BlazorApplicationInsights.Interfaces;
using BlazorApplicationInsights.Models;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.JSInterop;

namespace BlazorApplicationInsights;

public class ApplicationInsights : IApplicationInsights
{
    private IJSRuntime? jsRuntime;

    public ApplicationInsights(IJSRuntime jsRuntime)
    {
        this.jsRuntime = jsRuntime;
    }

    public void InitJSRuntime(IJSRuntime jsRuntime) => this.jsRuntime = jsRuntime;

    public Task TrackException(ExceptionTelemetry exception) => Log("trackException", exception);
    public Task TrackTrace(TraceTelemetry trace) => Log("trackTrace", trace);
    public Task StartTrackEvent(string name) => Log("startTrackEvent", name);
    public Task StopTrackEvent(string name) => Log("stopTrackEvent", name);
    public Task SetAuthenticatedUserContext(string authenticatedUserId, string? accountId = null, bool storeInCookie = false)
        => Log("setAuthenticatedUserContext", new { authenticatedUserId, accountId });
    public Task ClearAuthenticatedUserContext() => Log("clearAuthenticatedUserContext", null);
    public Task Flush() => Task.CompletedTask;

    /// <summary>
    /// The package sends each call to the Application Insights JavaScript SDK, but this stub only
    /// writes it to the browser console. The stub also drops storeInCookie and makes Flush do
    /// nothing.
    /// </summary>
    private async Task Log(string call, object? data)
    {
        if (jsRuntime != null)
        {
            await jsRuntime.InvokeVoidAsync("console.info", "[Application Insights] " + call, data);
        }
    }
}

public static class ApplicationInsightsServiceCollectionExtensions
{
    public static IServiceCollection AddBlazorApplicationInsights(this IServiceCollection services)
        => services.AddSingleton<IApplicationInsights, ApplicationInsights>();
}
