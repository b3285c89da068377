/*
 * Runs as a hosted background service that waits until the broker's Windows service is installed,
 * then starts the telemetry, crash detection, onboarding and monitoring services in that order,
 * idles until the host cancels, and stops them all concurrently. A local ExecutionState records
 * the current phase so that exception logs show where a failure happened. An exception raised
 * while cancellation is pending is reported as non-fatal telemetry and shutdown continues. Any
 * other exception sends fatal telemetry, writes a fatal text log and exits the process. On a
 * normal exit the measured shutdown time can be sent as telemetry.
 */
using System.Diagnostics;
using System.Globalization;

using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

using NatsAdmin.AppConfiguration.Model;
using NatsAdmin.Common;
using NatsAdmin.ComponentOnboarding;
using NatsAdmin.NatsBroker.CrashDetection;
using NatsAdmin.NatsBroker.Monitoring;
using NatsAdmin.OS;
using NatsAdmin.Telemetry;
using NatsAdmin.Telemetry.Model;

using TaskScheduler = System.Threading.Tasks.TaskScheduler;

namespace NatsAdmin;

/// <summary>
/// Worker Service: https://docs.microsoft.com/en-us/dotnet/core/extensions/workers
/// Windows Service: https://docs.microsoft.com/en-us/dotnet/core/extensions/windows-service
/// </summary>
internal class NatsAdminService : BackgroundService
{
    private readonly ILogger<NatsAdminService> logger;
    private readonly IComponentOnboardingService componentOnboardingService;
    private readonly INatsBrokerMonitoringService natsBrokerMonitoringService;
    private readonly ITelemetrySettingsObserverService telemetrySettingsObserverService;
    private readonly ITelemetryScheduleService telemetryScheduleService;
    private readonly ITelemetryService telemetryService;
    private readonly IWindowsEventLogObserver windowsEventLogObserver;
    private readonly INatsBrokerCrashDetectionService natsBrokerCrashDetectionService;
    /// <summary>
    /// Used here only to wait for the broker service to be installed.
    /// </summary>
    private readonly IServiceControllerService serviceControllerService;
    /// <summary>
    /// Only its SendTelemetryBeforeClosing flag is read, to decide whether the stop-time event is
    /// sent.
    /// </summary>
    private readonly IOptions<TelemetryAppSettings> telemetryAppSettings;

    public NatsAdminService(ILogger<NatsAdminService> logger,
        IComponentOnboardingService componentOnboardingService,
        INatsBrokerMonitoringService natsBrokerMonitoringService,
        ITelemetrySettingsObserverService telemetrySettingsObserverService,
        ITelemetryScheduleService telemetryScheduleService,
        ITelemetryService telemetryService,
        IWindowsEventLogObserver windowsEventLogObserver,
        INatsBrokerCrashDetectionService natsBrokerCrashDetectionService,
        IServiceControllerService serviceControllerService,
        IOptions<TelemetryAppSettings> telemetryAppSettings)
    {
        this.logger = logger;
        this.componentOnboardingService = componentOnboardingService;
        this.natsBrokerMonitoringService = natsBrokerMonitoringService;
        this.telemetrySettingsObserverService = telemetrySettingsObserverService;
        this.telemetryScheduleService = telemetryScheduleService;
        this.telemetryService = telemetryService;
        this.windowsEventLogObserver = windowsEventLogObserver;
        this.natsBrokerCrashDetectionService = natsBrokerCrashDetectionService;
        this.serviceControllerService = serviceControllerService;
        this.telemetryAppSettings = telemetryAppSettings;

        // Subscribes to the process-wide unobserved task exception event for the lifetime of the
        // process, so faults from tasks nobody awaited are logged instead of lost.
        TaskScheduler.UnobservedTaskException += HandleUnobservedTaskException;
    }

