using Microsoft.AspNetCore.Components;
using My.AppMain.Interfaces;

namespace My.Norrivan.Shared
{
    /// <summary>
    /// Layout that re-renders whenever shared app state reports a change.
    /// </summary>
    public class MainLayoutBase : LayoutComponentBase
    {
        [Inject]
        protected IAppState AppState { get; set; }

        #region onload
        protected override void OnInitialized()
        {
            // The handler is never removed, so the app state keeps this layout referenced.
            AppState.StateChanged += StateChanged;
        }
        public void StateChanged()
        {
            StateHasChanged();
        }
        #endregion
    }
}
