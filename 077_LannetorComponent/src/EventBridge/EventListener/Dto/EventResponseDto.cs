/*
 * Holds one event as received: its name, id and creation time as text, and its payload as an
 * untyped JSON object for typed parsers to read later.
 */
using System.Diagnostics.CodeAnalysis;
using System.Text.Json.Nodes;

namespace Lannetor.Component.EventBridge.EventListener.Dto;

[SuppressMessage("Design", "CA1056:URI-like properties should not be strings")]
public class EventResponseDto
{
    public required string EventName { get; set; }
    public required string EventId { get; set; }
    public required string CreationTime { get; set; }
    public required JsonObject EventData { get; set; }

    /// <summary>
    /// Prints the name, the id in parentheses, the creation time, then the payload's JSON text;
    /// parser error messages include this.
    /// </summary>
    public override string ToString()
    {
        return $"{EventName} ({EventId}) - Created: {CreationTime}, EventData: {EventData}";
    }
}
