using System.Windows;
using System.Windows.Input;

namespace Client.Common.UI.Controls.Web;

/// <summary>
/// Provides routed event information for background clicks of the web view.
/// </summary>
public class WebContentClickRoutedEventArgs : RoutedEventArgs
{
    /// <summary>
    /// Initializes a new instance of the <see cref="WebContentClickRoutedEventArgs"/> class.
    /// </summary>
    /// <param name="source">The element making the web-content-clicked event related to itself.</param>
    /// <param name="button">The mouse button that was clicked.</param>
    /// <param name="clickCount">The number of quick successive clicks: 1 for a click, 2 for a double click.</param>
    /// <param name="isTouch">Whether the click was made with a touch screen.</param>
    public WebContentClickRoutedEventArgs(object source, MouseButton button, int clickCount, bool isTouch)
        : base(WebContentInput.ClickEvent, source)
    {
        // Values are copied as given; the base call binds these args to
        // WebContentInput.ClickEvent, so raising them always routes that bubbling event.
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

    /// <summary>Provides class handling for the current event.</summary>
    /// <param name="genericHandler">The event handler.</param>
    /// <param name="genericTarget">The event target.</param>
    protected override void InvokeEventHandler(Delegate genericHandler, object genericTarget)
    {
        // Handlers registered with the strongly typed delegate are called directly, avoiding the
        // base class's slower reflective dynamic invoke.
        if (genericHandler is EventHandler<WebContentClickRoutedEventArgs> strongTypedHandler)
        {
            strongTypedHandler(genericTarget, this);
        }
        else
        {
            // Any other delegate type falls back to the default routed-event invocation.
            base.InvokeEventHandler(genericHandler, genericTarget);
        }
    }
}
