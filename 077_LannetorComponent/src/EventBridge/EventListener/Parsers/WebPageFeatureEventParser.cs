using System.Text.Json;
using System.Text.Json.Nodes;
using Lannetor.Component.EventBridge.EventListener.Dto;
using Lannetor.Component.Shared.Enum;
using Lannetor.Component.Telemetry;
using Lannetor.Component.Telemetry.Aggregation;
using Lannetor.Component.Telemetry.Aggregation.AggregationTypes;

namespace Lannetor.Component.EventBridge.EventListener.Parsers;

/// <summary>
/// Parses web page feature events from event responses.
/// </summary>
public class WebPageFeatureEventParser : IWebPageFeatureEventParser
{
    private readonly ITelemetryService _telemetryService;
    private readonly ILogger<WebPageFeatureEventParser> _logger;

    /// <summary>
    /// Initializes a new instance of the <see cref="WebPageFeatureEventParser"/> class.
    /// </summary>
    /// <param name="telemetryService">The telemetry service.</param>
    /// <param name="logger">The logger instance.</param>
    public WebPageFeatureEventParser(
        ITelemetryService telemetryService,
        ILogger<WebPageFeatureEventParser> logger)
    {
        _telemetryService = telemetryService;
        _logger = logger;
    }

    /// <inheritdoc/>
    public List<PlayAnnouncementEvent> ParseEvents(IEnumerable<EventResponseDto> eventResponses)
    {
        var events = new List<PlayAnnouncementEvent>();
        var filteredEvents = eventResponses.Where(item => item.EventData["pluginId"]?.ToString() == "telvonex_lannetor");

        foreach (var @event in filteredEvents)
        {
            var eventData = @event.EventData;
            try
            {
                // Both SelectedFeature and its SelectedParameters must be present. A null
                // SelectedFeature yields null rather than throwing.
                var actionParameters = eventData["SelectedFeature"]?["SelectedParameters"];
                if (actionParameters is null)
                {
                    _logger.LogError("Could not parse parameters from event data {EventData}", eventData);
                    continue;
                }

                // AsObject requires SelectedParameters to be a JSON object. A missing UserToken
                // becomes an empty string.
                events.Add(ParseWebPageFeature(
                    actionParameters.AsObject(),
                    @event.EventData["UserToken"]?.ToString()));
            }
            catch (Exception ex) when (ex is ArgumentException or JsonException or InvalidOperationException)
            {
                _logger.LogError("Could not parse event as expected {e}", ex);
            }
        }

        // The count is of events returned, not of events received.
        _telemetryService.AggregateMessage(new TelemetryMessage(
            TelemetryMessageType.WebPageFeaturePluginParsedCount,
            TelemetryAggregationInterval.OnDemand,
            [
                new CountAggregation("PlayAudioFile", events.Count)
            ]));

        return events;
    }

    private static PlayAnnouncementEvent ParseWebPageFeature(JsonObject parameters, string? userToken)
    {
        // Only the first property is used: its key becomes the target and its value the audio
        // file. For example, {"Speaker1":"chime.mp3"} gives Target "Speaker1" and AudioFile
        // "chime.mp3". An empty object makes First throw InvalidOperationException, which the
        // caller's filter catches and logs.
        var firstItem = parameters.First();
        return new PlayAnnouncementEvent
        {
            AudioFile = firstItem.Value?.ToString() ?? "",
            Target = firstItem.Key,
            UserToken = userToken ?? "",
            Origin = AcsOrigin.MapView,
        };
    }
}
