// SkipLink: moves focus to the page's main landmark.
export function SkipToMainContent() {
    const main = document.getElementById("main") ?? document.querySelector('main, [role="main"]');
    if (!main) return;
    if (!main.hasAttribute("tabindex")) main.setAttribute("tabindex", "-1");
    main.scrollIntoView({ block: "start" });
    main.focus({ preventScroll: true });
}
