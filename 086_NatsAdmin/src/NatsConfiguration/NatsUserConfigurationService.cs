/*
 * Saves the NATS broker user configuration, asks the running broker to reload it, and reports
 * telemetry about both steps. After the save, a reload request goes out over the async API
 * requester. If the caller allows a fallback and that request is canceled or times out, the broker
 * service is sent a parameter-change control signal instead. The saved-user count and the number
 * of signals sent are shared state, read back as telemetry events. StopAsync cancels every pending
 * reload request and disposes the messaging client.
 */
using System.Collections.Immutable;
using System.Globalization;

using Telvonex.Acs.ServiceApi.AsyncApi.Client;
using Telvonex.Acs.ServiceApi.AsyncApi.PublisherAndRequester;

using NatsAdmin.Common;
using NatsAdmin.OS;
using NatsAdmin.NatsBroker.Monitoring.NatsSystem.Models;
using NatsAdmin.NatsBroker.Monitoring.NatsSystem.User;
using NatsAdmin.Telemetry;
using NatsAdmin.Telemetry.Model;

namespace NatsAdmin.NatsConfiguration;

internal class NatsUserConfigurationService : INatsUserConfigurationService, ITelemetrySource
{
    /// <summary>
    /// Serializes signal sending within this instance, so only one sc.exe control call runs at a
    /// time across concurrent reloads.
    /// </summary>
    private readonly AsyncLock sendingReloadSignalLock = new();
    /// <summary>
    /// Applies only when the signal fallback is enabled; without it the reload request has no
    /// timeout.
    /// </summary>
    private readonly TimeSpan sendReloadSignalTimeout = TimeSpan.FromSeconds(10);
    private readonly ILogger<NatsUserConfigurationService> logger;
    private readonly ITelemetryService telemetryService;

    private readonly IUserConfigurationFactory userConfigurationFactory;
    private readonly IServiceControllerService serviceControllerService;

    // Lazy, so we don't create the user client until the first action is performed.
    // Otherwise, the client will be short-lived for one-shot CLI commands which list all events
    // before disposing.
    private readonly Lazy<IUserClient> lazyUserClient;
    /// <summary>
    /// Built from lazyUserClient.Value, so the first reload request also creates the user client.
    /// </summary>
    private readonly Lazy<IRequester<
            ISystemConfigurationReloadChannel,
            SystemConfigurationReloadRequest,
            SystemConfigurationReloadReply>>
        lazySystemConfigurationReloadRequester;

    /// <summary>
    /// Shared by every reload request and canceled in StopAsync, so stopping aborts all in-flight
    /// requests at once.
    /// </summary>
    private readonly CancellationTokenSource ctsForAllReloadRequests = new();

    private readonly AsyncLock lastNumberOfSavedUsersLock = new();
    /// <summary>
    /// Null until the first successful save in this instance; until then no registered-components
    /// event is emitted.
    /// </summary>
    private int? lastNumberOfSavedUsers;
    /// <summary>
    /// A cumulative count that is never reset, updated with Interlocked and read with
    /// CompareExchange, so it needs no lock.
    /// </summary>
    private int numberOfSentReloadSignals;

    public NatsUserConfigurationService(
        ILogger<NatsUserConfigurationService> logger,
        ITelemetryService telemetryService,
        IUserConfigurationFactory userConfigurationFactory,
        IClientFactory clientFactory,
        IServiceControllerService serviceControllerService)
    {
        this.logger = logger;
        this.telemetryService = telemetryService;
        this.userConfigurationFactory = userConfigurationFactory;
        this.serviceControllerService = serviceControllerService;

        lazyUserClient = new Lazy<IUserClient>(() => clientFactory.CreateUserClient(
            ComponentId.NatsAdmin.Id,
            $"{nameof(NatsUserConfigurationService)}"));
        lazySystemConfigurationReloadRequester = new Lazy<
            IRequester<
                ISystemConfigurationReloadChannel,
                SystemConfigurationReloadRequest,
                SystemConfigurationReloadReply>>(
            () => lazyUserClient.Value
                .GetRequester<
                    ISystemConfigurationReloadChannel,
                    SystemConfigurationReloadRequest,
                    SystemConfigurationReloadReply>());
    }

