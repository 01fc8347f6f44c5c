using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Microsoft.Extensions.Options;
using My.Shared;
using My.Shared.Infrastructure;
using My.AppMain.Components;

namespace My.AppMain.Pages
{
    [Authorize]
    public partial class ViewPolicyDetail : ViewPolicyDetailBase
    {
    }
}
