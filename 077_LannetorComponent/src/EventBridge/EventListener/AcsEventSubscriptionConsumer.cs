using Lannetor.Component.Core.AamConnection;
using Lannetor.Component.EventBridge.EventListener.Dto;
using Lannetor.Component.Telemetry;
using MassTransit;

namespace Lannetor.Component.EventBridge.EventListener;

/// <summary>
/// Consumer that updates the ACS event subscription based on AAM connection status.
/// </summary>
public class AcsEventSubscriptionConsumer : IConsumer<AamConnectionMessage>
{
    private readonly IAcsEventListener _acsEventListener;
    private readonly ILogger<AcsEventSubscriptionConsumer> _logger;
    private readonly ITelemetryService _telemetryService;

    /// <summary>
    /// Initializes a new instance of the <see cref="AcsEventSubscriptionConsumer"/> class.
    /// </summary>
    /// <param name="acsEventListener">The ACS event listener service.</param>
    /// <param name="logger">The logger instance.</param>
    /// <param name="telemetryService">The telemetry service.</param>
    public AcsEventSubscriptionConsumer(
        IAcsEventListener acsEventListener,
        ILogger<AcsEventSubscriptionConsumer> logger,
        ITelemetryService telemetryService)
    {
        _acsEventListener = acsEventListener;
        _logger = logger;
        _telemetryService = telemetryService;
    }

    /// <summary>
    /// Consumes AAM connection messages and updates the ACS event subscription accordingly.
    /// </summary>
    /// <param name="context">The consume context.</param>
    /// <returns>A task representing the asynchronous operation.</returns>
    public async Task Consume(ConsumeContext<AamConnectionMessage> context)
    {
        // Every exception is caught and not rethrown, so MassTransit treats the message as
        // consumed and does not retry or fault it.
        try
        {
            // Any status other than Connected, not only Disconnected, switches to the disconnected
            // subscription list.
            if (context.Message.ConnectionStatus == AamConnectionStatus.Connected)
            {
                // The consume context token is passed so that a cancelled consume stops the
                // reconfiguration.
                await _acsEventListener.ConfigureAcsEventSubscription(SubscriptionList.ConnectedEventSubscriptionList, context.CancellationToken).ConfigureAwait(false);
                _logger.LogInformation("Updated ACS event listener to poll events for connected AAM state");
            }
            else
            {
                await _acsEventListener.ConfigureAcsEventSubscription(SubscriptionList.DisconnectedEventSubscriptionList, context.CancellationToken).ConfigureAwait(false);
                _logger.LogInformation("Updated ACS event listener to only poll events for disconnected AAM state");
            }
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Failed to process connection message {Status}", context.Message.ConnectionStatus);
            _telemetryService.SendException(TelemetryCategory.EventListener, e);
            // Called when configuring either list fails. The subscription change itself is not
            // retried here.
            _acsEventListener.ResetSessionIdOnError();
        }
    }
}