    public async Task<bool> StopAsync()
    {
        try
        {
            // Cancel before disposing so pending requests end before the client goes away; reading
            // Value below creates the client if none exists yet.
            await ctsForAllReloadRequests.CancelAsync();

            await lazyUserClient.Value.DisposeAsync();
            ctsForAllReloadRequests.Dispose();
        }
        catch (Exception ex)
        {
            logger.LogError(ex, "Failed stopping service.");
            // Failures are logged and reported as false rather than thrown.
            return false;
        }

        return true;
    }

    public IUserConfiguration GetUserConfiguration() => userConfigurationFactory.CreateInstance();

    /// <inheritdoc />
    /// <exception cref="UserConfigurationException">
    /// Thrown when the user configuration cannot be saved or reloaded.
    /// </exception>
    /// <exception cref="OperationCanceledException">
    /// Thrown by overriding <paramref name="ct"/>.
    /// </exception>
    public async Task SetUserConfigurationAndReloadAsync(
        IUserConfiguration userConfiguration,
        CancellationToken ct,
        bool useSignalFallback = false)
    {
        try
        {
            logger.LogInformation("Saving the NATS broker user configuration.");
            // The lock is taken with CancellationToken.None, so caller cancellation never
            // interrupts a save; only the reload step observes ct.
            using (await lastNumberOfSavedUsersLock.LockAsync(CancellationToken.None))
            {
                // The int returned by SaveChanges is stored and later reported as
                // NumberOfRegisteredComponents.
                lastNumberOfSavedUsers = userConfiguration.SaveChanges();
            }
        }
        catch (Exception ex)
        {
            // Any save failure, cancellation included, is wrapped here, and no reload is
            // attempted.
            throw new UserConfigurationException("Failed to save the user configuration", ex);
        }

        try
        {
            logger.LogDebug("Messaging the NATS broker to reload its configuration.");
            await SendReloadToNatsBrokerAsync(useSignalFallback, ct);
            logger.LogDebug("The NATS broker successfully reloaded the configuration.");
        }
        catch (OperationCanceledException)
        {
            // Cancellation passes through unwrapped so callers can tell it apart from a failed
            // reload.
            throw;
        }
        catch (Exception ex)
        {
            // Covers broker error replies, failed signals and a TimeoutException from the sc.exe
            // call.
            throw new UserConfigurationException("Failed to message the NATS broker to reload the configuration.", ex);
        }
    }

    public async Task<IEnumerable<TelemetryEvent>> GetEventsAsync(CancellationToken ct)
    {
        List<TelemetryEvent> results = [];

        // The registered-components event may be absent, but the signal-count event is always
        // present, even at zero.
        results.AddRange(await GetNumberOfRegisteredComponentsAsync(ct));
        results.AddRange(GetNumberOfSendReloadSignals());

        return results;
    }

    private async Task<IEnumerable<TelemetryEvent>> GetNumberOfRegisteredComponentsAsync(CancellationToken ct)
    {
        int numberOfSavedUsers;
        using (await lastNumberOfSavedUsersLock.LockAsync(ct))
        {
            if (!lastNumberOfSavedUsers.HasValue)
            {
                return Enumerable.Empty<TelemetryEvent>();
            }

            numberOfSavedUsers = lastNumberOfSavedUsers.Value;
        }

        var properties = new Dictionary<TelemetryProperty, string>
        {
            [TelemetryProperty.NumberOfRegisteredComponents] =
                numberOfSavedUsers.ToString(CultureInfo.InvariantCulture)
        };

        return new[]
        {
            new TelemetryEvent(
                "NatsAdminComponentOnboarding",
                "NumberOfRegisteredComponents",
                properties.ToRawTelemetryProperties())
        };
    }

