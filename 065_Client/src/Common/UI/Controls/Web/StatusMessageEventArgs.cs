namespace Client.Common.UI.Controls.Web;

/// <summary>
/// Provides event information for the status message event.
/// </summary>
public class StatusMessageEventArgs : EventArgs
{
    /// <summary>
    /// Initializes a new instance of the <see cref="StatusMessageEventArgs"/> class.
    /// </summary>
    /// <param name="value">The status message.</param>
    public StatusMessageEventArgs(string value)
    {
        // The message is stored as given, so an empty string may reach handlers.
        Value = value;
    }

    /// <summary>
    /// Gets the status message.
    /// </summary>
    public string Value { get; }
}
