using System.Windows;

namespace Client.Common.UI.Controls.Web;

/// <summary>
/// Defines the input for the web view.
/// </summary>
public static class WebContentInput
{
    /// <summary>
    /// Represents the ClickEvent routed event.
    /// </summary>
    public static readonly RoutedEvent ClickEvent = EventManager.RegisterRoutedEvent(
        "Click",
        RoutingStrategy.Bubble,
        typeof(EventHandler<WebContentClickRoutedEventArgs>),
        typeof(WebContentInput));
}
