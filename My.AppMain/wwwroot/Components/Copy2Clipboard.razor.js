// Copy2Clipboard: copies the text of the element whose id is given to the clipboard and returns the text copied.
export async function copy2Clipboard(id) {
    const text = document.getElementById(id).textContent;
    try {
        await navigator.clipboard.writeText(text);
    } catch {
        const area = document.createElement("textarea");
        area.value = text;
        area.setAttribute("readonly", "");
        area.style.position = "fixed";
        area.style.opacity = "0";
        document.body.appendChild(area);
        area.select();
        document.execCommand("copy");
        area.remove();
    }
    return text;
}
