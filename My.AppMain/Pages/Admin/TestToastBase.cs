/*
 * Shows a fixed test toast of the requested type through the referenced Toaster component.
 */
using Microsoft.AspNetCore.Components;
using My.AppMain.Components;

namespace My.AppMain.Pages.Admin;
public class TestToastBase : ComponentBase
{

    #region Component References
    protected Toaster? Toaster { get; set; }
    #endregion

    protected async Task AddToast(ToasterBase.ToastType toastType)
    {
        await Toaster!.ShowToast("Test", "This is a test toast", toastType);
    }
}
