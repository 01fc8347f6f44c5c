// Segment: thin wrappers over the Segment analytics.js global (window.analytics).
function analytics() {
    if (!window.analytics) {
        console.warn("Segment: window.analytics is not loaded; call skipped.");
        return null;
    }
    return window.analytics;
}

export function recordPageView() {
    analytics()?.page();
}

export function identifyEvent(norrivanClientId, segmentIdentifyData) {
    analytics()?.identify(norrivanClientId, segmentIdentifyData ?? {});
}

export function trackEvent(eventName, segmentTrackData) {
    analytics()?.track(eventName, segmentTrackData ?? {});
}

export function resetEvent() {
    analytics()?.reset();
}
