/*
 * Runs the event subscription cycle. One call opens a session subscribed to four event names and
 * writes the returned session id into the shared configuration. Repeated long-poll calls read that
 * id to fetch batches of events, so the session call must succeed first. Each batch is validated,
 * split by event name, and passed to the license plate and speed monitor services, the camera and
 * permission caches, or telemetry. Both public methods catch every exception, log it and record it
 * in telemetry data.
 */
using System.Linq;
using System.Text;
using Telvonex.Vehicle.Data.Camera;
using Telvonex.Vehicle.Data.Common;
using Telvonex.Vehicle.Data.Common.DataValidation;
using Telvonex.Vehicle.Data.Communication;
using Telvonex.Vehicle.Data.ComponentConfiguration.Model;
using Telvonex.Vehicle.Data.EventSubscription.Model;
using Telvonex.Vehicle.Data.Service;
using Telvonex.Vehicle.Data.Service.LicensePlate;
using Telvonex.Vehicle.Data.Service.SpeedMonitoring;
using Telvonex.Vehicle.Data.Telemetry;
using Telvonex.Vehicle.Data.Telemetry.Model;
using Telvonex.Vehicle.Data.UserPermission;
using log4net;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using AppConfig = Telvonex.Vehicle.Data.ComponentConfiguration.Model.Configuration;

namespace Telvonex.Vehicle.Data.EventSubscription;
internal class EventSubscriptionService : IEventSubscriptionService
{
    private readonly ILogger logger;
    private readonly ITelvonexHttpClientFactory httpClientFactory;
    private readonly IList<IEventService> eventServices;
    private readonly ITelemetryService telemetryService;
    private readonly TelemetryData telemetryData;
    private readonly AppConfig configuration;
    private readonly ICameraService cameraService;    
    private readonly IUserPermissionService userPermissionService;
    private readonly IDataValidationService dataValidationService;

    /// <summary>
    /// This is resolved on every access by scanning the injected services for the first matching
    /// implementation. First throws if none is registered, and the polling method's catch then logs
    /// that.
    /// </summary>
    private ILicensePlateEventService LicensePlateEventService => (ILicensePlateEventService)eventServices.First(es => es is ILicensePlateEventService);

    /// <summary>
    /// This is resolved the same way as the license plate service, with the same throw when no
    /// implementation is present.
    /// </summary>
    private ISpeedMonitorEventService SpeedMonitorEventService => (ISpeedMonitorEventService)eventServices.First(es => es is ISpeedMonitorEventService);

    public EventSubscriptionService(
        ILogger<EventSubscriptionService> logger,
        ITelvonexHttpClientFactory httpClientFactory,
        IEnumerable<IEventService> eventServices,
        AppConfig configuration,
        ITelemetryService telemetryService,
        TelemetryData telemetryData,
        ICameraService cameraService,
        IUserPermissionService userPermissionService,
        IDataValidationService dataValidationService)
    {
        this.logger = logger;
        this.httpClientFactory = httpClientFactory;
        this.configuration = configuration;
        this.cameraService = cameraService;
        this.telemetryService = telemetryService;
        this.telemetryData = telemetryData;
        // The sequence is copied to a list once, so both properties scan a fixed collection
        // instead of enumerating the injected sequence again.
        this.eventServices = eventServices.ToList();
        this.userPermissionService = userPermissionService;
        this.dataValidationService = dataValidationService;
    }

    /// <summary>
    /// Returns true only when the response is non-empty and deserializes to an EventSession. An
    /// empty response, a null object or an exception returns false and leaves the configuration
    /// untouched.
    /// </summary>
    public async Task<bool> GetEventSubscriptionSessionIdAsync(CancellationToken ct)
    {
        try
        {
            string eventsData = GetSubscriptionParameters();

            // Request a new session, set the session id according to returned value. Example: { "sessionId": "e1edf421-724f-421e-9d9b-9ff5a28572a3" }
            string? responseString = await httpClientFactory.GetAsync(StringConstants.EventsSessionUrl + eventsData, ct);
            if (string.IsNullOrEmpty(responseString))
            {
                return false;
            }

            // A response of JSON null deserializes to null, and that also reports false.
            var eventSession = JsonConvert.DeserializeObject<EventSession>(responseString);
            if (eventSession == null)
            {
                return false;
            }

            // The configuration instance is shared, and GetLongPollingEventsAsync builds its poll
            // URL from this SessionId.
            configuration.SessionId = eventSession.SessionId;

            return true;
        }
        catch (Exception ex)
        {
            logger.LogError(ex, "GetEventSubscriptionSessionIdAsync failed.");
            telemetryData.AddOrUpdateTelemetryErrors(ex.Message, ex.StackTrace);
        }

        return false;
    }

