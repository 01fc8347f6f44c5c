// FormsIFrame: sizes the legacy-page iframe to its content and signs the portal out when the framed page signs out.
let resizeListener = null;
let logoutListener = null;

function fallbackHeight(iframe) {
    const top = iframe.getBoundingClientRect().top + window.scrollY;
    return `${Math.max(600, Math.round(window.innerHeight - top - 16))}px`;
}

function readableDocument(iframe) {
    try {
        const doc = iframe.contentDocument;
        return doc?.documentElement && doc.URL !== "about:blank" ? doc : null;
    } catch {
        return null;
    }
}

function heightFrom(data) {
    const value = typeof data === "object" && data !== null ? Number(data.height) : NaN;
    return Number.isFinite(value) && value > 0 ? Math.ceil(value) : 0;
}

function isLogout(data) {
    if (typeof data === "string") return data.trim().toLowerCase() === "logout";
    return typeof data === "object" && data !== null && String(data.type ?? data.action ?? "").toLowerCase() === "logout";
}

export function setIFrameResizer(iframe) {
    if (!iframe) return;
    let observer = null;
    const follow = () => {
        observer?.disconnect();
        observer = null;
        const doc = readableDocument(iframe);
        if (!doc) return;
        const fit = () => {
            const height = Math.ceil(doc.documentElement.getBoundingClientRect().height);
            if (height > 0) iframe.style.height = `${height}px`;
        };
        fit();
        if (window.ResizeObserver) {
            observer = new ResizeObserver(fit);
            observer.observe(doc.documentElement);
        }
    };

    iframe.style.height = fallbackHeight(iframe);
    iframe.addEventListener("load", follow);
    if (readableDocument(iframe)?.readyState === "complete") follow();

    if (resizeListener) window.removeEventListener("message", resizeListener);
    resizeListener = e => {
        if (e.source !== iframe.contentWindow) return;
        const height = heightFrom(e.data);
        if (height) iframe.style.height = `${height}px`;
    };
    window.addEventListener("message", resizeListener);
}

export function logoutFromIFrame(base, dotNetRef) {
    if (!base || !dotNetRef) {
        console.warn("FormsIFrame: logoutFromIFrame needs the frames base address and a .NET reference.");
        return;
    }
    const origin = new URL(base, location.href).origin;
    if (logoutListener) window.removeEventListener("message", logoutListener);
    logoutListener = e => {
        if (e.origin !== origin || !isLogout(e.data)) return;
        window.removeEventListener("message", logoutListener);
        logoutListener = null;
        dotNetRef.invokeMethodAsync("LogOut").catch(err => console.error("FormsIFrame: LogOut failed", err));
    };
    window.addEventListener("message", logoutListener);
}
