/*
 * Runs a background loop that waits for a crash signal, pauses for a debounce delay, then asks the
 * crash detector for one scan. A signal comes from a reported crash event or a manual trigger, and
 * both set the same manual-reset event. StartServiceAsync launches the loop on the
 * service-lifetime token, and StopServiceAsync cancels that token and waits for the loop to end.
 * Errors during a scan are logged and sent to telemetry, and the loop then goes on waiting.
 */
using Microsoft.Extensions.Logging;
using NatsAdmin.Common;
using NatsAdmin.NatsBroker.CrashDetection.Model;
using NatsAdmin.Telemetry;
using NatsAdmin.Telemetry.Model;

namespace NatsAdmin.NatsBroker.CrashDetection;

public class NatsBrokerCrashDetectionService : LongRunningServiceBase, INatsBrokerCrashDetectionService, ILongRunningService, IBrokerCrashEventObserver
{
    private ILogger<NatsBrokerCrashDetectionService> logger;
    private IBrokerCrashDetector brokerCrashDetector;
    private ITelemetryService telemetryService;
    /// <summary>
    /// Context label passed to the detector with every scan this loop requests.
    /// </summary>
    private const string CrashDetectionContext = "TriggeredScan";

    /// <summary>
    /// Cancellation token associated with the lifetime of the service. 
    /// </summary>
    private readonly CancellationTokenSource ctsForServiceLifetime = new();
    private Task? detectNatsBrokerCrashesWhenTriggeredTask;
    /// <summary>
    /// Starts unset and is cleared by the loop after each pass, so several signals that arrive
    /// before a scan finishes produce only one scan.
    /// </summary>
    private readonly ManualResetEventSlim resetEventForDetectingBrokerCrash = new(false);
    /// <summary>
    /// Time between the first signal and the scan. Signals that arrive during this wait are covered
    /// by that same scan.
    /// </summary>
    internal TimeSpan DebounceDelayAfterTriggeredCrashDetection { get; set; } = TimeSpan.FromMinutes(1);

    public NatsBrokerCrashDetectionService(ILogger<NatsBrokerCrashDetectionService> logger, IBrokerCrashDetector brokerCrashDetector, ITelemetryService telemetryService)
    {
        this.logger = logger;
        this.brokerCrashDetector = brokerCrashDetector;
        this.telemetryService = telemetryService;
    }

    public void HandleBrokerCrashEvent(BrokerCrashEvent e)
    {
        // The event's contents are ignored. It only wakes the scan loop.
        this.resetEventForDetectingBrokerCrash.Set();
    }

    /// <inheritdoc />
    public void TriggerCrashScan()
    {
        this.resetEventForDetectingBrokerCrash.Set();
    }

    /// <inheritdoc />
    protected override Task StartServiceAsync(CancellationToken ct)
    {
        // The loop runs on the lifetime token, not on ct. If ct is already cancelled, the loop is
        // not started. The method returns without waiting for a scan.
        this.detectNatsBrokerCrashesWhenTriggeredTask = Task.Run(
            () => this.DetectNatsBrokerCrashesWhenTriggered(this.ctsForServiceLifetime.Token),
            ct);
        return Task.CompletedTask;
    }

    /// <inheritdoc />
    protected override async Task StopServiceAsync(CancellationToken ct)
    {
        this.logger.LogDebug("Stopping the service...");
        try
        {
            // Cancel asynchronously to make sure the stopping of other services is not blocked.
            await ctsForServiceLifetime.CancelAsync();

            // then wait for either the service is stopped or a service stop timeout.
            await (this.detectNatsBrokerCrashesWhenTriggeredTask ?? Task.CompletedTask).WaitAsync(ct);
            this.logger.LogInformation("The service was stopped.");
        }
        catch (OperationCanceledException) when(!ct.IsCancellationRequested)
        {
        }
        catch (Exception exception)
        {
            // This is also reached when ct cancels the wait, because the filter above only ignores
            // cancellations while ct is not cancelled. A stop timeout is therefore logged and
            // reported.
            this.logger.LogError(exception, "An error occurred while stopping the NATS broker crash detection service.");
            this.telemetryService.AddNonFatalErrorToTelemetry(
                TelemetryCategory.NatsBrokerCrash,
                exception);
        }
    }

    private async Task DetectNatsBrokerCrashesWhenTriggered(CancellationToken ct)
    {
        while (true)
        {
            try
            {
                // Blocks a pool thread until signalled. Cancelling the lifetime token throws
                // OperationCanceledException, which ends the loop.
                this.resetEventForDetectingBrokerCrash.Wait(ct);

                await Task.Delay(this.DebounceDelayAfterTriggeredCrashDetection, ct);

                using (this.logger.BeginScope("CrashScan."))
                {
                    await this.brokerCrashDetector.CheckForCrashAsync(CrashDetectionContext, ct);
                }
            }
            catch (OperationCanceledException)
            {
                this.logger.LogDebug("Stopped detecting NATS broker crashes when triggered.");
                // Breaking out lets the task complete normally, so the wait in StopServiceAsync
                // finishes without an exception.
                break;
            }
            catch(Exception ex)
            {
                this.logger.LogError(ex, "Failed to detect if the NATS broker has crashed.");
                // The failure is not rethrown, so the loop waits for the next signal.
                this.telemetryService.AddNonFatalErrorToTelemetry(
                    TelemetryCategory.NatsBrokerCrash,
                    ex);
            }
            finally
            {
                // This runs on every exit from the try block, including cancellation. It clears
                // signals received during the delay and the scan, so the next pass needs a new
                // signal.
                this.resetEventForDetectingBrokerCrash.Reset();
            }
        }
    }
}
