using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace Telvonex.UI.UIDispatcher
{
    /// <summary>
    /// The UI dispatcher: the one given by Initialize, else the application's. Work for the UI
    /// thread issued on it runs inline.
    /// </summary>
    public class DispatcherService : IDispatcherService
    {
        private Dispatcher dispatcher;

        public Dispatcher CurrentDispatcher => this.dispatcher ?? Application.Current?.Dispatcher ?? Dispatcher.CurrentDispatcher;

        /// <summary>
        /// The dispatcher Initialize took, for the lists made without a dispatcher service (ConcurrentObservableCollection).
        /// </summary>
        internal static Dispatcher UIDispatcher { get; private set; }

        public void Initialize()
        {
            UIDispatcher = this.dispatcher = Dispatcher.CurrentDispatcher;
        }

        public bool CheckAccess()
        {
            return this.CurrentDispatcher.CheckAccess();
        }

        public void DispatchOnUIThread(Action action)
        {
            this.DispatchOnUIThread(action, DispatcherPriority.Normal);
        }

        public void DispatchOnUIThread(Action action, DispatcherPriority priority)
        {
            if (this.CheckAccess())
            {
                action();
                return;
            }

            this.CurrentDispatcher.Invoke(action, priority);
        }

        public T DispatchOnUIThread<T>(Func<T> function)
        {
            return this.CheckAccess() ? function() : this.CurrentDispatcher.Invoke(function);
        }

        public Task BeginDispatchOnUIThread(Action action)
        {
            return this.BeginDispatchOnUIThread(action, DispatcherPriority.Normal);
        }

        public Task BeginDispatchOnUIThread(Action action, DispatcherPriority priority)
        {
            return this.CurrentDispatcher.InvokeAsync(action, priority).Task;
        }

        public Task DispatchOnUIThreadAsync(Action action)
        {
            return this.DispatchOnUIThreadAsync(action, DispatcherPriority.Normal);
        }

        public Task DispatchOnUIThreadAsync(Action action, DispatcherPriority priority)
        {
            if (this.CheckAccess())
            {
                action();
                return Task.CompletedTask;
            }

            return this.CurrentDispatcher.InvokeAsync(action, priority).Task;
        }

        public Task DispatchOnUIThreadAsync(Func<Task> function)
        {
            return this.DispatchOnUIThreadAsync(function, DispatcherPriority.Normal);
        }

        public Task DispatchOnUIThreadAsync(Func<Task> function, DispatcherPriority priority)
        {
            if (this.CheckAccess())
            {
                return function();
            }

            return this.CurrentDispatcher.InvokeAsync(function, priority).Task.Unwrap();
        }

        public Task<T> DispatchOnUIThreadAsync<T>(Func<T> function)
        {
            if (this.CheckAccess())
            {
                return Task.FromResult(function());
            }

            return this.CurrentDispatcher.InvokeAsync(function).Task;
        }
    }
}
