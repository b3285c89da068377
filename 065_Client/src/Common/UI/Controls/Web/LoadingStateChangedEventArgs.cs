namespace Client.Common.UI.Controls.Web;

/// <summary>
/// Provides event information for the loading state changed event.
/// </summary>
public class LoadingStateChangedEventArgs : EventArgs
{
    /// <summary>
    /// Initializes a new instance of the <see cref="LoadingStateChangedEventArgs"/> class.
    /// </summary>
    /// <param name="isLoading">Whether the web view is currently loading.</param>
    public LoadingStateChangedEventArgs(bool isLoading)
    {
        // True while loading and false once loading ends; the args carry no URL, so handlers track
        // which page themselves.
        IsLoading = isLoading;
    }

    /// <summary>
    /// Gets a value indicating whether the web view is currently loading.
    /// </summary>
    public bool IsLoading { get; }
}
