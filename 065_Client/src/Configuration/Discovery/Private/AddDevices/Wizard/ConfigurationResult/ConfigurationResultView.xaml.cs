/*
 * Code-behind for the configuration result view; it only loads its XAML.
 */
using System.Windows.Controls;

namespace Client.Configuration.Discovery.Private.AddDevices.Wizard.ConfigurationResult;

public partial class ConfigurationResultView
{
    public ConfigurationResultView()
    {
        InitializeComponent();
    }
}
