// BSPopper: turns every [data-bs-toggle="popover"] on the page into a Bootstrap popover.
export function initializeBS() {
    if (!window.bootstrap?.Popover) {
        console.warn("BSPopper: Bootstrap is not loaded.");
        return;
    }
    document.querySelectorAll('[data-bs-toggle="popover"]')
        .forEach(el => bootstrap.Popover.getOrCreateInstance(el));
}
