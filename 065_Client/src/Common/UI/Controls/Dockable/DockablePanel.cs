namespace Client.Common.UI.Controls.Dockable
{
    using System.Windows.Controls;

    /// <summary>
    /// A panel of a monitor window that can be docked at the window's edge; its content is the panel's controls.
    /// </summary>
    public class DockablePanel : ContentControl
    {
    }
}
