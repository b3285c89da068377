/*
 * Catches unhandled exceptions from the WPF dispatcher, the app domain and faulted tasks, logs
 * them with the product version and inner chain, then ends the process. InstallExceptionHandler
 * subscribes to Application.Current, so it needs a running Application. All three sources meet in
 * HandleExceptionAsync, where the static hasFailed flag lets only the first report through. The
 * dialog step then runs on the application dispatcher. Depending on a setting, process age and the
 * user's answer, the process either starts a new client and kills itself or calls FailFast.
 */
namespace Client.Application.ApplicationWindow
{
    using Telvonex.Core.Logging;
    using Telvonex.Core.Threading.CrashOnFaulted;
    using Telvonex.Core.Threading;
    using Telvonex.DependencyInjection;
    using Telvonex.UI.PropertyAttributes.Tasks;
    using CA.Core.Diagnostics;
    using CA.Core.FileSystem;
    using CA.Core.Lifecycle;
    using CA.Core.Telemetering;
    using Client.Application.Settings;
    using Client.Common.OS;
    using Client.Common.UI.Dialogs;
    using System;
    using System.Diagnostics;
    using System.Reflection;
    using System.Threading.Tasks;
    using System.Windows.Threading;
    using System.Windows;

    public class ExceptionHandler
    {
        /// <summary>
        /// Crashes within 10 seconds of StartTime never auto-restart, which avoids a crash-restart
        /// loop. StartTime is the start time of the current process.
        /// </summary>
        private static readonly TimeSpan MinRunBeforeAutoRestartTime = TimeSpan.FromSeconds(10);
        /// <summary>
        /// Converted to UTC so ShouldRestart can subtract it from DateTime.UtcNow.
        /// </summary>
        private static readonly DateTime StartTime = Process.GetCurrentProcess().StartTime.ToUniversalTime();

        private readonly IFileVersionUtilities fileVersionUtilities;

        /// <summary>
        /// Static, so the guards are shared by every instance. hasFailed gates all handling, and
        /// this flag gates only the dialog step.
        /// </summary>
        private static bool hasDisplayedErrorMessageBox;
        private static bool hasFailed;

        public ExceptionHandler(IFileVersionUtilities fileVersionUtilities)
        {
            this.fileVersionUtilities = fileVersionUtilities;
        }

        public void InstallExceptionHandler()
        {
            Application.Current.DispatcherUnhandledException += DispatcherException;
            AppDomain.CurrentDomain.UnhandledException += DomainException;

            CrashOnFaultedTaskExtensions.TaskFaulted += OnTaskFaulted;

            CA.Core.Diagnostics.ExceptionHandler.LogUnobservedTaskExceptions();
            CA.Core.Diagnostics.ExceptionHandler.ActivateFatalExceptionListener();
        }

        private void DispatcherException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            HandleException("DispatcherException", e.Exception);
        }

        private void DomainException(object sender, UnhandledExceptionEventArgs e)
        {
            // ExceptionObject is typed object; anything that is not an Exception arrives as null,
            // and handling still logs and ends the process.
            HandleException("Unhandled app domain exception", e.ExceptionObject as Exception);
        }

        private void OnTaskFaulted(object sender, TaskFaultedEventArgs e)
        {
            HandleException("TaskFailOnFaulted", e.FaultedTask.Exception);
        }

        /// <summary>
        /// The async void wrapper lets the synchronous event handlers start the asynchronous
        /// handling without awaiting it.
        /// </summary>
        [AsyncVoidMethod]
        private async void HandleException(string errorMessage, Exception? exception)
        {
            await HandleExceptionAsync(errorMessage, exception);
        }

        [AsyncSupport(AsyncSupport.Asynchronous)]
        private async Task HandleExceptionAsync(string errorMessage, Exception? exception)
        {
            // The flag is checked and set before the first await. Once the first report has passed
            // this point, later reports from any source return at once.
            if (hasFailed)
            {
                return;
            }

            hasFailed = true;
            LogCompleteException(errorMessage, exception);

            // With a debugger attached, the code breaks into it instead of showing a dialog or
            // ending the process, so the process keeps running.
            if (Debugger.IsAttached)
            {
                Debugger.Break();
            }
            else
            {
                Dispatcher dispatcher = GetApplicationDispatcher();
                // The dialog is a Window and must be created on the dispatcher's thread. Calls
                // from other threads are marshalled with InvokeAsync.
                if (dispatcher.CheckAccess())
                {
                    await ShowExceptionDialogAsync(errorMessage, exception);
                }
                else
                {
                    await dispatcher.InvokeAsync(async () =>
                    {
                        await ShowExceptionDialogAsync(errorMessage, exception);
                    });
                }
            }
        }

