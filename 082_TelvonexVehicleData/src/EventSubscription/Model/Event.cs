using System.ComponentModel.DataAnnotations;

namespace Telvonex.Vehicle.Data.EventSubscription.Model;

/// <summary>
/// Represents an event.
/// </summary>
public class Event
{
    /// <summary>
    /// The name must be 3 to 64 alphanumeric characters ending in "Event"; validation drops events
    /// that fail this.
    /// </summary>
    [Required, StringLength(64, MinimumLength = 3)]
    [RegularExpression("^[A-Za-z0-9]+Event$", ErrorMessage = "Invalid event name format.")]
    public string? EventName { get; set; }

    /// <summary>
    /// Gets or sets the data associated with the event.
    /// It started with device status as initially defined in the event subscription plan.
    /// But it evolved with license plate and speed monitor event names that use this EventData as an in coming data.
    /// </summary>
    [Required, StringLength(1400000)]
    public string? EventJsonData { get; set; }
}
