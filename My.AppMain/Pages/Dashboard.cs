namespace My.AppMain.Pages;

public partial class Dashboard
{
}