    /// <summary>
    /// Performs one long-poll round. An empty response ends the round quietly, and any exception is
    /// logged with the configuration and recorded in telemetry.
    /// </summary>
    public async Task GetLongPollingEventsAsync(CancellationToken ct)
    {
        try
        {
            // The session id is wrapped in single quotes. With a timeout of 30000 the query
            // becomes "?sessionId='<id>'&timeoutInMs=30000".
            string url = $"?sessionId='{configuration.SessionId}'&timeoutInMs={configuration.LongPollingTimeOut}";
            string? getEventResponse = await httpClientFactory.LongPollingGetAsync(StringConstants.EventsUrl + url, ct);
            if (string.IsNullOrEmpty(getEventResponse))
            {
                return;
            }

            // A JSON null body becomes an empty array, so the rest of the method sees no events.
            List<Event> allReceivedEvents = (JsonConvert.DeserializeObject<IEnumerable<Event>>(getEventResponse) ?? Array.Empty<Event>()).ToList();
            List<Event> validEvents = new List<Event>();

            foreach (var @event in allReceivedEvents)
            {
                // Events that fail validation are dropped without logging, and the rest of the
                // batch is still processed.
                if (dataValidationService.TryValidateData(@event))
                {
                    validEvents.Add(@event);
                }
            }

            if (validEvents.Any())
            {
                // deviceChanged event is relevant for every plugin.
                List<Event> deviceChangeEvents = validEvents.Where(x => x.EventName.Equals(StringConstants.DeviceChangedEvent)).ToList();

                // licensePlateEvent event should only be handled by license plate plugin.
                List<Event> licensePlateEvents = validEvents.Where(x => x.EventName.Equals(StringConstants.LicensePlateEvent)).ToList();

                // speedMonitoringEvent event should only be handled by speed monitor plugin.
                List<Event> speedMonitorEvents = validEvents.Where(x => x.EventName.Equals(StringConstants.SpeedMonitorEvent)).ToList();

                // An event whose name matches none of the four groups lands in no list and is
                // ignored.
                List<Event> telemetryEvents = validEvents.Where(x => x.EventName.Equals(StringConstants.TelemetrySettingsChangedEvent)).ToList();

                // Within one batch, device changes are handled before plate, speed and telemetry
                // events.
                if (deviceChangeEvents.Any())
                {
                    // Both plugin services receive the same device change list, license plate
                    // first. An exception here skips everything after it in this round.
                    await LicensePlateEventService.StartEventSubscriptionAsync(deviceChangeEvents, ct);
                    await SpeedMonitorEventService.StartEventSubscriptionAsync(deviceChangeEvents, ct);

                    // If some device is added or removed, we need to update the cache to be able to get the new device information.
                    cameraService.ClearCache();
                    // Camera and permission caches are cleared before the device sync runs.
                    userPermissionService.ClearCache();

                    // If the device changes in some other way like the camera being temporarily disconnected, we also need to update
                    // the cache to be able to get the new device status.
                    await cameraService.SyncDevicesOnChangeEventsAsync(deviceChangeEvents, ct);
                }

                if (licensePlateEvents.Any())
                {
                    // All license plate events from the batch go out in a single call.
                    await LicensePlateEventService.SendEventDataAsync(licensePlateEvents, ct);                    
                }

                if (speedMonitorEvents.Any())
                {
                    // All speed monitoring events from the batch go out in a single call.
                    await SpeedMonitorEventService.SendEventDataAsync(speedMonitorEvents, ct);
                }
                
                if (telemetryEvents.Any())
                {
                    // Any number of telemetry settings events in a batch triggers one
                    // configuration update.
                    await telemetryService.UpdateTelemetryConfigAsync(ct);
                }
            }
        }
        catch (Exception ex)
        {
            // The configuration is written at info level before the error, so the session and
            // timeout values in use show up in the log.
            logger.LogInformation(configuration.ToString());
            logger.LogError(ex, "GetLongPollingEventsAsync failed.");
            telemetryData.AddOrUpdateTelemetryErrors(ex.Message, ex.StackTrace);
        }
    }

    private string GetSubscriptionParameters()
    {
        // Builds a JSON array inside the query string, such as ?subscriptions=["A", "B", "C", "D"]
        // for the four event name constants.
        var builder = new StringBuilder("?subscriptions=[\"");

        // Subscribe to device changed event to get cameras added or removed event.
        builder.Append(StringConstants.DeviceChangedEvent);
        builder.Append("\", \"");

        // Subscribe to license plate event to get records from cameras.
        builder.Append(StringConstants.LicensePlateEvent);
        builder.Append("\", \"");

        // Subscribe to speed monitoring event to get records from cameras.
        builder.Append(StringConstants.SpeedMonitorEvent);
        builder.Append("\", \"");

        // Subscribe to telemetry settings changed event to update telemetry setting.
        builder.Append(StringConstants.TelemetrySettingsChangedEvent);
        // Closes the last quoted name and the array.
        builder.Append("\"]");

        return builder.ToString();
    }
}
