namespace Client.Common.UI.Controls.Buttons
{
    /// <summary>
    /// The overlay toggle button under the buttons namespace the views name it by.
    /// </summary>
    public class OverlayToggleButton : Overlay.OverlayToggleButton
    {
    }
}
