/*
 * Watches the connection to an AAM server from a background polling loop and publishes a bus
 * message whenever the judged connection status or the license status changes. StartAsync launches
 * the loop without awaiting it and stores a CancellationTokenSource whose presence marks the
 * listener as running. StopAsync and RestartConnectionListenerAsync cancel that source. Each poll
 * resolves IServerInfoService in a fresh scope and ranks the result as unlicensed, outdated
 * component, unsupported AAM or connected. A failed poll is mapped from its exception to a failure
 * status instead. Both publish helpers compare against state kept on this instance, so only
 * transitions reach the bus.
 */
using System.Net.Sockets;
using Lannetor.Component.Core.LicensingStatus.Messages;
using Lannetor.Component.Core.LicensingStatus.Models;
using Lannetor.Component.Core.Metrics.Services;
using Lannetor.Component.Core.ServerInfo.Dto;
using Lannetor.Component.Core.ServerInfo.Services;
using Lannetor.Component.Core.ServerInfo.Exceptions;
using Lannetor.Component.Shared.Exceptions;
using MassTransit;
using static Microsoft.Extensions.Logging.LogLevel;
namespace Lannetor.Component.Core.AamConnection;

/// <summary>
/// Judges the current connection status with AAM.
/// </summary>
public class AamConnectionListener(IServiceProvider serviceProvider, IBus bus,
    IResourceMetrics resourceMetrics, ILogger<AamConnectionListener> logger, int pollingInterval = 5000) : IAamConnectionListener, IHostedService
{
    /// <summary>
    /// Single mutable instance shared with callers of GetCurrentConnectionStatus;
    /// PublishConnectionStatus rewrites its fields on every call, so it starts as Disconnected and
    /// always holds the latest judged status.
    /// </summary>
    public AamConnectionMessage ConnectionMessage { get; } = new()
    {
        ConnectionStatus = AamConnectionStatus.Disconnected,
    };

    /// <summary>
    /// Last license state seen; it starts as unlicensed and not trial, so the first successful poll
    /// publishes a change only if the server reports something the DTO's Equals treats as different
    /// from that.
    /// </summary>
    private LicenseStatusMessage CurrentLicenseStatus { get; } = new()
    {
        LicenseStatus = new LicenseStatusDto() { IsLicensed = false, LicensedUntil = null, IsTrial = false },
    };

    /// <summary>
    /// Null means the listener is stopped; when set, its token is the one the running polling loop
    /// observes.
    /// </summary>
    private CancellationTokenSource? cts;

    /// <summary>
    /// Starts observing the connection status with AAM.
    /// </summary>
    /// <param name="ct"></param>
    /// <returns></returns>
    public async Task StartAsync(CancellationToken ct)
    {
        // Guards against a second StartAsync launching a second concurrent polling loop.
        if (cts != null)
        {
            logger.LogWarning("Tried to start Connection Listener, but it was already started.");
            return;
        }

        cts = new CancellationTokenSource();
        // The loop is deliberately not awaited so host startup is not blocked; it runs until this
        // token is cancelled.
        _ = StartLongPollingAamStatus(cts.Token);

        await Task.CompletedTask;
        logger.LogInformation("Started TELVONEX Audio Manager Pro connection listener.");
    }

    /// <summary>
    /// Stops observing the connection status with AAM.
    /// </summary>
    /// <param name="ct"></param>
    /// <returns></returns>
    public async Task StopAsync(CancellationToken ct)
    {
        if (cts == null)
        {
            logger.LogWarning("AAM connection listener already stopped.");
            return;
        }
        // Disconnected is published before cancelling, while the listener still counts as running,
        // so consumers are told about the stop.
        await PublishConnectionStatus(AamConnectionStatus.Disconnected, ct);
        await cts.CancelAsync();
        cts.Dispose();
        // Resetting to null lets a later StartAsync or the restart guard see the listener as
        // stopped.
        cts = null;
    }

    /// <summary>
    /// Gets the current connection status of the AAM connection.
    /// </summary>
    /// <returns>Returns the current connection message object.</returns>
    public AamConnectionMessage GetCurrentConnectionStatus()
    {
        // Returns the live instance rather than a snapshot, so its fields keep changing as polling
        // continues.
        return ConnectionMessage;
    }

    /// <summary>
    /// Stops the Aam connection listening service and start it again. Will do nothing if it wasn't running in the first place.
    /// </summary>
    /// <returns>A task for awaiting this action.</returns>
    public async Task RestartConnectionListenerAsync()
    {
        if (cts == null)
        {
            logger.LogWarning("Tried to restart AAM Connection Listener, but it was already stopped.");
            return;
        }

        logger.LogInformation("Restarting AAM Connection Listener.");
        // Cancelling wakes the old loop out of Task.Delay; it then sees the cancelled token and
        // exits, while a new loop starts on a fresh source.
        await cts.CancelAsync();
        cts.Dispose();
        cts = new CancellationTokenSource();
        _ = StartLongPollingAamStatus(cts.Token);
    }

    /// <summary>
    /// Task to poll Aam for status updates. 
    /// Pings to determine if aam service is running, calls to determine if licensed, compares to known status and broadcasts on change.
    /// </summary>
    /// <returns></returns>
    private async Task StartLongPollingAamStatus(CancellationToken ct)
    {
        // Each iteration is one poll followed by a delay of pollingInterval milliseconds, 5000 by
        // default.
        while (!ct.IsCancellationRequested)
        {
            // A new async scope per poll means scoped services such as IServerInfoService are
            // resolved fresh and disposed at the end of each iteration.
            await using var scope = serviceProvider.CreateAsyncScope();

            try
            {
                // Setting service availability
                var serverInfoService = scope.ServiceProvider.GetRequiredService<IServerInfoService>();
                var serverInfo = await serverInfoService.GetAamServerInfoAsync(ct);

                // Checks run in priority order. An unlicensed server reports Unlicensed even if
                // its versions are also unsupported, and an outdated component wins over an
                // unsupported AAM version.
                if (!serverInfo.IsLicensed)
                {
                    await PublishConnectionStatus(AamConnectionStatus.Unlicensed, ct, serverInfo);
                }
                else if (OutdatedComponentVersion(serverInfo.ApiVersions))
                {
                    await PublishConnectionStatus(AamConnectionStatus.UnsupportedAcsVersion, ct, serverInfo);
                }
                else if (UnsupportedAamApiVersion(serverInfo.ApiVersions) || OutdatedAamVersion(serverInfo.ServerVersion))
                {
                    await PublishConnectionStatus(AamConnectionStatus.UnsupportedAamVersion, ct, serverInfo);
                }
                else
                {
                    // No server info is passed because only the unsupported-version log messages
                    // read it.
                    await PublishConnectionStatus(AamConnectionStatus.Connected, ct);
                }

                // License changes are published only after a successful server info call, and only
                // when the status checks above did not throw.
                await PublishLicenseStatusChange(serverInfo, ct);
            }
            catch (Exception ex) when (ex.InnerException is { } innerException)
            {
                // Classification uses the exact runtime type of the inner exception, so a subclass
                // of any of these types falls through to the generic LostConnection branch.
                var exceptionType = innerException.GetType();

                if (exceptionType == typeof(AamApiAccessException))
                {
                    logger.Log(Information, ex, "API Access is disabled, unable to access Aam API");
                    await PublishConnectionStatus(AamConnectionStatus.AamApiNotEnabled, ct);
                }
                else if (exceptionType == typeof(SslException))
                {
                    logger.Log(Information, ex, "The AAM server does not have a trusted certificate");
                    await PublishConnectionStatus(AamConnectionStatus.UntrustedCertificate, ct);
                }
                else if (exceptionType == typeof(HttpRequestException))
                {
                    // A socket-level failure and any other HTTP failure both become
                    // LostConnection; only the log message differs.
                    if (innerException.InnerException is SocketException)
                    {
                        logger.Log(Information, ex, "LanneTor server is not running.");
                        await PublishConnectionStatus(AamConnectionStatus.LostConnection, ct);
                    }
                    else
                    {
                        logger.Log(Information, ex, "LanneTor HTTP request failed.");
                        await PublishConnectionStatus(AamConnectionStatus.LostConnection, ct);
                    }
                }
                else
                {
                    logger.Log(Information, ex, "Failed to get connection status with Aam");
                    await PublishConnectionStatus(AamConnectionStatus.LostConnection, ct);
                }
            }
            catch (Exception ex)
            {
                // Reached for exceptions without an inner exception, including a cancellation
                // thrown directly by the server info call.
                await PublishConnectionStatus(AamConnectionStatus.LostConnection, ct);
                logger.Log(Information, ex, "Failed to get connection status with Aam");
            }

            try
            {
                // Cancellation during the delay throws here; the exception is swallowed and the
                // while condition then ends the loop.
                await Task.Delay(TimeSpan.FromMilliseconds(pollingInterval), ct);
            }
            catch (Exception ex)
            {
                logger.LogTrace(ex, "Task Delay threw exception");
            }
        }
    }

    private async Task PublishLicenseStatusChange(ServerInfoDto serverInfo, CancellationToken ct)
    {
        LicenseStatusDto licenseStatus = new()
        {
            IsLicensed = serverInfo.IsLicensed,
            LicensedUntil = serverInfo.LicensedUntil,
            IsTrial = serverInfo.IsTrial,
        };

        var currentLicenseStatus = CurrentLicenseStatus.LicenseStatus;

        // The static Equals handles nulls and otherwise defers to the DTO's own Equals, which
        // decides whether an unchanged license is recognised.
        if (Equals(currentLicenseStatus, licenseStatus))
        {
            return;
        }

        logger.LogInformation("License status has changed, license status before: {licenseStatusBefore}, licenseStatusAfter: {licenseStatusAfter}",
            currentLicenseStatus, licenseStatus);
        // The stored state is updated before publishing, so a failing publish does not cause the
        // same change to be re-sent on the next poll.
        CurrentLicenseStatus.LicenseStatusBefore = currentLicenseStatus;
        CurrentLicenseStatus.LicenseStatus = licenseStatus;

        await bus.Publish(
            new LicenseStatusMessage
            {
                LicenseStatus = licenseStatus,
                LicenseStatusBefore = currentLicenseStatus
            }
            , ct);
    }

    /// <summary>
    /// This method publishes new connection statuses on change.
    /// Maintains previous connection status.
    /// </summary>
    /// <param name="status"></param>
    /// <param name="ct"></param>
    /// <param name="serverInfo"></param>
    /// <returns></returns>
    private async Task PublishConnectionStatus(AamConnectionStatus status, CancellationToken ct, ServerInfoDto? serverInfo = null)
    {
        // Before is overwritten even when the status is unchanged, so after a repeated status
        // Before equals the current status.
        ConnectionMessage.ConnectionStatusBefore = ConnectionMessage.ConnectionStatus;
        ConnectionMessage.ConnectionStatus = status;

        // A repeated status stops here, which is what keeps every poll from producing a bus
        // message.
        if (ConnectionMessage.ConnectionStatusBefore == ConnectionMessage.ConnectionStatus)
        {
            return;
        }

        logger.LogInformation("Connection status has changed, status before: {before}, status after: {after}",
            ConnectionMessage.ConnectionStatusBefore, ConnectionMessage.ConnectionStatus);

        switch (ConnectionMessage.ConnectionStatus)
        {
            case AamConnectionStatus.LostConnection:
                logger.LogWarning("Connection is lost, notifying connection consumers.");
                break;
            case AamConnectionStatus.Connected:
                // Every transition into Connected starts resource metrics, including recovery
                // after LostConnection or any other failure status.
                await resourceMetrics.StartAsync(ct);
                logger.LogInformation("Connection is restored, notifying connection consumers.");
                break;
            case AamConnectionStatus.Disconnected:
                logger.LogInformation("Connection is disconnected, notifying connection consumers.");
                break;
            case AamConnectionStatus.AamApiNotEnabled:
                logger.LogError("Connection is lost, due to API Access not enabled.");
                break;
            case AamConnectionStatus.UntrustedCertificate:
                logger.LogError("Connection is lost, due to untrusted certificate from AAMP.");
                break;
            case AamConnectionStatus.UnsupportedAamVersion:
                // The version figures logged here match the constants used by OutdatedAamVersion
                // and the API version checks below.
                logger.LogError("""
                                Connection is lost, due to AAM version is too low or missing AAM API version.
                                AAM Pro version: {aamVersion}, minimum: {minimumVersion} -> Update of AAM Pro required.
                                AAM Api versions: [{apiVersions}], supported: {apiVersion} -> The system will not work.
                                """,
                    serverInfo?.ServerVersion, "5.0.22", serverInfo?.ApiVersions, "1.1");
                break;
            case AamConnectionStatus.UnsupportedAcsVersion:
                logger.LogError("""
                                Connection is lost, due to api version is outdated as AAM Apis list of api versions only supports higher API versions
                                AAM Api versions: [{apiVersions}], supported: {apiVersion} -> ACS Update required.
                                """,
                    serverInfo?.ApiVersions, "1.1");
                break;
            case AamConnectionStatus.Unlicensed:
                logger.LogError("System is unlicensed.");
                break;
            default:
                {
                    logger.LogError("Reached unexpected Connection status to AAM: {status}",
                        ConnectionMessage.ConnectionStatus);
                    // An unknown status is already stored on ConnectionMessage but is not
                    // published to the bus.
                    return;
                }
        }

        // A new message is published rather than the shared ConnectionMessage, so consumers get
        // values that later polls cannot change.
        await bus.Publish(
            new AamConnectionMessage
            {
                ConnectionStatus = ConnectionMessage.ConnectionStatus, ConnectionStatusBefore = ConnectionMessage.ConnectionStatusBefore
            }
            , ct);
    }

    /// <summary>
    /// True when every advertised API version is above 1.1. For example, ["1.2", "2.0"] gives true,
    /// while ["1.1", "2.0"] gives false.
    /// </summary>
    private static bool OutdatedComponentVersion(List<string> apiVersions)
    {
        var supportedVersion = new Version("1.1");
        // A malformed version string throws here; the polling loop catches it and reports a
        // failure status for that poll.
        var aamApiVersions = apiVersions.Select(version => new Version(version)).ToList();

        // All returns true for an empty list, so a server that advertises no API versions counts
        // as an outdated component.
        return aamApiVersions.All(aamApiVersion => aamApiVersion > supportedVersion);
    }

    private static bool UnsupportedAamApiVersion(List<string> apiVersions)
    {
        // This is an exact string match, so a list holding "1.1.0" but not "1.1" counts as
        // unsupported.
        return !apiVersions.Contains("1.1");
    }

    private static bool OutdatedAamVersion(string serverVersion)
    {
        var supportedVersion = Version.Parse("5.0.22");
        var currentVersion = Version.Parse(serverVersion);
        // True when the server is older than 5.0.22. For example, "5.0.21" gives true, while
        // "5.0.22" or "5.1" gives false.
        return supportedVersion > currentVersion;
    }
}
