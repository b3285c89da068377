using System.Windows.Controls;

namespace Client.Common.UI.Controls.Overlay.OverlayButtonControl
{
    /// <summary>
    /// Wrapper control used to style a <see cref="Button"/> to an overlay button style.
    /// </summary>
    public class OverlayButton : Button
    {
    }
}
