namespace Client.Common.UI.Controls.TimeLine;

/// <summary>
/// This interface is used to tell the live camera panel to refresh itself after the user flips a visual page in timeline.
/// Another approach would have been to make this event completely general so that its name can be used whenever a
/// "page" in the broad sense changes in the view and something else needs to update itself as a result.
/// </summary>
public interface ITimelinePageEventService
{
    /// <summary>
    /// Raised after the user flips a timeline page.
    /// </summary>
    event EventHandler PageUpdated;

    /// <summary>
    /// The sender is passed explicitly and not taken from this service.
    /// </summary>
    void SendPageUpdatedEvent(object sender);
}
