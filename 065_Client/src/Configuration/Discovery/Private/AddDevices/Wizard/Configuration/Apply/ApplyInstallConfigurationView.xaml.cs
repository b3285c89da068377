/*
 * WPF user control code-behind with no logic or state; its content comes from the XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.Configuration.Discovery.Private.AddDevices.Wizard.Configuration.Apply;

/// <summary>
/// Interaction logic for ApplyInstallConfigurationView.xaml
/// </summary>
public partial class ApplyInstallConfigurationView : UserControl
{
    public ApplyInstallConfigurationView()
    {
        // Builds the XAML element tree; named elements stay unset until this runs.
        InitializeComponent();
    }
}
