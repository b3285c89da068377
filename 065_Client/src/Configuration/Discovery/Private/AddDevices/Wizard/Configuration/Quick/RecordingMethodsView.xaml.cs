/*
 * Code-behind for the recording methods view; its constructor only builds the XAML-defined
 * component tree.
 */
using System.Windows.Controls;

namespace Client.Configuration.Discovery.Private.AddDevices.Wizard.Configuration.Quick;

/// <summary>
/// Interaction logic for RecordingMethodsView.xaml
/// </summary>
public partial class RecordingMethodsView : UserControl
{
    public RecordingMethodsView()
    {
        InitializeComponent();
    }
}
