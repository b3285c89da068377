using System.Windows.Controls.Primitives;

namespace Client.Common.UI.Controls.Overlay.OverlayToggleButtonControl
{
    /// <summary>
    /// Wrapper control used to style a <see cref="ToggleButton"/> to an overlay button style.
    /// </summary>
    public class OverlayToggleButton : ToggleButton
    {
    }
}
