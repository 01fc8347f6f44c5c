// Stand-in for the BlazorApplicationInsights package (not served here): only the members the portal calls.
using BlazorApplicationInsights.Models;
using Microsoft.JSInterop;

namespace BlazorApplicationInsights.Interfaces;

public interface IApplicationInsights
{
    void InitJSRuntime(IJSRuntime jsRuntime);
    Task TrackException(ExceptionTelemetry exception);
    Task TrackTrace(TraceTelemetry trace);
    Task StartTrackEvent(string name);
    Task StopTrackEvent(string name);
    Task SetAuthenticatedUserContext(string authenticatedUserId, string? accountId = null, bool storeInCookie = false);
    Task ClearAuthenticatedUserContext();
    Task Flush();
}
