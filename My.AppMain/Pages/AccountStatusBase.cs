namespace My.AppMain.Pages;

/// <summary>
/// Page a locked or cancelled user lands on after sign-in signs them out; the status comes from the route.
/// </summary>
public class AccountStatusBase : ComponentBase
{
    [Parameter] public string portalStatus { get; set; }

    protected PageGnome Gnome { get; set; }
}
