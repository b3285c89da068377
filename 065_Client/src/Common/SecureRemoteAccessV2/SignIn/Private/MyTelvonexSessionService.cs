/*
 * Watches a session expiry time, warns the user shortly before it and signals when it passes.
 * Start records the expiry and a warning time 30 minutes earlier. It then launches up to two
 * background loops that share one cancellation token: one shows a warning message box on the UI
 * thread, and one raises SessionExpired. Each loop sleeps until its target time, re-checks the
 * clock and stops after acting once. A new Start cancels the loops of the previous one, and Stop
 * cancels them without starting new ones.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using Client.Common.Telemetering;
using Client.Application.ApplicationWindow;
using Client.Properties;
using CA.Core.Extensions.System;
using CA.Core.Time;
using CA.Core.Time.Private;

namespace Client.Common.SecureRemoteAccessV2.SignIn.Private
{
    [SingleInstance]
    internal class MyTelvonexSessionService : IMyTelvonexSessionService
    {
        private readonly IViewService viewService;
        private readonly IMainWindowViewModel mainWindowViewModel;
        private readonly ITimeSource dateTimeWrapper;
        /// <summary>
        /// Expiry minus 30 minutes. It is read by the popup loop and replaced on each Start.
        /// </summary>
        private DateTime popupTriggerTime;
        /// <summary>
        /// Compared against UtcNow, so it is expected to be a UTC time. It is read by the expiry
        /// loop.
        /// </summary>
        private DateTime sessionExpirationDate;
        /// <summary>
        /// Owned by the most recent Start. Cancelling it ends both loops, including a pending
        /// Task.Delay.
        /// </summary>
        private CancellationTokenSource cts;

        public MyTelvonexSessionService(
            IViewService viewService,
            IMainWindowViewModel mainWindowViewModel,
            ITimeSource dateTimeWrapper)
        {
            this.viewService = viewService;
            this.mainWindowViewModel = mainWindowViewModel;
            this.dateTimeWrapper = dateTimeWrapper;
        }

        public event EventHandler SessionExpired;

        public void Start(DateTime sessionExpirationDate)
        {
            this.sessionExpirationDate = sessionExpirationDate;
            // Example: an expiry at 12:00 gives a warning at 11:30. If Start runs at 11:45, only
            // the expiry loop is launched.
            this.popupTriggerTime = this.sessionExpirationDate.AddMinutes(-30);

            var now = dateTimeWrapper.UtcNow;
            Log.Info($"Trying to start service with expiration date: {this.sessionExpirationDate} and popup trigger time: {this.popupTriggerTime}.");

            // An expiry that has already passed raises SessionExpired at once, on the caller's
            // thread, and launches no loops.
            if (ExpirationTimeIsPassed(now))
            {
                RaiseExpirationEvent();

                Log.Info("Tried to start service but the expiration date has already passed, raising expiration event.");
                return;
            }

            // The previous token source is cancelled before it is replaced, so loops from an
            // earlier Start cannot fire with stale times.
            cts?.Cancel();
            cts?.Dispose();
            cts = new CancellationTokenSource();
            var ct = cts.Token;

            // The warning loop is skipped when the warning time has already passed, so no warning
            // is shown that late.
            if (!PopupTriggerTimeIsPassed(now))
            {
#pragma warning disable CS4014
                Task.Run(() => ContinuallyCheckWhenToTriggerPopupAsync(ct), ct).CrashOnFaulted();
#pragma warning restore CS4014
            }

#pragma warning disable CS4014
            // The expiry loop always runs here, because the expiry was checked as not yet passed
            // above.
            Task.Run(() => ContinuallyCheckWhenSessionExpiresAsync(ct), ct).CrashOnFaulted();
#pragma warning restore CS4014

            Log.Info("Successfully started service.");
        }

        /// <summary>
        /// Cancelling ends both loops. Nulling the field makes repeated Stop calls, or Stop before
        /// Start, harmless.
        /// </summary>
        public void Stop()
        {
            cts?.Cancel();
            cts?.Dispose();
            cts = null;
        }

        private async Task ContinuallyCheckWhenToTriggerPopupAsync(CancellationToken cancellationToken)
        {
            while (!cancellationToken.IsCancellationRequested)
            {
                var now = dateTimeWrapper.UtcNow;
                if (PopupTriggerTimeIsPassed(now))
                {
                    try
                    {
                        // The message box needs the UI thread, so it is marshalled through the
                        // dispatcher. Invoke blocks this loop until the box is closed.
                        System.Windows.Application.Current.Dispatcher.Invoke(() => viewService.ShowMessageBoxWithTelemetry(mainWindowViewModel, Resources.MyTelvonex_SecurityIdentifierExpirationWarningText, Resources.MyTelvonex_SecurityIdentifierExpirationWarningTitle, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning, Common.Telemetering.UserInteractionTelemetryResources.MyTelvonexSecurityIdentifierExpirationWarning));
                    }
                    catch (InvalidOperationException e)
                    {
                        Log.Info($"Failed to open message box: {e}");
                        // When the message box cannot be opened, the warning is skipped rather
                        // than retried, because the trigger time has already passed.
                        break;
                    }

                    break;
                }

                // Sleeps until the warning time. The delay is capped at int.MaxValue milliseconds
                // because Task.Delay rejects longer spans, so a far-off target takes several
                // passes of the loop. The delay is never negative, because the check above uses
                // the same captured now.
                await Task.Delay(popupTriggerTime.Subtract(now).Min(TimeSpan.FromMilliseconds(int.MaxValue)), cancellationToken);
            }
        }

        private async Task ContinuallyCheckWhenSessionExpiresAsync(CancellationToken cancellationToken)
        {
            while (!cancellationToken.IsCancellationRequested)
            {
                DateTime now = dateTimeWrapper.UtcNow;

                if (ExpirationTimeIsPassed(now))
                {
                    RaiseExpirationEvent();
                    break;
                }

                // Same capped sleep as the warning loop, here targeting the expiry time itself.
                await Task.Delay(sessionExpirationDate.Subtract(now).Min(TimeSpan.FromMilliseconds(int.MaxValue)), cancellationToken);
            }
        }

        /// <summary>
        /// When called from the expiry loop, this fires on a thread-pool thread, so handlers that
        /// touch the UI must marshal themselves.
        /// </summary>
        private void RaiseExpirationEvent()
        {
            SessionExpired?.Invoke(this, EventArgs.Empty);
            Log.Debug("Session has expired and expiration event was raised.");
        }

        private bool PopupTriggerTimeIsPassed(DateTime dateTimeNow)
        {
            return this.popupTriggerTime < dateTimeNow;
        }

        private bool ExpirationTimeIsPassed(DateTime dateTimeNow)
        {
            return this.sessionExpirationDate < dateTimeNow;
        }
    }
}
