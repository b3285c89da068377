/*
 * Code-behind for the device management view that only loads its XAML-defined components.
 */
#region

using System.Windows.Controls;

#endregion

namespace Client.Management.DeviceManagement;

public partial class ManagementView : UserControl
{
    public ManagementView()
    {
        InitializeComponent();
    }
}
