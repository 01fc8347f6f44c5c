/*
 * Receives two cascaded values, a JS runtime and the session detail cascaded under the SESSION
 * name, both nullable when absent, plus fixed message text.
 */
namespace My.AppMain.Pages.Admin
{
	using Shared.DataTransferObjects;
	using Microsoft.AspNetCore.Components;
	using Microsoft.JSInterop;
	using OktaUserLibrary;
	using static Constants;

	public class UserClaimsBase : ComponentBase
	{
		[CascadingParameter]
		public IJSRuntime? JSRuntime { get; set; }

		[CascadingParameter(Name = SESSION)]
		public SessionDetail? Session { get; set; }

		public string Message { get; } = "OIDC Claims for the Logged In User";
	}
}
