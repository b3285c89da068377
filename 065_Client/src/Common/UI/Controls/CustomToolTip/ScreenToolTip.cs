namespace Client.Common.UI.Controls.CustomToolTip
{
    using System.Globalization;
    using System.Windows.Controls;

    /// <summary>
    /// The tooltip of a "show on screen" entry: the screen's number, device name and resolution.
    /// </summary>
    public class ScreenToolTip : ToolTip
    {
        public ScreenToolTip(Screen screen)
        {
            Screen = screen;
            Content = string.Format(CultureInfo.CurrentCulture, "{0} ({1}): {2} x {3}", screen.Index + 1, screen.DeviceName, screen.Bounds.Width, screen.Bounds.Height);
        }

        public Screen Screen { get; }
    }
}
