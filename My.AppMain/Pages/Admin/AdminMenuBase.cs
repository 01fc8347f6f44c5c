/*
 * Component base whose only member is the injected IGlobalVariables service, which derived markup
 * can read.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using System.Security.Claims;

namespace My.AppMain.Pages.Admin
{
	public class AdminMenuBase: ComponentBase
	{
		[Inject]
		protected IGlobalVariables GlobalVariables { set; get; } = null;
	}
}
