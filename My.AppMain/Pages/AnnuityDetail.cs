using Microsoft.AspNetCore.Components;

namespace My.AppMain.Pages
{
	[Route("/Annuity-Details/{PolicyID}")]
	public partial class AnnuityDetail : AnnuityDetailBase
	{
	}
}
