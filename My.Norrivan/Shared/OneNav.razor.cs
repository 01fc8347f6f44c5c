/*
 * Holds a menu's open state and maps it to a CSS class: "d-none" until ToggleMenu is first called,
 * then alternating on each call.
 */
using Microsoft.AspNetCore.Components;
using My.AppMain;

namespace My.Norrivan.Shared
{
    public class OneNavBase : ComponentBase
    {
        [Inject]
        protected IGlobalVariables GlobalVariables { get; set; }
        bool MenuOpen { get; set; }

        protected string MenuDisplayClass
        {
            get
            {
                return MenuOpen ? string.Empty : "d-none";
            }
        }

        protected void ToggleMenu() => MenuOpen = !MenuOpen;

    }
}
