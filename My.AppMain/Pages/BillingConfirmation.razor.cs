using Microsoft.AspNetCore.Authorization;

namespace My.AppMain.Pages
{
    [Authorize]
    public partial class BillingConfirmation : BillingConfirmationBase
    {
    }
}
