// Toaster: shows the Bootstrap toast rendered with the given element id.
function nextFrame() {
    return new Promise(resolve => requestAnimationFrame(() => resolve()));
}

export async function initializeToast(toastId) {
    let el = document.getElementById(toastId);
    for (let tries = 0; !el && tries < 20; tries++) {
        await nextFrame();
        el = document.getElementById(toastId);
    }
    if (!el || !window.bootstrap?.Toast) {
        console.warn(`Toaster: cannot show toast ${toastId}.`);
        return;
    }
    bootstrap.Toast.getOrCreateInstance(el).show();
}
