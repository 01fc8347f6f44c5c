// VaultFileAdd: opens the file picker of the hidden InputFile.
export function triggerFileInput() {
    const input = document.getElementById("hiddenInputFile");
    if (!input) return "missing";
    input.click();
    return "opened";
}
