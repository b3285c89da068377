/*
 * Decides whether the local server is running before log-on goes on. In debug builds it only
 * probes the server's TCP port on the loopback address for up to five seconds. In other builds it
 * looks up the installed Windows service by product name and steps it through its transitional
 * states: it lets a pending stop finish, gives a stopped service a grace period in case it starts,
 * then waits with no time limit while a start is pending. Every status read refreshes the
 * controller first, and a service that can no longer be queried reads as stopped. The last status
 * read becomes Running or Stopped, and a missing service gives NotInstalled.
 */
using CA.Core.ApplicationSettings;
using CA.Core.Environments;
using CA.Core.ServerProcess;
using Telvonex.Core.Logging;
using System;
using System.Net.Sockets;
using System.ServiceProcess;
using System.Threading;
using System.Threading.Tasks;

namespace Client.Application.LogOn.Private
{
    internal class LocalServerStartupMonitor : ILocalServerStartupMonitor
    {
        /// <summary>
        /// Pause between two status reads or two connection attempts.
        /// </summary>
        private static readonly TimeSpan PollingInterval = TimeSpan.FromSeconds(1);
        /// <summary>
        /// How long a stopped service is watched before being reported; also the whole polling
        /// window of the debug port probe.
        /// </summary>
        private static readonly TimeSpan StoppedTimeout = TimeSpan.FromSeconds(5);
        /// <summary>
        /// Longer grace used for automatic log-on, so a service that has not yet started after boot
        /// still gets a chance to come up.
        /// </summary>
        private static readonly TimeSpan StoppedTimeoutAutostart = TimeSpan.FromMinutes(5);
        /// <summary>
        /// After this long the method goes on with whatever state the service then reports.
        /// </summary>
        private static readonly TimeSpan StopPendingTimeout = TimeSpan.FromSeconds(30);

        private readonly IProductInformation productInformation;
        /// <summary>
        /// Used only by the debug-build port probe.
        /// </summary>
        private int serverPort;

        /// <summary>
        /// Gets product information from the settings service; the internal overload takes both
        /// dependencies directly.
        /// </summary>
        public LocalServerStartupMonitor(IServerDefaultValues serverDefaultValues)
            : this(SettingsService.Get<IProductInformation>(),
                  serverDefaultValues)
        {
        }

        internal LocalServerStartupMonitor(IProductInformation productInformation, IServerDefaultValues serverDefaultValues)
        {
            this.productInformation = productInformation;
            serverPort = serverDefaultValues.DefaultRemotingBasePort;
        }

        /// <summary>
        /// A cancelled token in the service path ends in OperationCanceledException, not in a
        /// returned state.
        /// </summary>
        public async Task<LocalServerState> WaitForLocalServerToStartAsync(bool isAutoLogOn, CancellationToken ct)
        {
            Log.Info("Waiting for local server to start");

            if (Build.IsDebug)
            {
                return await PollLocalServerPortAsync(ct);
            }

            // A null controller means no service with the product name, reported as NotInstalled;
            // the controller is disposed when the method returns.
            using (ServiceController serviceController = ServiceHelper.GetService(productInformation.ProductName))
            {
                if (serviceController == null)
                {
                    Log.Info("No local server is installed");
                    return LocalServerState.NotInstalled;
                }

                // If the server is currently stopping, it needs to be allowed to stop.
                if (GetRefreshedStatus(serviceController) == ServiceControllerStatus.StopPending)
                {
                    // If the service is still StopPending after 30 seconds, the Stopped and
                    // StartPending checks below do not match, and the method returns Stopped.
                    await WaitWhileStatusIsAsync(serviceController, ServiceControllerStatus.StopPending,
                        StopPendingTimeout, ct);
                }

                if (GetRefreshedStatus(serviceController) == ServiceControllerStatus.Stopped)
                {
                    // Wait a few seconds in case the local server is just about to start up (signalled as stopped).
                    // Otherwise the waiting time should only cover the time between an autostart system boot and the
                    // service start to ensure the autologon is given a chance to wait.
                    var doubleCheckTime = isAutoLogOn ? StoppedTimeoutAutostart : StoppedTimeout;
                    // If the service moves to StartPending during this wait, the next block picks
                    // that up and waits for the start to end.
                    await WaitWhileStatusIsAsync(serviceController, ServiceControllerStatus.Stopped,
                        doubleCheckTime, ct);
                }

                // Wait until no longer starting
                if (GetRefreshedStatus(serviceController) == ServiceControllerStatus.StartPending)
                {
                    // With an infinite timeout, only a change of state or cancellation ends this
                    // wait.
                    await WaitWhileStatusIsAsync(serviceController, ServiceControllerStatus.StartPending,
                        Timeout.InfiniteTimeSpan, ct);
                }

                // Needed because none of the waits above may have run, and a wait can end on a
                // status change without checking the token.
                ct.ThrowIfCancellationRequested();

                // Determine actual state at the moment
                ServiceControllerStatus status = GetRefreshedStatus(serviceController);
                Log.Info("The state of the local server is {0}", status);

                // Any status but Running, for example Paused or a lingering StopPending, is
                // reported as Stopped.
                return status == ServiceControllerStatus.Running ? LocalServerState.Running : LocalServerState.Stopped;
            }
        }

