/*
 * Component base for the report-death page; its only member is the injected IGlobalVariables
 * service, exposed to derived components.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using My.AppMain.Components;
using My.AppMain.Infrastructure;
using My.AppMain.Interfaces;
using My.AppMain.Services;
using My.Shared.Infrastructure;
using My.Shared.Models;

namespace My.AppMain.Pages
{


    public class ReportDeathBase : ComponentBase
	{
		[Inject]
		protected IGlobalVariables GlobalVariables { get; set; } = null!;
	}
}
