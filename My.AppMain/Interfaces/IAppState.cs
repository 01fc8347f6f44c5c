/*
 * Holds a timed-out flag; NotifyStateChanged raises StateChanged for subscribers.
 */
namespace My.AppMain.Interfaces
{
    public interface IAppState
    {
        bool IsTimedOut { get; set; }

        event Action StateChanged;
        void NotifyStateChanged();
    }
}
