using System.Windows.Controls;

namespace Client.DeviceWeb;

/// <summary>
/// Interaction logic for DeviceWebTabView.xaml
/// </summary>
public partial class DeviceWebTabView : UserControl
{
    /// <summary>
    /// The XAML declares no content of its own.
    /// </summary>
    public DeviceWebTabView()
    {
        InitializeComponent();
    }
}