    protected override async Task ExecuteAsync(CancellationToken ct)
    {
        // BackgroundService's start waits for ExecuteAsync to reach its first real await, so
        // yielding here hands control back to the host at once, before any synchronous work below
        // can block host startup.
        await Task.Yield();

        // Started only when a shutdown path begins, so its elapsed time measures shutdown alone;
        // if an exception is thrown before either start point, it stays at zero.
        Stopwatch stopwatchForShutdownMeasurement = new Stopwatch();

        ExecutionState executionState = ExecutionState.Initializing;

        try
        {
            logger.LogInformation("Starting {ComponentId}.", ComponentId.NatsAdmin.Id);

            windowsEventLogObserver.StartNotifyingBrokerCrashEventObservers();

            // The stop method is passed to Deferrer.Defer, and the result is disposed when this
            // block exits, whether normally or by exception.
            using (Deferrer.Defer(windowsEventLogObserver.StopNotifyingBrokerCrashEventObservers))
            {
                logger.LogDebug("Waiting for the NATS Broker component to be installed, if it isn't already.");

                executionState = ExecutionState.WaitingForNatsBrokerInstallation;

                // Don't fork from this task sequence, this sequence shouldn't be allowed to fail.
                bool natsBrokerIsInstalled = await TryWaitForNatsBrokerInstallationAsync(ct);
                // False means cancellation or an unexpected error during the wait, so no service
                // is started and execution falls through to the stop-time telemetry.
                if (!natsBrokerIsInstalled)
                {
                    logger.LogInformation("Shutting down before the NATS Broker component is installed.");
                    executionState = ExecutionState.ShuttingDownBeforeNatsBrokerInstallation;
                    stopwatchForShutdownMeasurement.Start();
                }
                else
                {
                    // Execution sequence: Start services, execute then shut down.
                    executionState = ExecutionState.Starting;

                    // Starts run one after another, so if one throws, the later services are never
                    // started and the exception goes to the catch blocks below.
                    await StartTelemetryServicesAsync(ct);

                    await StartNatsBrokerCrashDetectionServiceAsync(ct);

                    await componentOnboardingService.StartAsync(ct);

                    await natsBrokerMonitoringService.StartAsync(ct);

                    executionState = ExecutionState.Running;

                    // Returns only after ct is cancelled, which guarantees the filter on the first
                    // catch matches any exception thrown during the stops below.
                    await WaitForCancellationAsync(ct);

                    executionState = ExecutionState.ShuttingDown;
                    stopwatchForShutdownMeasurement.Start();

                    using (logger.BeginScope("Shutdown."))
                    {
                        // WhenAll waits for all four stops even if one fails, then rethrows the
                        // first failure, which lands in the non-fatal catch because ct is already
                        // cancelled.
                        await Task.WhenAll(StopNatsBrokerMonitoringServiceAsync(), StopComponentOnboardingServiceAsync(), StopNatsBrokerCrashDetectionServiceAsync(), StopTelemetrySettingsObserverAndSchedulerServicesAsync());
                    }
                }
            }
        }
        catch (Exception e) when (ct.IsCancellationRequested)
        {
            // Matches any exception thrown after the host requested cancellation: it is logged and
            // queued as non-fatal, and the method goes on to stop-time telemetry instead of
            // exiting.
            logger.LogError(e, "An unhandled exception occurred in state {ExecutionState}.", executionState);

            // Sending below uses CancellationToken.None, because ct is already cancelled and would
            // abort the send at once.
            telemetryService.AddNonFatalErrorToTelemetry(TelemetryCategory.NatsAdminShutdown, e);

            // Finally, send non-fatal error telemetry.
            await TrySendNonFatalErrorTelemetryAndLogResultAsync(CancellationToken.None);
        }
        catch (Exception e)
        {
            // When running as a Windows service, the runtime terminates the service quietly, making it hard to follow.
            // We make sure to log fatal exceptions, to make it easier to follow.

            logger.LogCritical(e, "An unhandled exception in state {ExecutionState} caused a fatal shutdown.", executionState);

            // First, send fatal error telemetry.
            bool sendTelemetrySucceeded = await telemetryService.SendFatalErrorTelemetryAsync(TelemetryCategory.NatsAdminUnhandledException, e, CancellationToken.None);

            // The result is only logged; a failed send does not change the shutdown.
            logger.LogDebug("Finished sending fatal error telemetry. Sending telemetry result is {SendTelemetrySucceeded}.", sendTelemetrySucceeded);

            // Finally, make sure to log fatal exceptions, to ensure we actually get an exception to debug against.
            FatalErrorHandling.TryWriteFatalTextLog(e, $"An unexpected exception caused the shutdown of {ComponentId.NatsAdmin.Id}.");

            // Environment.Exit does not return, so after a fatal error the stop-time telemetry and
            // the final log line below are never reached.
            Environment.Exit(ExitCode.GeneralError);
        }

        try
        {
            // Elapsed time is read while the stopwatch is still running; it stops only after this
            // send, so the logged duration below also includes the telemetry send.
            await SendStopTimeTelemetry(stopwatchForShutdownMeasurement.ElapsedMilliseconds);
        }
        catch (Exception e)
        {
            logger.LogError(e, "An unhandled exception occurred while trying to send stop time telemetry.");
        }

        stopwatchForShutdownMeasurement.Stop();
        logger.LogInformation("Stopped {ComponentId}. Shutdown took {ShutdownTime}. High-resolution stopwatch: {IsHighResolution}", ComponentId.NatsAdmin.Id, stopwatchForShutdownMeasurement.Elapsed, Stopwatch.IsHighResolution);
    }

    private async Task SendStopTimeTelemetry(long timeToStop)
    {
        // With the setting off, nothing is sent. Otherwise one event goes out whose single
        // property is the milliseconds in invariant culture (1234 becomes "1234"), plus the
        // machine and user names that ToRawTelemetryProperties adds, with both bypass flags off.
        if (telemetryAppSettings.Value.SendTelemetryBeforeClosing)
        {
            List<TelemetryEvent> telemetryEvents =
            [
                new TelemetryEvent(TelemetryCategory.NatsAdminShutdown.ToString(), TelemetryEventLabel.TotalTimeToStopServices.ToString(), new Dictionary<TelemetryProperty, string> { { TelemetryProperty.TotalTimeToStopServicesInMs, timeToStop.ToString(CultureInfo.InvariantCulture) } }.ToRawTelemetryProperties(), false, false),
            ];

            // CancellationToken.None, since the host token is already cancelled at this point.
            await telemetryService.SendEventTelemetryAsync(telemetryEvents, CancellationToken.None);
        }
    }

