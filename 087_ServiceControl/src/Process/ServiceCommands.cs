/*
 * Runs the console executable from the application's startup folder with command-line arguments
 * and maps the outcome to a result. Exit code 0 is Success, a cancelled elevation prompt is
 * UacCanceled, and anything else is Failed. Start, stop, restart and the public progress-reporting
 * method raise an in-progress flag. That flag stays set after success until the service status
 * reports a change, and is cleared at once on failure. Save runs without touching the flag. One
 * static semaphore is exposed to callers; this class never acquires it itself.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using ServiceControl.Data;
using CA.Core.Processes;
using Telvonex.Core.Logging;

namespace ServiceControl.Process
{
    public abstract class ServiceCommands : IServiceCommands
    {
        private const int ErrorCanceled = 1223; // Windows error code (defined in winerror.h) of UAC cancel

        /// <summary>
        /// Static, so every derived command set hands out the same semaphore, letting callers
        /// serialize commands across both services.
        /// </summary>
        private static readonly SemaphoreSlim SemaphoreInternal = new SemaphoreSlim(1);
        private readonly IServiceControlConfiguration serviceControlConfiguration;
        private bool isCommandInProgress;

        protected abstract string StartArg { get; }
        protected abstract string StopArg { get; }
        protected abstract string RestartArg { get; }

        protected ServiceCommands(IServiceControlConfiguration serviceControlConfiguration,
            IServiceStatus serviceStatus)
        {
            this.serviceControlConfiguration = serviceControlConfiguration;
            // The handler stays subscribed for the object's lifetime and clears the flag on any
            // status change, including changes not caused by a command.
            serviceStatus.StatusChanged += (sender, e) => { IsCommandInProgress = false; };
        }

        public event EventHandler IsCommandInProgressChanged;

        public bool IsCommandInProgress
        {
            get { return isCommandInProgress; }
            private set
            {
                isCommandInProgress = value;
                // Raised on every assignment, even when the value did not change.
                IsCommandInProgressChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public SemaphoreSlim Semaphore
        {
            get { return SemaphoreInternal; }
        }

        public Task<ServiceCommandResult> StartAsync()
        {
            return ExecConsoleWithProgressReportingAsync(StartArg);
        }

        public Task<ServiceCommandResult> StopAsync()
        {
            return ExecConsoleWithProgressReportingAsync(StopArg);
        }

        public Task<ServiceCommandResult> RestartAsync()
        {
            return ExecConsoleWithProgressReportingAsync(RestartArg);
        }

        public Task<ServiceCommandResult> SaveAsync(ServerSettings serverSettings, bool rebootRequired)
        {
            var args = serviceControlConfiguration.ConsoleConfiguration.BuildConsoleParameters(serverSettings,
                rebootRequired);
            Log.Debug("Console arguments: " + args);
            return ExecConsoleWithoutProgressReportingAsync(args);
        }

        public async Task<ServiceCommandResult> ExecConsoleWithProgressReportingAsync(string args)
        {
            IsCommandInProgress = true;
            var result = await ExecConsoleWithoutProgressReportingAsync(args);

            // On success the flag is left set because the service has not reached its new state
            // yet; UacCanceled and Failed clear it immediately.
            if (result != ServiceCommandResult.Success)
            {
                IsCommandInProgress = false;
            }

            return result;
        }

        private async Task<ServiceCommandResult> ExecConsoleWithoutProgressReportingAsync(string args)
        {
            var filePath = Path.Combine(Application.StartupPath, serviceControlConfiguration.ConsoleConfiguration.ConsoleName);
            try
            {
                // Exec runs on the thread pool and its returned exit code is awaited, so the
                // calling thread is not blocked.
                var exitCode = await Task.Run(() => ProcessHelper.Exec(filePath, args, true));
                if (exitCode == 0)
                {
                    Log.Debug("Result code indicated success");
                    return ServiceCommandResult.Success;
                }
                
                Log.Warn("Result code indicated failure: {0}", exitCode);
                return ServiceCommandResult.Failed;
            }
            catch (Win32Exception ex)
            {
                Log.Warn("Starting process communicating with service failed. {0}", ex);
                // For example, declining the elevation prompt gives native error 1223 and returns
                // UacCanceled; any other start failure returns Failed.
                if (ex.NativeErrorCode == ErrorCanceled)
                {
                    return ServiceCommandResult.UacCanceled;
                }
                
                return ServiceCommandResult.Failed;
            }
        }
    }

    /// <summary>
    /// Disposable guard over its own one-slot static semaphore: BeginAsync waits for the slot and
    /// returns a lock whose Dispose releases it, so it fits a using block. This semaphore is
    /// separate from the one ServiceCommands exposes.
    /// </summary>
    class ServiceCommandsLock : IDisposable
    {
        private static readonly SemaphoreSlim Semaphore = new SemaphoreSlim(1);

        private ServiceCommandsLock()
        {
        }

        public void Dispose()
        {
            Semaphore.Release();
        }

        internal static async Task<ServiceCommandsLock> BeginAsync()
        {
            await Semaphore.WaitAsync();
            return new ServiceCommandsLock();
        }
    }
}
