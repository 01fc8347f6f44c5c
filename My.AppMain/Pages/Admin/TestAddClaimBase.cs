using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using System.Security.Claims;
using My.AppMain.Models.Okta;

namespace My.AppMain.Pages.Admin
{
	public class TestAddClaimBase : ComponentBase
	{
		[CascadingParameter]
		public Task<AuthenticationState>? AuthState { get; set; }

		/// <summary>
		/// Replaces the first claim whose type starts with the CymeTiaId name with a fresh
		/// random one, then adds a random impersonated user id claim.
		/// </summary>
		protected async Task AddClaim()
		{
			var ci = (ClaimsIdentity)(await AuthState!).User.Identity!;
			var claim = ci.Claims.Where(x => x.Type.StartsWith(ClaimName.CymeTiaId)).FirstOrDefault();
			if (claim != null) ci.RemoveClaim(claim);
			ci.AddClaim(new Claim(ClaimName.CymeTiaId, Guid.NewGuid().ToString()));
			ci.AddClaim(new Claim(ClaimName.ImpersonatedOktaUserId, Guid.NewGuid().ToString()));
		}
	}
}
