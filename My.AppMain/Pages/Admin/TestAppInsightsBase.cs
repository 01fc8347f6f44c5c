/*
 * Admin test page base for Application Insights: one method throws an unhandled exception, and the
 * other starts and stops a tracked event named myEvent, flushing after each step.
 */
using BlazorApplicationInsights.Interfaces;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Logging;

namespace My.AppMain.Pages.Admin;
public class TestAppInsightsBase : ComponentBase
{
	[Inject]
	private ILogger<Index>? Logger { get; set; }

	[Inject]
	private IApplicationInsights? AppInsights { get; set; }

	protected void ThrowError()
	{
		throw new Exception("This method is doomed to fail");
	}

	protected async Task StartStopTrackEvent()
	{
		await AppInsights!.StartTrackEvent("myEvent");
		await AppInsights!.Flush();
		await AppInsights!.StopTrackEvent("myEvent");
		await AppInsights!.Flush();
	}
}
