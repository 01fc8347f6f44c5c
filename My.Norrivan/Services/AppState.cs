/*
 * Holds a settable timeout flag and a StateChanged event that NotifyStateChanged raises only when
 * a handler is subscribed.
 */
using System;

namespace My.Norrivan.Services
{
    public class AppState : My.AppMain.Interfaces.IAppState
    {
        public event Action? StateChanged;

        public bool IsTimedOut { get; set; } = false;

        public void NotifyStateChanged()
        {
            if (null != StateChanged)
            {
                StateChanged();
            }
        }
    }
}
