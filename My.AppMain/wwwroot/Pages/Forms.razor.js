// Forms: focus and scroll helpers for the forms page and its DocuSign modal.
export function focusOn(id) {
    const el = document.getElementById(id);
    if (!el) return "";
    el.focus();
    return id;
}

export function scrollToSection(id) {
    const el = document.getElementById(id);
    if (!el) return "";
    el.scrollIntoView({ behavior: "smooth", block: "start" });
    return id;
}
