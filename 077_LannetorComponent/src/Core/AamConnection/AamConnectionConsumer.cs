/*
 * Reacts to bus messages reporting the AAM connection status by starting or stopping the
 * notification WebSocket service. Consume switches on the new status. Connected reads the AAM
 * settings and launches the WebSocket start without awaiting it. Every listed failure or
 * disconnect status stops the service. An unrecognized status is logged and counted in telemetry.
 * Any exception thrown while handling is logged and sent to telemetry instead of propagating, so
 * the consumer still completes.
 */
using Lannetor.Component.Core.Settings.Dto;
using Lannetor.Component.Core.Settings.Services;
using Lannetor.Component.Telemetry;
using Lannetor.Component.Telemetry.Aggregation;
using Lannetor.Component.Telemetry.Aggregation.AggregationTypes;
using MassTransit;
using Microsoft.Extensions.Logging;
using NotificationWebSocket;
using NotificationWebSocket.Dto;

namespace Lannetor.Component.Core.AamConnection;

public class AamConnectionConsumer : IConsumer<AamConnectionMessage>
{
    private readonly ITelemetryService _telemetryService;
    private readonly INotificationWebSocketService _webSocketService;
    private readonly ISettingsService _settingsService;
    private readonly ILogger<AamConnectionConsumer> _logger;

    public AamConnectionConsumer(ITelemetryService telemetryService,
        INotificationWebSocketService webSocketService,
        ISettingsService settingsService,
        ILogger<AamConnectionConsumer> logger)
    {
        _telemetryService = telemetryService;
        _webSocketService = webSocketService;
        _settingsService = settingsService;
        _logger = logger;
    }

    public async Task Consume(ConsumeContext<AamConnectionMessage> context)
    {
        try
        {
            // True only for a Disconnected-to-Connected transition; for example, LostConnection
            // followed by Connected gives false. It decides nothing but the extra debug log below.
            bool isConnectionRegained = context.Message is
            {
                ConnectionStatus: AamConnectionStatus.Connected,
                ConnectionStatusBefore: AamConnectionStatus.Disconnected
            };
            
            switch (context.Message.ConnectionStatus)
            {
                // Despite the log text, Disconnected stops the WebSocket just like each loss
                // status below.
                case AamConnectionStatus.Disconnected:
                    _logger.LogDebug("Initializing connection with AAM");
                    await _webSocketService.StopAsync(context.CancellationToken);
                    break;
                case AamConnectionStatus.Connected:
                    _logger.LogDebug("Connected to AAM");
                    if (isConnectionRegained)
                    {
                        _logger.LogDebug("Regained connection to AAM");
                    }
                    
                    // When no AAM settings are available, the status is still Connected but the
                    // WebSocket is left unstarted.
                    if (_settingsService.TryGetAamSettings(out AamSettingsDto? settings))
                    {
                        // The start is fire-and-forget: Consume returns before the socket is up,
                        // and a fault here never reaches the catch block below, which is why the
                        // continuation logs it. Certificate validation is enabled only when no
                        // certificate thumbprint is configured.
                        _ = _webSocketService.StartAsync(new NotificationWebSocketConfigurationDto
                        {
                            WebSocketUri = new Uri(settings.Url),
                            CertificateValidationEnabled = settings.CertificateThumbprint == null
                        }, context.CancellationToken).ContinueWith(task =>
                        {
                            if (task.IsFaulted)
                            {
                                _logger.LogError(task.Exception, "Failed to start WebSocket service");
                            }
                        });
                    }
                    break;
                case AamConnectionStatus.LostConnection:
                    _logger.LogDebug("Lost connection to AAM");
                    // Each of these stop calls is awaited, so a failure to stop lands in the catch
                    // block, unlike a failure to start.
                    await _webSocketService.StopAsync(context.CancellationToken);
                    break;
                case AamConnectionStatus.AamApiNotEnabled:
                    _logger.LogDebug("Connection to AAMP lost, due to API Access not enabled.");
                    await _webSocketService.StopAsync(context.CancellationToken);
                    break;
                case AamConnectionStatus.UntrustedCertificate:
                    _logger.LogDebug("Connection to AAMP lost, due to untrusted certificate.");
                    await _webSocketService.StopAsync(context.CancellationToken);
                    break;
                case AamConnectionStatus.UnsupportedAamVersion:
                    _logger.LogDebug("Connection is lost, due to AAM version too low.");
                    await _webSocketService.StopAsync(context.CancellationToken);
                    break;
                case AamConnectionStatus.UnsupportedAcsVersion:
                    _logger.LogDebug("Connection is lost, due to unsupported ACS version.");
                    await _webSocketService.StopAsync(context.CancellationToken);
                    break;
                default:
                    _logger.LogError("Received unexpected Connection status to AAM: {status}", context.Message.ConnectionStatus);
                    // Records one occurrence per unexpected message in a daily count aggregation.
                    // The label includes the status name, so different unexpected values are
                    // counted separately.
                    _telemetryService.AggregateMessage(new TelemetryMessage(TelemetryMessageType.Error, TelemetryAggregationInterval.Daily, new List<ITelemetryAggregation>(1){ new CountAggregation($"Unexpected Audio Manager Pro ConnectionStatus: {context.Message.ConnectionStatus.ToString()}", 1) }));
                    break;
            }
        }
        catch (Exception e)
        {
            // Because the exception is swallowed rather than rethrown, MassTransit treats the
            // message as consumed and applies no retry or fault handling to it.
            _logger.LogError(e, "Failed to process connection message {Status}", context.Message.ConnectionStatus);
            _telemetryService.SendException(TelemetryCategory.TriggerActions, e);
        }
    }
}
