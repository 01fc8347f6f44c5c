namespace My.AppMain.Pages.Admin
{
	using Microsoft.AspNetCore.Components;

	/// <summary>
	/// Empty code-behind; the page markup alone renders everything shown.
	/// </summary>
	public partial class TestSlimLayoutBase : ComponentBase
	{
	}
}
