/*
 * Its render method adds nothing, so this component produces no markup of its own.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace My.AppMain.Components
{
    public class Maintenance:MaintenanceBase {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
        }
    }
}
