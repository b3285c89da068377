using System.Windows.Controls;

namespace Client.Application.ApplicationWindow
{
    /// <summary>
    /// Use this class as placeholder for empty menu items, so that they don't show up in menus.
    /// </summary>
    public class PlaceholderMenuItem : MenuItem
    {
    }
}
