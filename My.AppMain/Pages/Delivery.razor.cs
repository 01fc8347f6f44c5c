namespace My.AppMain.Pages
{
    public partial class Delivery : DeliveryBase
    {
    }
}
