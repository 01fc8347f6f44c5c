/*
 * Demonstrates the PageGnome component. On first render it shows the waiting indicator around a
 * five-second background delay, and buttons show or hide its error and success messages or repeat
 * the spinner demo.
 */
using Microsoft.AspNetCore.Components;
using My.AppMain.Components;

namespace My.AppMain.Pages.Admin;
public class TestGnomeBase : ComponentBase
{
	#region Component References

	protected PageGnome? Gnome { get; set; }

	#endregion

    #region Protected Methods
    protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // This runs only on the first render, because Gnome is a component reference that is
            // set once the page has rendered.
            if (firstRender)
            {
                Gnome!.StartWaiting();
                await DoSomethingImportant();
                Gnome!.StopWaiting();
            }
        }

        protected void ShowDefaultError()
	{
		Gnome!.ShowError();	
	}

    protected void ShowCustomError()
    {
        Gnome!.ShowError("Bad News", "Something went horribly wrong!");
    }

    protected void HideError()
    {
        Gnome!.HideError();
    }

    protected void ShowSuccess()
    {
        Gnome!.ShowSuccess("Congratulations!", "You're doing great!");
    }

    protected void HideSuccess()
    {
        Gnome!.HideSuccess();
    }

    protected async void ShowSpinner()
    {
        Gnome!.StartWaiting();
        await DoSomethingImportant();
        Gnome!.StopWaiting();
    }
    
    #endregion

    #region Private Methods
        private async Task DoSomethingImportant()
        {
            // Simulates slow work, with the five-second delay running on a thread-pool task.
            await Task.Run(async () =>
            {
                await Task.Delay(TimeSpan.FromSeconds(5));
            });
        }
    #endregion


}