    private IEnumerable<TelemetryEvent> GetNumberOfSendReloadSignals()
    {
        // CompareExchange with equal values is an atomic read that leaves the counter unchanged.
        int numberOfSignals = Interlocked.CompareExchange(ref numberOfSentReloadSignals, 0, 0);

        Dictionary<TelemetryProperty, string> properties = new()
        {
            [TelemetryProperty.NumberOfReloadSignalsSent] = numberOfSignals.ToString(CultureInfo.InvariantCulture)
        };

        return new[]
        {
            new TelemetryEvent(
                "NatsBrokerConfigurationReload",
                "NatsBrokerReloadSignalSent",
                properties.ToRawTelemetryProperties())
        };
    }

    private async Task SendReloadToNatsBrokerAsync(bool useSignalFallback, CancellationToken ct)
    {
        // With useSignalFallback true, a request still unanswered after 10 seconds is canceled;
        // with false, only StopAsync or ct can end it.
        try
        {
            using CancellationTokenSource timeoutCts = new(useSignalFallback
                ? sendReloadSignalTimeout
                : Timeout.InfiniteTimeSpan);

            // Cancel this reload request if the service is stopped or the timeout elapses.
            // Also, cancel if the incoming ct is canceled.
            using CancellationTokenSource linkedCts = CancellationTokenSource.CreateLinkedTokenSource(
                ctsForAllReloadRequests.Token,
                timeoutCts.Token,
                ct);

            SystemConfigurationReloadReply? reply = (await lazySystemConfigurationReloadRequester.Value
                .RequestAsync(
                    new SystemConfigurationReloadRequest(),
                    linkedCts.Token));
            // A null reply counts as success; only a reply carrying Error fails.
            if (reply?.Error is not null)
            {
                throw new NatsBrokerConfigurationReloadException(
                    $"The NATS broker failed to reload the configuration. Error code {reply.Error.Code}. Description: {reply.Error.Description}");
            }
        }
        catch (OperationCanceledException) when (useSignalFallback)
        {
            // Any cancellation lands here when the fallback is on: the timeout, StopAsync or the
            // caller's ct. The new linked token drops the timeout, so the signal step checks only
            // stop and caller cancellation, and throws OperationCanceledException instead of
            // signaling if either has already fired.
            logger.LogWarning("Timeout when sending reload configuration message to NATS Broker.");
            using CancellationTokenSource linkedCts = CancellationTokenSource.CreateLinkedTokenSource(
                ctsForAllReloadRequests.Token,
                ct);

            await SendReloadToNatsBrokerWithSignalAsync(linkedCts.Token);
        }
    }

    private async Task SendReloadToNatsBrokerWithSignalAsync(CancellationToken ct)
    {
        // Exits before counting or signaling when the service is stopping or the caller canceled.
        ct.ThrowIfCancellationRequested();

        logger.LogInformation("Trying to signal the NATS broker to reload its configuration.");

        // Counted before the lock and the signal, so attempts that fail or are canceled while
        // waiting still count.
        Interlocked.Increment(ref numberOfSentReloadSignals);
        using (await sendingReloadSignalLock.LockAsync(ct))
        {
            // May throw TimeoutException after 10 seconds; it escapes, and
            // SetUserConfigurationAndReloadAsync wraps it as UserConfigurationException.
            bool sendingParamChangeSucceeded = serviceControllerService.SendParamChangeControlSignal("TELVONEX NATS Broker");

            if (sendingParamChangeSucceeded)
            {
                logger.LogInformation("Successfully signaled the NATS broker to reload its configuration.");
            }
            else
            {
                logger.LogWarning("Failed to signal the NATS broker to reload its configuration.");
                // A nonzero sc.exe exit becomes an exception so the caller reports the reload as
                // failed.
                throw new NatsBrokerConfigurationReloadException(
                    "Failed to signal the NATS broker to reload its configuration.");
            }
        }
    }
}
