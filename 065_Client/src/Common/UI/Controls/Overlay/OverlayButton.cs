namespace Client.Common.UI.Controls.Overlay
{
    using System.Windows.Controls;

    /// <summary>
    /// Button with overlay theme
    /// </summary>
    public class OverlayButton : Button
    {
    }
}
