/*
 * Code-behind that only loads the XAML layout of the replace execution page.
 */
using System.Windows.Controls;

namespace Client.Management.DeviceManagement.Replace;

public partial class ReplaceDeviceExecuteView : UserControl
{
    public ReplaceDeviceExecuteView()
    {
        InitializeComponent();
    }
}
