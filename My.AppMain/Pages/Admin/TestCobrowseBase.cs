/*
 * Forwards a page action to the referenced Cobrowse component so that it opens its modal.
 */
using Microsoft.AspNetCore.Components;
using My.AppMain.Components;

namespace My.AppMain.Pages.Admin;
public class TestCobrowseBase: ComponentBase
{
    #region Protected Methods
    protected Cobrowse? Cobrowse { set; get; }

	protected void OpenCobrowseModal()
	{
		Cobrowse!.OpenCobrowseModal();
	}

	#endregion

}
