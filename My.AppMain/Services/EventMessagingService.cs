/*
 * Components subscribe to these events, and any caller raises them through the methods below. The
 * service holds each subscriber's delegate until that subscriber unsubscribes.
 */
namespace My.AppMain.Services
{
    /// <summary>
    /// In-process event hub shared by the page, the navs and the banner.
    /// </summary>
    public class EventMessagingService : IEventMessagingService
    {
        public event Action<string> OnMessage;
        public event Action OnIdentityImpersonation;
        public event Func<Task> OnIdentityImpersonationAsync;
        public event Func<Task> OnCymeTiaAuthStateChanged;

        public void ImpersonationChanged()
        {
            OnIdentityImpersonation?.Invoke();
            if (OnIdentityImpersonationAsync != null)
            {
                // The async handlers start in subscription order and the combined task is
                // discarded. The caller returns without waiting, and exceptions from those
                // handlers are not observed here.
                _ = Task.WhenAll(OnIdentityImpersonationAsync.GetInvocationList().Cast<Func<Task>>().Select(handler => handler()));
            }
        }

        public void SendMessage(string message) => OnMessage?.Invoke(message);

        /// <summary>
        /// Clearing reuses OnMessage, with an empty string as the signal.
        /// </summary>
        public void ClearMessages() => OnMessage?.Invoke(string.Empty);

        public async Task CymeTiaAuthStateChanged()
        {
            if (OnCymeTiaAuthStateChanged != null)
            {
                // Unlike the impersonation path, this awaits every handler, so a handler that
                // throws surfaces its exception to the caller.
                await Task.WhenAll(OnCymeTiaAuthStateChanged.GetInvocationList().Cast<Func<Task>>().Select(handler => handler()));
            }
        }
    }
}
