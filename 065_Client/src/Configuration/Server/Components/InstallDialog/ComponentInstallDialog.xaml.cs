using Client.Common.RenderWindow;

namespace Client.Configuration.Server.Components.InstallDialog;

/// <summary>
/// Interaction logic for ComponentInstallControl.xaml
/// </summary>
public partial class ComponentInstallDialog: ChromeWindow
{
    /// <summary>
    /// Window shell for the component install dialog, with layout in its XAML file.
    /// </summary>
    public ComponentInstallDialog()
    {
        InitializeComponent();
    }
}
