using Microsoft.AspNetCore.Components;

namespace My.AppMain.Pages;

[Route("/pay")]
public partial class MakePayment : MakePaymentBase
{
}
