using Microsoft.AspNetCore.Components;
using My.AppMain.Interfaces;

namespace My.Norrivan.Shared
{
    /// <summary>
    /// Layout that re-renders whenever shared app state reports a change.
    /// </summary>
    public class MainLayoutBase : LayoutComponentBase, IDisposable
    {
        [Inject]
        protected IAppState AppState { get; set; }

        #region onload
        protected override void OnInitialized()
        {
            // The handler is removed in Dispose, when another layout takes this one's place.
            AppState.StateChanged += StateChanged;
        }
        public void StateChanged()
        {
            StateHasChanged();
        }
        public void Dispose()
        {
            AppState.StateChanged -= StateChanged;
        }
        #endregion
    }
}
