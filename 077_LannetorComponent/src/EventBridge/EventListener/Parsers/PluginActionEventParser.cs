/*
 * Turns a batch of ACS events into one ComponentEvents, keeping only events whose pluginId matches
 * a fixed plugin identifier. Each kept event is routed by its PluginActionId text to a
 * deserializer for the matching event type, and the result goes into the list for that type. A
 * malformed event is logged and skipped so the rest of the batch still parses. After the loop, one
 * telemetry message carries the size of each of the six lists.
 */
using System.Text.Json;
using Lannetor.Component.EventBridge.EventListener.Dto;
using Lannetor.Component.Telemetry;
using Lannetor.Component.Telemetry.Aggregation;
using Lannetor.Component.Telemetry.Aggregation.AggregationTypes;

namespace Lannetor.Component.EventBridge.EventListener.Parsers;

/// <summary>
/// Parses plugin action events from ACS EventBridge and converts them to component event objects.
/// </summary>
public class PluginActionEventParser : IPluginActionEventParser
{
    private readonly ILogger<PluginActionEventParser> _logger;
    private readonly ITelemetryService _telemetryService;

    /// <summary>
    /// Initializes a new instance of the <see cref="PluginActionEventParser"/> class.
    /// </summary>
    /// <param name="logger">The logger instance.</param>
    /// <param name="telemetryService">The telemetry service.</param>
    public PluginActionEventParser(ILogger<PluginActionEventParser> logger, ITelemetryService telemetryService)
    {
        _logger = logger;
        _telemetryService = telemetryService;
    }
    /// <inheritdoc />
    public ComponentEvents ParseEvents(IEnumerable<EventResponseDto> events)
    {
        var componentEvents = new ComponentEvents();
        // Where is lazy, so this filter runs as the foreach enumerates, outside the per-event try
        // block.
        var filteredEvents = events.Where(item => item.EventData["pluginId"]?.ToString() == "telvonex_lannetor");
        foreach (var @event in filteredEvents)
        {
            var eventData = @event.EventData;
            try
            {
                var actionParameters = eventData["ConfiguredParameters"];
                // An event without ConfiguredParameters is skipped with an error log and adds
                // nothing to any list.
                if (actionParameters is null)
                {
                    _logger.LogError("Could not parse parameters from event");
                    continue;
                }

                var actionParameterString = actionParameters.ToString();

                // The match is exact, case-sensitive text. An unknown or missing PluginActionId
                // matches no case and the event is dropped without a log. For example, a batch
                // with two "Play Audio File" events and one "Set volume" event adds two items to
                // PlayAnnouncementsEvents and one to SetVolumeControllerEvents.
                switch (eventData["PluginActionId"]?.ToString())
                {
                    case "Play Audio File":
                        componentEvents.PlayAnnouncementsEvents.Add(
                            EventParser.Deserialize<PlayAnnouncementEvent>(actionParameterString));
                        break;
                    case "Stop Audio File":
                        componentEvents.StopAnnouncementsEvents.Add(
                            EventParser.Deserialize<StopAnnouncementEvent>(actionParameterString));
                        break;
                    case "Enable or disable target":
                        componentEvents.EnableDisableEvents.Add(
                            EventParser.Deserialize<EnableDisableEvent>(actionParameterString));
                        break;
                    case "Set volume":
                        componentEvents.SetVolumeControllerEvents.Add(
                            EventParser.Deserialize<SetVolumeControllerEvent>(actionParameterString));
                        break;
                    case "Mute volume":
                        componentEvents.MuteVolumeControllerEvents.Add(
                            EventParser.Deserialize<MuteVolumeControllerEvent>(actionParameterString));
                        break;
                    case "Offset volume":
                        componentEvents.OffsetVolumeControllerEvents.Add(
                            EventParser.Deserialize<OffsetVolumeControllerEvent>(actionParameterString));
                        break;
                }
            }
            catch (Exception ex) when (ex is ArgumentException or JsonException)
            {
                // Only ArgumentException and JsonException are handled per event; any other
                // exception type leaves the method and the telemetry below is not sent.
                _logger.LogError(ex, "Could not parse event as expected");
            }
        }

        // Counts are read from the lists after parsing, so skipped or dropped events are not
        // included. Each label maps to one list, with StopPlayAudioFile for the stop announcements
        // list.
        _telemetryService.AggregateMessage(new TelemetryMessage(
            TelemetryMessageType.EventPluginParsedCount,
            TelemetryAggregationInterval.OnDemand,
            [
                new CountAggregation("PlayAudioFile", componentEvents.PlayAnnouncementsEvents.Count),
                new CountAggregation("EnableDisable", componentEvents.EnableDisableEvents.Count),
                new CountAggregation("SetVolumeController", componentEvents.SetVolumeControllerEvents.Count),
                new CountAggregation("OffsetVolumeController", componentEvents.OffsetVolumeControllerEvents.Count),
                new CountAggregation("MuteVolumeController", componentEvents.MuteVolumeControllerEvents.Count),
                new CountAggregation("StopPlayAudioFile", componentEvents.StopAnnouncementsEvents.Count)
            ]));

        return componentEvents;
    }
}
