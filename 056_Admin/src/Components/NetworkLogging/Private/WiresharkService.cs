/*
 * Runs a Wireshark capture into a given log file for as long as the caller's cancellation token
 * stays uncancelled. StartNetworkMonitoringAsync checks that Wireshark is installed and that no
 * capture is running. StartAsync then builds the capture arguments, registers Stop on the token
 * and starts the process under processLock. The returned task ends as cancelled once the token
 * fires and Stop has killed and disposed the process; when nothing starts, a completed task is
 * returned. IsEnabled turns true on a successful start and false only when the process raises
 * Exited, and MonitoringStateChanged is raised at both points.
 */
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using CA.Core.Processes;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Admin.Components.NetworkLogging.Private
{
    internal class WiresharkService : IWiresharkService
    {
        private readonly IWiresharkProcessService wiresharkProcessService;
        private readonly IProcessService processService;
        /// <summary>
        /// Serializes the start and the token's Stop callback so neither sees
        /// wiresharkProcessWrapper half set.
        /// </summary>
        private readonly object processLock = new object();
        /// <summary>
        /// Kept apart from processLock, so reading or setting the flag never waits for a start or
        /// stop in progress.
        /// </summary>
        private readonly object isEnabledLock = new object();
        private bool isEnabled;
        private IProcessWrapper wiresharkProcessWrapper;

        public WiresharkService(IWiresharkProcessService wiresharkProcessService, IProcessService processService)
        {
            this.wiresharkProcessService = wiresharkProcessService;
            this.processService = processService;
        }

        public event EventHandler<EventArgs> MonitoringStateChanged;

        public bool IsEnabled
        {
            get { lock (isEnabledLock) { return this.isEnabled; } }
            private set { lock (isEnabledLock) { this.isEnabled = value; } }
        }

        public Task StartNetworkMonitoringAsync(string logFilePath, CancellationToken ct)
        {
            Parameter.RequiresNotNullOrWhiteSpace(logFilePath);
            // Stop only runs from the token's callback, so a token that can never be cancelled
            // would leave the capture running and the returned task pending for good.
            Asserter.Requires(ct.CanBeCanceled, "The cancellation token must be cancelable to stop the network logging when finished.");

            if (!this.wiresharkProcessService.IsWireSharkInstalled())
            {
                Log.Warn("Cannot start network monitoring, Wireshark is not installed");
                return Task.CompletedTask;
            }

            // Only one capture runs at a time: a second call while the flag is set returns a
            // completed task and leaves the running capture alone.
            if (this.IsEnabled)
            {
                Log.Warn("Cannot start network monitoring, logging is already enabled");
                return Task.CompletedTask;
            }

            return this.StartAsync(ct, logFilePath);
        }

        public bool IsAvailable() => this.wiresharkProcessService.IsWireSharkInstalled();

        private Task StartAsync(CancellationToken ct, string logFilePath)
        {
            var captureArguments = this.wiresharkProcessService.GetWiresharkStartArguments(logFilePath);

            // Nothing ever sets a result on tcs; only Stop ends it, as cancelled, so awaiting the
            // returned task throws TaskCanceledException when monitoring stops.
            var tcs = new TaskCompletionSource<object>();
            // Registered before the process starts, so a token that is already cancelled runs Stop
            // at once, before a wrapper is set; the start below is then skipped.
            ct.Register(() => this.Stop(tcs));

            lock (this.processLock)
            {
                // Stop also takes processLock, so a cancellation that arrives during the start
                // runs Stop only after the wrapper is stored.
                if (!ct.IsCancellationRequested && this.TryStartWireshark(captureArguments, out this.wiresharkProcessWrapper))
                {
                    this.IsEnabled = true;
                    this.MonitoringStateChanged?.Invoke(this, EventArgs.Empty);
                    return tcs.Task;
                }
            }

            // On a failed or cancelled start the registered callback fires (or has fired), but it
            // finds no wrapper to kill.
            Log.Warn("Network logging was not started");
            return Task.CompletedTask;
        }

        private bool TryStartWireshark(string captureArguments, out IProcessWrapper result)
        {
            if (!this.wiresharkProcessService.TryCreateWiresharkProcess(captureArguments, out result))
            {
                return false;
            }

            // Events are enabled and Exited is subscribed before the process starts, so an exit
            // right after launch still reaches NotifyProcessExited.
            result.EnableRaisingEvents = true;
            result.Exited += this.NotifyProcessExited;
            return this.processService.TryStartProcess(result, true);
        }

        /// <summary>
        /// Non-fatal errors from Kill or WaitForExit are only logged, and the finally block
        /// disposes the wrapper and nulls it. Stop does not clear IsEnabled itself; that waits for
        /// the Exited handler.
        /// </summary>
        private void Stop(TaskCompletionSource<object> tcs)
        {
            lock (this.processLock)
            {
                try
                {
                    this.wiresharkProcessWrapper?.Kill();
                    this.wiresharkProcessWrapper?.WaitForExit();
                }
                catch (InvalidOperationException e)
                {
                    Log.Warn("Error when closing wireshark: {0}", e);
                }
                catch (Exception e) when (e.IsNotFatal())
                {
                    Log.Warn("Error when closing wireshark: {0}", e);
                }
                finally
                {
                    this.wiresharkProcessWrapper?.Dispose();
                    this.wiresharkProcessWrapper = null;
                }
            }

            tcs.TrySetCanceled();
        }

        /// <summary>
        /// This is the only place IsEnabled goes back to false, whether Stop killed the process or
        /// it ended on its own.
        /// </summary>
        private void NotifyProcessExited(object sender, EventArgs args)
        {
            this.IsEnabled = false;
            this.MonitoringStateChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