        private async Task ShowExceptionDialogAsync(string errorMessage, Exception? exception)
        {
            if (hasDisplayedErrorMessageBox)
            {
                return;
            }

            // Resource monitoring and periodic telemetry are stopped first, then the crash itself
            // is reported.
            await StopResourceMonitorAndPeriodicTelemetryAsync();
            Telemetry.FatalException(TelemetryCategory.Crash, exception, null, false);

            Log.Info("Entering ShowExceptionDialog");
            hasDisplayedErrorMessageBox = true;

            // Set to false only where a new client is started; at the end it chooses Kill over
            // FailFast.
            bool hasShownRestartDialog = true;
            // Automatic restart skips the dialog entirely.
            if (ShouldRestart())
            {
                Log.Info("AutomaticCrashRestart set to true");
                _ = ClientProcess.TryStartClient();
                hasShownRestartDialog = false;
            }
            else
            {
                Log.Info("Showing exception dialog");
                ExceptionDialog errorDialog = new ExceptionDialog(fileVersionUtilities);
                Window? mainWindow = Application.Current?.MainWindow;
                if (mainWindow != null && mainWindow != errorDialog)
                {
                    errorDialog.Owner = mainWindow;
                }

                // ShowDialog returns bool?; only true starts a new client. False or null leads to
                // FailFast.
                if (errorDialog.ShowDialog().GetValueOrDefault())
                {
                    _ = ClientProcess.TryStartClient();
                    hasShownRestartDialog = false;
                }
            }


            // With no new client started, FailFast ends the process at once with the message and
            // exception. After a restart the old process is simply killed.
            if (hasShownRestartDialog)
            {
                Environment.FailFast(errorMessage, exception);
            }
            else
            {
                Process.GetCurrentProcess().Kill();
            }
        }

        private bool ShouldRestart()
        {
            // A missing settings service, a null setting or false all mean no automatic restart.
            if (ServiceResolver.Resolve<IGeneralClientSettings>()?.AutomaticCrashRestart != true)
            {
                return false;
            }

            // For example, a crash 7 seconds after start gives no restart, while one at 12 seconds
            // restarts.
            TimeSpan runtime = DateTime.UtcNow - StartTime;
            if (runtime < MinRunBeforeAutoRestartTime)
            {
                Log.Warn($"Exception {runtime} within {MinRunBeforeAutoRestartTime}, no auto restart");
                return false;
            }

            return true;
        }

        private async Task StopResourceMonitorAndPeriodicTelemetryAsync()
        {
            try
            {
                (ServiceResolver.Resolve<IResourceMonitor>() as IStoppableService)?.Stop();
                if (ServiceResolver.Resolve<ITelemetryService>() is IAsyncStoppableService telemetryStopper)
                {
                    await telemetryStopper.StopAsync();
                }
            }
            catch (Exception ex)
            {
                Log.Error($"Failed to stop telemetry services: {ex}");
            }
        }

        private void LogCompleteException(string errorMessage, Exception? exception)
        {
            Log.Fatal("{0} {1}, {2}", errorMessage, GetProductVersion(), exception);
            // The loop starts with the top exception itself, then walks each InnerException until
            // null.
            while (exception != null)
            {
                Log.Fatal("Inner exception was: {0}", exception);
                // ReflectionTypeLoadException keeps the per-type load failures in
                // LoaderExceptions, so each one is logged too.
                if (exception is ReflectionTypeLoadException typeLoadException)
                {
                    foreach (Exception? loaderException in typeLoadException.LoaderExceptions)
                    {
                        Log.Fatal("Loader exception:" + loaderException);
                    }
                }

                exception = exception.InnerException;
            }
        }

        private Dispatcher GetApplicationDispatcher()
        {
            // The fallback is the dispatcher of the calling thread, created for it if none exists.
            if (Application.Current != null)
            {
                return Application.Current.Dispatcher;
            }

            // Should never happen, but to be safe
            return Dispatcher.CurrentDispatcher;
        }

        private string GetProductVersion()
        {
            // GetEntryAssembly can be null, for example when called from unmanaged code, so the
            // executing assembly is used. An empty version is returned when the file info can't be
            // read.
            Assembly entryAssembly = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();

            if (fileVersionUtilities.TryGetInfoForFile(entryAssembly.Location, out IFileVersionInfo fileVersionInfo))
            {
                return fileVersionInfo.ProductVersion;
            }

            return string.Empty;
        }
    }
}