        /// <summary>
        /// An accepted connection counts as Running; each attempt uses its own client, disposed
        /// after the attempt.
        /// </summary>
        private async Task<LocalServerState> PollLocalServerPortAsync(CancellationToken ct)
        {
            bool isConnected = false;
            // The deadline is fixed once: with a 5 second window and 1 second pauses there are
            // about five attempts, fewer if connecting itself takes time.
            var retryTime = DateTime.UtcNow + StoppedTimeout;
            while (!isConnected && !ct.IsCancellationRequested && DateTime.UtcNow < retryTime)
            {
                using (TcpClient tcpClient = new TcpClient())
                {
                    try
                    {
                        // The token is not passed here, so cancellation only takes effect at the
                        // loop condition or in the delay.
                        await tcpClient.ConnectAsync(System.Net.IPAddress.Loopback, serverPort);
                        isConnected = true;
                    }
                    catch (Exception e) when (e.IsNotFatal())
                    {
                        // Exceptions that the IsNotFatal filter rejects are not caught and
                        // propagate to the caller.
                        Log.Info("Local server port {0} not open.", serverPort);
                    }

                    if (!isConnected)
                    {
                        // Cancellation during this delay throws instead of returning Stopped.
                        await Task.Delay(PollingInterval, ct);
                    }
                }
            }

            if (isConnected)
            {
                Log.Info("Local server port is open, continue log in.");
                return LocalServerState.Running;
            }

            // Also reached when the loop ends because the token was cancelled.
            Log.Info("Local server port not opened within timeout: {0}", StoppedTimeout);
            return LocalServerState.Stopped;
        }

        /// <summary>
        /// Returns normally when the status changes or the timeout passes, and throws only on
        /// caller cancellation; callers read the status again afterwards.
        /// </summary>
        private static async Task WaitWhileStatusIsAsync(
            ServiceController serviceController,
            ServiceControllerStatus currentStatus,
            TimeSpan timeout,
            CancellationToken ct)
        {
            // The timeout source cancels itself after the timeout; linking it with the caller's
            // token lets the delay wake early for either one.
            using (var timeoutCts = new CancellationTokenSource(timeout))
            using (var combinedCts = CancellationTokenSource.CreateLinkedTokenSource(ct, timeoutCts.Token))
            {
                while (GetRefreshedStatus(serviceController) == currentStatus)
                {
                    // Caller cancellation is checked before the timeout, so it wins when both are
                    // set.
                    ct.ThrowIfCancellationRequested();

                    if (timeoutCts.IsCancellationRequested)
                    {
                        Log.Info("The local server was still {0} after waiting {1}", currentStatus, timeout);
                        return;
                    }

                    try
                    {
                        // A cancelled delay only wakes the loop; the next pass then throws,
                        // returns on timeout, or leaves because the status changed.
                        await Task.Delay(PollingInterval, combinedCts.Token);
                    }
                    catch (OperationCanceledException)
                    {
                        // Just let the while-loop do its thing.
                    }
                }
            }
        }

        /// <summary>
        /// Refresh is needed because ServiceController caches Status after the first read.
        /// </summary>
        private static ServiceControllerStatus GetRefreshedStatus(ServiceController serviceController)
        {
            try
            {
                serviceController.Refresh();
                return serviceController.Status;
            }
            catch (InvalidOperationException)
            {
                // The service is no longer present. Ignore.
                return ServiceControllerStatus.Stopped;
            }
            catch (System.ComponentModel.Win32Exception)
            {
                // The service is no longer present. Ignore.
                return ServiceControllerStatus.Stopped;
            }
        }
    }
}
