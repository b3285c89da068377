/*
 * Code-behind for the replace wizard window, which only loads its XAML layout.
 */
using Client.Common.RenderWindow;

namespace Client.Management.DeviceManagement.Replace;

public partial class ReplaceDeviceWizardView : ChromeWindow
{
    public ReplaceDeviceWizardView()
    {
        InitializeComponent();
    }
}
