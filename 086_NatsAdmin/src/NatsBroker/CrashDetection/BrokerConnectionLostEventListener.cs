/*
 * Turns client connection events into broker crash scans. Each event is logged at debug level.
 * Only an explicit disconnect request or an unexpected close asks the crash detection service to
 * scan; other events are logged and ignored.
 */
using Telvonex.Acs.ServiceApi.NatsCommunication.Connection.Status;
using Microsoft.Extensions.Logging;

namespace NatsAdmin.NatsBroker.CrashDetection;

public class BrokerConnectionLostEventListener : INatsClientConnectionEventListener
{
    private readonly ILogger<BrokerConnectionLostEventListener> logger;
    private readonly INatsBrokerCrashDetectionService brokerCrashDetectionService;

    public BrokerConnectionLostEventListener(ILogger<BrokerConnectionLostEventListener> logger,
                                             INatsBrokerCrashDetectionService brokerCrashDetectionService)
    {
        this.logger = logger;
        this.brokerCrashDetectionService = brokerCrashDetectionService;
    }

    public void OnConnectionEvent(ConnectionEvent connectionEvent, string clientId, ConnectionState connectionState)
    {
        logger.LogDebug("Received connection event {Event} with state {State} from client with id '{Id}'.", connectionEvent,
                        connectionState, clientId);

        // Both of these events can follow a broker going down. Scanning on either one finds a
        // crash soon after it happens, instead of waiting for some other trigger.
        if (connectionEvent
            is ConnectionEvent.ClientDisconnectRequestReceived
            or ConnectionEvent.ConnectionClosedUnexpectedly)
        {
            brokerCrashDetectionService.TriggerCrashScan();
        }
    }
}
