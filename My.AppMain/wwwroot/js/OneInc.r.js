// OneInc: opens the OneInc PortalOne modal (window.portalOne) for the payment pages and reports each event to .NET as one line of text (OneIncEventFired).
let current = null;

const describe = {
    "portalOne.load": () => "Loaded",
    "portalOne.unload": () => "Unloaded",
    "portalOne.paymentTypeChanged": d => `Payment Type Changed, PaymentCategory: ${d.paymentCategory}`,
    "portalOne.saveComplete": d => `Save Complete, TokenId: ${d.tokenId}, LastFour:${d.lastFourDigits}`,
    "portalOne.paymentComplete": d =>
        `Payment Complete, TransactionId: ${d.transactionId}, PaymentAmount:${money(d.paymentAmount)}, ` +
        `ConvenienceFee:${money(d.convenienceFee)}, LastFour:${d.lastFourDigits}`,
    "portalOne.error": d => `Error: ${d?.Description ?? "The payment could not be processed."}`,
};

function money(value) {
    return Number(value ?? 0).toFixed(2);
}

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

function report(dotNetRef, text) {
    dotNetRef.invokeMethodAsync("OneIncEventFired", text).catch(err => console.error("OneInc: OneIncEventFired failed", err));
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
    const handlers = {};
    for (const [name, text] of Object.entries(describe)) {
        handlers[name] = e => {
            report(dotNetRef, text(e.detail));
            if (name === "portalOne.unload") detach();
        };
        container.addEventListener(name, handlers[name]);
    }
    current = { container, handlers };
}

async function open(action, dotNetRef, container, options) {
    try {
        const portalOne = await waitForPortalOne();
        attach(dotNetRef, container);
        portalOne[action](container, options);
    } catch (err) {
        report(dotNetRef, `Error: ${err.message}`);
    }
}

export function makePayment(dotNetRef, OneIncDiv, data) {
    return open("makePayment", dotNetRef, OneIncDiv, data);
}

export function manageWallet(dotNetRef, OneIncDiv, oneIncData) {
    return open("manageWallet", dotNetRef, OneIncDiv, oneIncData);
}
