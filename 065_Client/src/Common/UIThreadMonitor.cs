/*
 * Measures how long work queued to the UI thread waits before it runs, and logs warnings or errors
 * for long waits. Once per second, a background loop dispatches a timing action to the UI thread.
 * A parallel waiter warns if that action has not run within 500 ms. System suspend cancels the
 * loop, and resume starts a fresh one with a new token. Under an attached debugger, monitoring is
 * skipped entirely.
 */
namespace Client.Common
{
	using System;
	using System.Diagnostics;
	using System.Threading;
	using System.Threading.Tasks;

	using Telvonex.Core.Logging;
	using Telvonex.Core.Threading;
	using Telvonex.UI.UIDispatcher;

	using Microsoft.Win32;

	public class UIThreadMonitor : IUIThreadMonitor
	{
		private static readonly TimeSpan ErrorThreshold = TimeSpan.FromSeconds(3);
		private static readonly TimeSpan WarnThreshold = TimeSpan.FromMilliseconds(500);
		private static readonly TimeSpan PollingInterval = TimeSpan.FromSeconds(1);
		private readonly IDispatcherService dispatcherService;

		public UIThreadMonitor(IDispatcherService dispatcherService)
		{
			this.dispatcherService = dispatcherService;
		}

		public void Start()
		{
			if (Debugger.IsAttached)
			{
				return;
			}

			this.StartMonitorUIThread();
		}

		private void StartMonitorUIThread()
		{
			// A new source is made for each start, since a cancelled source cannot be reset after
			// a suspend.
			CancellationTokenSource cts = new CancellationTokenSource();

			// Declared before assignment so the lambda can unsubscribe itself on resume, before
			// the restart subscribes a new handler.
			PowerModeChangedEventHandler powerModeChangedEventHandler = null;
			powerModeChangedEventHandler = (o, e) =>
				{
					if (e.Mode == PowerModes.Suspend)
					{
						Log.Info("PowerModeChanged - Suspend");
						cts.Cancel();
					}
					else if (e.Mode == PowerModes.Resume)
					{
						Log.Info("PowerModeChanged - Resume");
						SystemEvents.PowerModeChanged -= powerModeChangedEventHandler;
						this.StartMonitorUIThread();
					}
				};
			SystemEvents.PowerModeChanged += powerModeChangedEventHandler;

			Log.Context(() => this.MonitorUIThreadAsync(cts.Token)).FailOnFaulted();
		}

		private async Task MonitorUIThreadAsync(CancellationToken ct)
		{
			Thread uiThread = await this.dispatcherService.DispatchOnUIThreadAsync(() => Thread.CurrentThread);

			await TaskEx.Run(async () =>
				{
					Log.Info("Start UI scheduler");

					while (!ct.IsCancellationRequested)
					{
						try
						{
							// Cancellation during the pause ends the task without the stop log.
							await TaskEx.Delay(PollingInterval, ct);
						}
						catch (OperationCanceledException)
						{
							return;
						}

						// A fresh event and stopwatch are used for each probe. Awaiting the waiter
						// before looping keeps only one probe in flight.
						AsyncAutoResetEvent uiThreadSignalEvent = new AsyncAutoResetEvent();
						Task uiThreadWaiterTask = WaitForUIThreadSignalAsync(uiThreadSignalEvent, uiThread, ct);

						Stopwatch stopwatch = Stopwatch.StartNew();
						// The stopwatch runs from dispatch until MeasureTime executes on the UI
						// thread, so the value is the UI queue delay.
						await this.dispatcherService.DispatchOnUIThreadAsync(() => MeasureTime(uiThreadSignalEvent, stopwatch, ct));

						await uiThreadWaiterTask;
					}

					Log.Info("Stop UI scheduler");
				});
		}

		private static void MeasureTime(AsyncAutoResetEvent pollingEndedEvent, Stopwatch stopwatch, CancellationToken ct)
		{
			// Stopped before signalling or logging so that work is not counted. For example, 700
			// ms logs a warning, 3500 ms logs an error, and exactly 500 ms logs nothing.
			stopwatch.Stop();
			pollingEndedEvent.Set();

			// After cancellation, which here comes from a suspend, the measured time is not
			// logged.
			if (ct.IsCancellationRequested)
			{
				return;
			}

			if (stopwatch.Elapsed > ErrorThreshold)
			{
				Log.Error("UI thread scheduling took {0} ms", stopwatch.ElapsedMilliseconds);
			}
			else if (stopwatch.Elapsed > WarnThreshold)
			{
				Log.Warn("UI thread scheduling took {0} ms", stopwatch.ElapsedMilliseconds);
			}
		}

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "uiThread", Justification = "Used in debug builds. Code is optimised in release which raises this error")]
		private static async Task WaitForUIThreadSignalAsync(AsyncAutoResetEvent pollingEndedEvent, Thread uiThread, CancellationToken ct)
		{
			using (CancellationTokenSource warnTimeoutSource = CancellationTokenSource.CreateLinkedTokenSource(ct))
			{
				try
				{
					// Either the 500 ms timeout or the outer token ends the wait. The exception is
					// swallowed, so the loop continues.
					warnTimeoutSource.CancelAfter(WarnThreshold);
					await pollingEndedEvent.WaitAsync(warnTimeoutSource.Token);
				}
				catch (OperationCanceledException)
				{
					if (warnTimeoutSource.IsCancellationRequested)
					{
						Log.Warn("Waiting on UI thread");
					}
				}
			}
		}

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Reliability", "CA2001:AvoidCallingProblematicMethods", MessageId = "System.Threading.Thread.Resume", Justification = "Only called in DEBUG")]
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Reliability", "CA2001:AvoidCallingProblematicMethods", MessageId = "System.Threading.Thread.Suspend", Justification = "Only called in DEBUG")]
		[Conditional("DEBUG")]
		private static void LogUIThreadStackTrace(Thread uiThread)
		{
			uiThread.Suspend();
			StackTrace threadStackTrace = new StackTrace(uiThread, true);
			uiThread.Resume();
			Log.Warn("Waited on UI thread{0}", threadStackTrace);
		}
	}
}