    /// <summary>
    /// Logs and catches all exceptions, including <see cref="OperationCanceledException"/>.
    /// </summary>
    private async Task<bool> TryWaitForNatsBrokerInstallationAsync(CancellationToken ct)
    {
        using IDisposable waitForNatsBrokerScope = logger.BeginScope("WaitForNatsBroker.");

        try
        {
            // The wait has no timeout of its own, so only cancellation of ct or an exception ends
            // it without the service being installed.
            await serviceControllerService.WaitUntilServiceIsInstalledAsync("TELVONEX NATS Broker", ct);
            logger.LogInformation("The NATS Broker component is installed.");
            return true;
        }
        catch (OperationCanceledException)
        {
            // No need to log this exception. We log the cause separately in the caller chains.
            logger.LogInformation("Cancellation during wait for the NATS Broker component to be installed.");
            return false;
        }
        catch (Exception e)
        {
            logger.LogError(e, "An unexpected exception caused the waiting for the installation of the NATS Broker component to fail.");
            // An unexpected failure takes the same quiet shutdown path as cancellation rather than
            // the fatal path in the caller.
            return false;
        }
    }

    private async Task WaitForCancellationAsync(CancellationToken ct)
    {
        // Wait until cancellation is requested.
        // We don't want to rely on any specific services for keeping our entrypoint service alive.
        // Delay with an infinite timeout is very resource efficient.

        try
        {
            logger.LogDebug("Waiting until cancellation.");

            // Task.Delay throws TaskCanceledException, an OperationCanceledException, once ct is
            // cancelled, and throws immediately if ct is already cancelled.
            await Task.Delay(Timeout.Infinite, ct);
        }
        catch (OperationCanceledException)
        {
            logger.LogDebug("Received cancellation.");
        }
    }

    private async Task StartTelemetryServicesAsync(CancellationToken ct)
    {
        // The settings observer starts before the scheduler, and it is stopped in the same order
        // below.
        await telemetrySettingsObserverService.StartAsync(ct);
        await telemetryScheduleService.StartAsync(ct);
    }

    private async Task StopTelemetrySettingsObserverAndSchedulerServicesAsync()
    {
        // Each stop helper opens its own log scope, so logs from the concurrent stops in
        // ExecuteAsync are labelled by the service being stopped.
        using var logScope = logger.BeginScope("TelemetryServices.");

        await telemetrySettingsObserverService.StopAsync();
        await telemetryScheduleService.StopAsync();
    }

    private async Task StopComponentOnboardingServiceAsync()
    {
        using var logScope = logger.BeginScope("ComponentOnboardingService.");

        await componentOnboardingService.StopAsync();
    }

    private async Task StopNatsBrokerCrashDetectionServiceAsync()
    {
        using var logScope = logger.BeginScope("NatsBrokerCrashDetectionService.");

        await natsBrokerCrashDetectionService.StopAsync();
    }

    private async Task StopNatsBrokerMonitoringServiceAsync()
    {
        using var logScope = logger.BeginScope("NatsBrokerMonitoringService.");

        await natsBrokerMonitoringService.StopAsync();
    }

    private async Task StartNatsBrokerCrashDetectionServiceAsync(CancellationToken ct)
    {
        try
        {
            logger.LogDebug("Starting NATS crash detection service.");
            await natsBrokerCrashDetectionService.StartAsync(ct);
        }
        catch (Exception e)
        {
            logger.LogError(e, "Failed to start NATS crash detection service due to an exception.");
            // The wrapped exception reaches the non-fatal catch if the host has already requested
            // cancellation, and the fatal catch otherwise.
            throw new InvalidOperationException("Failed to start NATS crash detection service due to an exception.", e);
        }
    }

    private async Task TrySendNonFatalErrorTelemetryAndLogResultAsync(CancellationToken ct)
    {
        bool sendTelemetrySucceeded = await telemetryService.SendNonFatalErrorTelemetryAsync(ct);

        logger.LogDebug("Finished sending non-fatal error telemetry. Sending telemetry result is {SendTelemetrySucceeded}.", sendTelemetrySucceeded);
    }

    private void HandleUnobservedTaskException(object? sender, UnobservedTaskExceptionEventArgs e)
    {
        logger.LogError(e.Exception, "Detected an unobserved task exception.");
        // Marking it observed keeps the runtime from escalating the exception under its
        // unobserved-exception policy.
        e.SetObserved();
    }

    /// <summary>
    /// The values are used only as a log field in ExecuteAsync.
    /// </summary>
    private enum ExecutionState
    {
        Initializing,
        WaitingForNatsBrokerInstallation,
        ShuttingDownBeforeNatsBrokerInstallation,
        Starting,
        Running,
        ShuttingDown,
    }
}
