/*
 * Async analytics calls: record a page view, identify a client with data, track named events, and
 * reset.
 */
using My.Shared.Infrastructure;

namespace My.AppMain.Infrastructure
{
    public interface ISegment
    {
        Task RecoredPageView();
        Task IdentifyEvent(string norrivanClientId, SegmentIdentifyData segmentData);
        Task TrackEvent(string eventName, SegmentTrackData segmentData);
        Task ResetEvent();
    }
}
