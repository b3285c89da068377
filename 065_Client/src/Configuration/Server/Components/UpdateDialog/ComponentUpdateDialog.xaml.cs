using Client.Common.RenderWindow;

namespace Client.Configuration.Server.Components.UpdateDialog;

/// <summary>
/// Interaction logic for ComponentUpdateDialog.xaml
/// </summary>
public partial class ComponentUpdateDialog: ChromeWindow
{
    /// <summary>
    /// Window shell for the component update dialog, with layout in ComponentUpdateDialog.xaml.
    /// </summary>
    public ComponentUpdateDialog()
    {
        InitializeComponent();
    }
}
