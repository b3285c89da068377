using System.Windows.Input;

namespace Client.Common.UI.Controls.Web;

/// <summary>
/// Provides event information for the web-content-clicked event.
/// </summary>
public class WebContentClickedEventArgs : EventArgs
{
    /// <summary>
    /// Initializes a new instance of the <see cref="WebContentClickedEventArgs"/> class.
    /// </summary>
    /// <param name="button">The mouse button that was clicked.</param>
    /// <param name="clickCount">The number of quick successive clicks: 1 for a click, 2 for a double click.</param>
    /// <param name="isTouch">Whether the click was made with a touch screen.</param>
    public WebContentClickedEventArgs(MouseButton button, int clickCount, bool isTouch)
    {
        // These values are stored unchecked, so a click count above two or a non-left button can
        // reach handlers as given.
        Button = button;
        ClickCount = clickCount;
        IsTouch = isTouch;
    }

    /// <summary>
    /// Gets the mouse button that was clicked.
    /// </summary>
    public MouseButton Button { get; }

    /// <summary>
    /// Gets the number of quick successive clicks: 1 for a click, 2 for a double click.
    /// </summary>
    public int ClickCount { get; }

    /// <summary>
    /// Gets a value indicating whether the click was made with a touch screen.
    /// </summary>
    public bool IsTouch { get; }
}
