namespace My.AppMain.Pages
{
    public partial class UpdateContact
    {
    }
}
