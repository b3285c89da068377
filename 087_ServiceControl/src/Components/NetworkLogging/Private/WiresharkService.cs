/*
 * Runs one network capture process at a time and ties its lifetime to a cancellation token. A
 * start request is dropped with a warning when the capture tool is missing or monitoring is
 * already enabled. Otherwise StartAsync registers Stop on the token, starts the process under
 * processLock, and returns a task that completes only when Stop cancels it. Stop kills, waits for,
 * disposes and clears the wrapper. The process's Exited event then sets IsEnabled to false and
 * raises MonitoringStateChanged.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using CA.Core.Processes;

#nullable enable
namespace ServiceControl.Components.NetworkLogging.Private
{
    internal class WiresharkService : IWiresharkService
    {
        private readonly IWiresharkProcessService wiresharkProcessService;
        private readonly IProcessService processService;

        /// <summary>
        /// Set to true after a successful start and back to false only by the process's exit
        /// handler. It is guarded by its own lock, separate from processLock.
        /// </summary>
        private bool isEnabled;
        private IProcessWrapper? wiresharkProcessWrapper;
        /// <summary>
        /// Serialises starting the process with Stop, so a cancellation that fires mid-start waits
        /// and then kills the wrapper that was just stored.
        /// </summary>
        private readonly object processLock = new();
        private readonly object isEnabledLock = new();

        public WiresharkService(
            IWiresharkProcessService wiresharkProcessService,
            IProcessService processService)
        {
            this.wiresharkProcessService = wiresharkProcessService;
            this.processService = processService;
        }

        public event EventHandler<EventArgs>? MonitoringStateChanged;

        public bool IsEnabled
        {
            get
            {
                lock (isEnabledLock)
                {
                    return isEnabled;
                }
            }
            private set
            {
                lock (isEnabledLock)
                {
                    isEnabled = value;
                }
            }
        }

        public Task StartNetworkMonitoringAsync(string logFilePath, CancellationToken ct)
        {
            Parameter.RequiresNotNullOrWhiteSpace(logFilePath);
            // Cancellation is the only way this class stops a capture, so a token that can never
            // cancel would leave the process running.
            Asserter.Requires(ct.CanBeCanceled, "The cancellation token must be cancelable to stop the network logging when finished.");

            if (!wiresharkProcessService.IsWireSharkInstalled())
            {
                Log.Warn("Cannot start network monitoring, Wireshark is not installed");
                return Task.CompletedTask;
            }

            if (IsEnabled)
            {
                Log.Warn("Cannot start network monitoring, logging is already enabled");
                return Task.CompletedTask;
            }

            return StartAsync(ct, logFilePath);
        }

        public bool IsAvailable()
        {
            return wiresharkProcessService.IsWireSharkInstalled();
        }

        private Task StartAsync(CancellationToken ct, string logFilePath)
        {
            var wiresharkArguments = wiresharkProcessService.GetWiresharkStartArguments(logFilePath);
            // The task never gets a result. Stop only moves it to Cancelled, so a caller awaiting
            // it sees a TaskCanceledException when monitoring ends.
            var tcs = new TaskCompletionSource<object?>();

            // ReSharper disable once MethodSupportsCancellation
            ct.Register(() => Stop(tcs));

            lock (processLock)
            {
                // A token cancelled by now runs Stop with no wrapper to kill, so nothing is started.
                if (!ct.IsCancellationRequested && TryStartWireshark(wiresharkArguments, out wiresharkProcessWrapper))
                {
                    // These lines run inside processLock, so any Stop triggered by the token
                    // meanwhile only runs after this state change.
                    IsEnabled = true;
                    this.MonitoringStateChanged?.Invoke(this, EventArgs.Empty);

                    return tcs.Task;
                }
            }

            Log.Warn("Network logging was not started");

            // On a failed or cancelled start the caller gets a completed task, and the cancellation
            // registration runs (or has run) Stop on nothing.
            return Task.CompletedTask;
        }

        private bool TryStartWireshark(string captureArguments, out IProcessWrapper result)
        {
            if (!wiresharkProcessService.TryCreateWiresharkProcess(captureArguments, out result))
            {
                return false;
            }

            // The exit handler is attached before the process starts, so an exit right after start
            // is still reported.
            result.EnableRaisingEvents = true;
            result.Exited += NotifyProcessExited;
            // The out argument has already stored the wrapper in the field, even if starting fails
            // here. The cancellation's Stop later disposes it.
            return processService.TryStartProcess(result);
        }

        private void Stop(TaskCompletionSource<object?> tcs)
        {
            lock (processLock)
            {
                try
                {
                    // Failures while killing or waiting are logged rather than rethrown. This
                    // ensures the wrapper is still disposed and the task is still cancelled.
                    wiresharkProcessWrapper?.Kill();
                    wiresharkProcessWrapper?.WaitForExit();
                }
                catch(InvalidOperationException e)
                {
                    Log.Warn("Error when closing wireshark: {0}", e);
                }
                catch(Exception ex) when (ex.IsNotFatal())
                {
                    Log.Warn("Error when closing wireshark: {0}", ex);
                }
                finally
                {
                    // The finally block clears the field for every non-fatal outcome, so a second
                    // Stop call finds nothing to kill.
                    wiresharkProcessWrapper?.Dispose();
                    wiresharkProcessWrapper = null;
                }
            }

            // This runs outside the lock, so continuations of the returned task do not execute
            // while processLock is held.
            tcs.TrySetCanceled();
        }

        /// <summary>
        /// This also runs after Stop's Kill, which is how IsEnabled returns to false after a
        /// cancellation.
        /// </summary>
        private void NotifyProcessExited(object sender, EventArgs args)
        {
            IsEnabled = false;
            this.MonitoringStateChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
