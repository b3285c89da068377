/*
 * Turns raw responses into typed telemetry events, one per response, by re-reading each payload's
 * JSON text through EventParser.
 */
using System.Text.Json;
using Lannetor.Component.EventBridge.EventListener.Dto;
using Lannetor.Component.EventBridge.EventListener.Exceptions;

namespace Lannetor.Component.EventBridge.EventListener.Parsers;

public static class TelemetrySettingsChangedEventParser
{
    public static List<TelemetrySettingsChangedEvent> ParseEvents(IEnumerable<EventResponseDto> events)
    {
        try
        {
            // ToList runs the lazy Select inside the try, so parse errors are raised here and get
            // wrapped.
            return events.Select(e => EventParser.Deserialize<TelemetrySettingsChangedEvent>(e.EventData.ToString())!)
                .ToList();
        }
        catch (JsonException exception)
        {
            throw new EventListenerException($"Failed to parse telemetry settings changed event: {string.Join(", ", events)}", exception);
        }
    }
}
