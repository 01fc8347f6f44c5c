// Cobrowse: starts a screen-share session through the co-browse vendor global (window.cobrowse).
export function startCobrowseSession(forWhom) {
    if (!window.cobrowse?.startSession) {
        console.warn("Cobrowse: window.cobrowse is not loaded.");
        return null;
    }
    return window.cobrowse.startSession({ for: forWhom ?? null });
}
