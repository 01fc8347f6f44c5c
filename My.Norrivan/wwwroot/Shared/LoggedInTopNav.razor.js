// LoggedInTopNav: closes the mobile menu after a link in it is followed or a click lands outside it.
let installed = false;

function hideMobileMenu() {
    const menu = document.getElementById("mobileMenu");
    if (!menu?.classList.contains("show") || !window.bootstrap?.Collapse) return;
    bootstrap.Collapse.getOrCreateInstance(menu, { toggle: false }).hide();
}

function onClick(e) {
    const menu = document.getElementById("mobileMenu");
    if (!menu) return;
    const link = e.target.closest("a");
    if (menu.contains(e.target)) {
        if (link && !link.hasAttribute("data-bs-toggle")) hideMobileMenu();
    } else if (!link?.matches('[href="#mobileMenu"]')) {
        hideMobileMenu();
    }
}

export function navMenu() {
    if (!installed) {
        document.addEventListener("click", onClick);
        installed = true;
    }
    return "ready";
}
