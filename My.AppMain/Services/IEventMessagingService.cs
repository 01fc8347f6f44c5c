using System;
using System.Threading.Tasks;

namespace My.AppMain.Services
{
    /// <summary>
    /// Event messaging service
    /// </summary>
    public interface IEventMessagingService
    {
        /// <summary>
        /// On message received
        /// </summary>
        event Action<string> OnMessage;

        /// <summary>
        /// Fires when shield user has accepted impersonation in Identity
        /// </summary>
        public event Action OnIdentityImpersonation;
        /// <summary>
        /// Async twin of OnIdentityImpersonation; subscribers that need to await work should attach
        /// here instead of the synchronous event.
        /// </summary>
        public event Func<Task> OnIdentityImpersonationAsync;

        /// <summary>
        /// Fires when auth state of CymeTia user has changed
        /// </summary>
        event Func<Task> OnCymeTiaAuthStateChanged;

        /// <summary>
        /// impersonation
        /// </summary>
        void ImpersonationChanged();

        /// <summary>
        /// Send message
        /// </summary>
        void SendMessage(string message);

        /// <summary>
        /// Clear all messages
        /// </summary>
        void ClearMessages();
 
        /// <summary>
        /// Returns a Task so the caller can await the OnCymeTiaAuthStateChanged handlers,
        /// which are Func&lt;Task&gt; subscribers.
        /// </summary>
        Task CymeTiaAuthStateChanged();
    }
}
