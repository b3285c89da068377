namespace Client.Common.UI.Controls.Web;

/// <summary>
/// Provides event information for the load error event.
/// </summary>
public class LoadErrorEventArgs : EventArgs
{
    /// <summary>
    /// Initializes a new instance of the <see cref="LoadErrorEventArgs"/> class.
    /// </summary>
    /// <param name="url">The URL that failed to load.</param>
    /// <param name="errorText">A description of the error.</param>
    public LoadErrorEventArgs(string url, string errorText)
    {
        // Both values are stored as given; neither is checked for null or empty, so handlers
        // should not assume a non-empty error text.
        Url = url;
        ErrorText = errorText;
    }

    /// <summary>
    /// Gets the URL that failed to load.
    /// </summary>
    public string Url { get; }

    /// <summary>
    /// Gets the description of the error.
    /// </summary>
    public string ErrorText { get; }
}
