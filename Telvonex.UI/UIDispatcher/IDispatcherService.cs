using System;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace Telvonex.UI.UIDispatcher
{
    /// <summary>
    /// Runs work on the UI thread: synchronously, queued, or awaited.
    /// </summary>
    public interface IDispatcherService
    {
        Dispatcher CurrentDispatcher { get; }

        /// <summary>
        /// Takes the calling thread's dispatcher as the UI dispatcher; called once at start-up on
        /// the UI thread.
        /// </summary>
        void Initialize();

        bool CheckAccess();

        void DispatchOnUIThread(Action action);

        void DispatchOnUIThread(Action action, DispatcherPriority priority);

        T DispatchOnUIThread<T>(Func<T> function);

        Task BeginDispatchOnUIThread(Action action);

        Task BeginDispatchOnUIThread(Action action, DispatcherPriority priority);

        Task DispatchOnUIThreadAsync(Action action);

        Task DispatchOnUIThreadAsync(Action action, DispatcherPriority priority);

        Task DispatchOnUIThreadAsync(Func<Task> function);

        Task DispatchOnUIThreadAsync(Func<Task> function, DispatcherPriority priority);

        Task<T> DispatchOnUIThreadAsync<T>(Func<T> function);
    }
}
