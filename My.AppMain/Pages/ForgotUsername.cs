using Microsoft.AspNetCore.Components;
using My.AppMain.Components;
using My.Shared.Extensions;
using My.Shared.Infrastructure;

namespace My.AppMain.Pages
{
    public partial class ForgotUsername : ForgotUsernameBase
    {        
    }
}
