using Newtonsoft.Json;

namespace Telvonex.Vehicle.Data.EventSubscription.Model;

/// <summary>
/// Represents an event session.
/// </summary>
public class EventSession
{
    /// <summary>
    /// Gets or sets session Id.
    /// </summary>
    [JsonProperty("sessionId")]
    public Guid SessionId { get; set; }

    /// <summary>
    /// Gets or sets the timeout of the event session.
    /// </summary>
    [JsonProperty("timeoutInMs")]
    public int TimeoutInMs { get; set; }
}
