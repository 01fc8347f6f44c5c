/*
 * Backs a toast test page: AddToast asks the injected IToaster for a toast of the caller's chosen
 * type, titled "Toast!", carrying three fixed sample message lines.
 */
namespace My.AppMain.Pages.Admin
{
	using Components;
	using Microsoft.AspNetCore.Components;
	using Microsoft.AspNetCore.Components.Web;
	using static Components.ToasterBase;

	public class TestToastBase : ComponentBase
	{
		[Inject]
		public IToaster Toaster { get; set; }

		protected async Task AddToast(ToastType type)
		{
			List<string> Messages = [
				"Message one",
				"The second Message",
				"There, here it is, the third."
			];

			await Toaster.AddToast(type, "Toast!", Messages);
		}
	}
}
