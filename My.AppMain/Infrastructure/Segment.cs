/*
 * Forwards analytics calls from .NET to functions in a JavaScript module, one method per function,
 * passing the arguments through unchanged.
 */
using My.Shared.Infrastructure;
using My.Shared.Models;
using Microsoft.JSInterop;

namespace My.AppMain.Infrastructure;

public class Segment : ISegment
{
    public Segment(IJSRuntime jsr)
    {
        jsRuntime = jsr;
    }

    private const string JAVASCRIPT_PATH = "./_content/My.AppMain/Components/Segment.razor.js";
    private IJSRuntime jsRuntime { get; }

    /// <summary>
    /// Each method imports the module again and then calls its function by name; an interop failure
    /// is not caught here and reaches the caller.
    /// </summary>
    public async Task RecoredPageView()
    {
        var module = await jsRuntime.InvokeAsync<IJSObjectReference>("import", JAVASCRIPT_PATH);
        await module.InvokeVoidAsync("recordPageView");
    }
    public async Task IdentifyEvent(string norrivanClientId, SegmentIdentifyData segmentData)
    {
        var module = await jsRuntime.InvokeAsync<IJSObjectReference>("import", JAVASCRIPT_PATH);
        // The client id and the data object become the function's two arguments, serialized by JS
        // interop.
        await module.InvokeVoidAsync("identifyEvent", norrivanClientId, segmentData);
    }
    public async Task TrackEvent(string eventName, SegmentTrackData segmentData)
    {
        var module = await jsRuntime.InvokeAsync<IJSObjectReference>("import", JAVASCRIPT_PATH);
        await module.InvokeVoidAsync("trackEvent", eventName, segmentData);
    }
    public async Task ResetEvent()
    {
        var module = await jsRuntime.InvokeAsync<IJSObjectReference>("import", JAVASCRIPT_PATH);
        await module.InvokeVoidAsync("resetEvent");
    }
}
