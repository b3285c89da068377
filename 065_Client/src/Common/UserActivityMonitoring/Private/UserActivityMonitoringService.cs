using System;
using System.Threading;
using System.Windows.Input;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Threading;
using Telvonex.UI.UIDispatcher;
using Client.Views.Settings;

namespace Client.Common.UserActivityMonitoring.Private
{
    /// <summary>
    /// One shared instance: the user turns inactive once the UI thread's input manager has had no input for
    /// UserInteractionIdleTimeInSeconds (raised on a timer thread), and active again at the next input (raised on the
    /// UI thread).
    /// </summary>
    [SingleInstance]
    internal class UserActivityMonitoringService : IUserActivityMonitoringService
    {
        private readonly IDispatcherService dispatcherService;
        private readonly IRenderingClientSettings renderingClientSettings;
        private readonly object activityLock = new object();
        private readonly Timer idleTimer;
        private bool isUserActive = true;

        public UserActivityMonitoringService(IDispatcherService dispatcherService, IRenderingClientSettings renderingClientSettings)
        {
            this.dispatcherService = dispatcherService;
            this.renderingClientSettings = renderingClientSettings;
            idleTimer = new Timer(state => OnIdle(), null, IdleTime, Timeout.InfiniteTimeSpan);
            // InputManager.Current is the calling thread's. Queued, not waited for: the container holds its lock for
            // single instances while this is made, and the UI thread may be waiting for that lock.
            dispatcherService.BeginDispatchOnUIThread(() => InputManager.Current.PreProcessInput += OnPreProcessInput);
        }

        public event EventHandler<EventArgs<bool>> UserActivityChanged;

        private TimeSpan IdleTime => TimeSpan.FromSeconds(renderingClientSettings.UserInteractionIdleTimeInSeconds);

        /// <summary>
        /// Each input of the UI thread: restarts the idle time.
        /// </summary>
        internal void OnUserInput()
        {
            lock (activityLock)
            {
                idleTimer.Change(IdleTime, Timeout.InfiniteTimeSpan);
                if (!isUserActive)
                {
                    isUserActive = true;
                    UserActivityChanged?.Invoke(this, new EventArgs<bool>(true));
                }
            }
        }

        public void Dispose()
        {
            dispatcherService.DispatchOnUIThread(() => InputManager.Current.PreProcessInput -= OnPreProcessInput);
            idleTimer.Dispose();
        }

        private void OnPreProcessInput(object sender, PreProcessInputEventArgs e)
        {
            OnUserInput();
        }

        private void OnIdle()
        {
            lock (activityLock)
            {
                isUserActive = false;
                UserActivityChanged?.Invoke(this, new EventArgs<bool>(false));
            }
        }
    }
}
