// OneIncModal: opens the OneInc PortalOne modal (window.portalOne) and forwards its container events to OneIncModalBase.
let current = null;

function waitForPortalOne(timeoutMs = 10000) {
    const started = Date.now();
    return new Promise((resolve, reject) => {
        (function check() {
            if (window.portalOne) return resolve(window.portalOne);
            if (Date.now() - started > timeoutMs) return reject(new Error("The OneInc payment script did not load."));
            setTimeout(check, 100);
        })();
    });
}

function call(dotNetRef, method, ...args) {
    dotNetRef.invokeMethodAsync(method, ...args).catch(err => console.error(`OneIncModal: ${method} failed`, err));
}

function detach() {
    if (!current) return;
    for (const [name, handler] of Object.entries(current.handlers)) {
        current.container.removeEventListener(name, handler);
    }
    current = null;
}

function attach(dotNetRef, container) {
    detach();
    const handlers = {
        "portalOne.load": () => call(dotNetRef, "OneIncLoadedEventFired"),
        "portalOne.unload": () => call(dotNetRef, "OneIncUnloadedEventFired"),
        "portalOne.saveComplete": e => call(dotNetRef, "OneIncSaveCompleteEventFired", JSON.stringify(e.detail)),
        "portalOne.paymentComplete": e => call(dotNetRef, "OneIncPaymentCompleteEventFired", JSON.stringify(e.detail)),
        "portalOne.error": e => call(dotNetRef, "OneIncErrorEventFired", JSON.stringify(e.detail)),
    };
    for (const [name, handler] of Object.entries(handlers)) {
        container.addEventListener(name, handler);
    }
    current = { container, handlers };
}

async function open(action, dotNetRef, container, options) {
    try {
        const portalOne = await waitForPortalOne();
        attach(dotNetRef, container);
        portalOne[action](container, options);
    } catch (err) {
        call(dotNetRef, "OneIncErrorEventFired", JSON.stringify({ Description: err.message, Details: null }));
    }
}

export function makePayment(dotNetRef, oneIncDiv, paymentInfo) {
    return open("makePayment", dotNetRef, oneIncDiv, paymentInfo);
}

export function manageWallet(dotNetRef, oneIncDiv, oneIncData) {
    return open("manageWallet", dotNetRef, oneIncDiv, oneIncData);
}

export function cleanup() {
    const container = current?.container;
    detach();
    if (container) window.portalOne?.close(container);
}
