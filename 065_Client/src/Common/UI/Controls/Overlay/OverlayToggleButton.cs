namespace Client.Common.UI.Controls.Overlay
{
    using System.Windows.Controls.Primitives;

    /// <summary>
    /// Toggle button with overlay theme
    /// </summary>
    public class OverlayToggleButton : ToggleButton
    {
    }
}
