namespace Client.Common.UI.Controls.Web;

/// <summary>
/// Provides event information for the frame load start event.
/// </summary>
public class FrameLoadStartEventArgs : EventArgs
{
    /// <summary>
    /// Initializes a new instance of the <see cref="FrameLoadStartEventArgs"/> class.
    /// </summary>
    /// <param name="url">The URL of the frame that is starting to load.</param>
    public FrameLoadStartEventArgs(string url)
    {
        // The value is stored as given, with no null or format check, so handlers see exactly the
        // URL the view reported.
        Url = url;
    }

    /// <summary>
    /// Gets the URL of the frame that is starting to load.
    /// </summary>
    public string Url { get; }
}
