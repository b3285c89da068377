/*
 * Window code-behind whose constructor only loads its XAML layout, with no logic of its own.
 */
using Client.Common.RenderWindow;

namespace Client.Management.DeviceManagement.Replace;

public partial class SucessfullyReplacedDeviceDialogView : ChromeWindow
{
    public SucessfullyReplacedDeviceDialogView()
    {
        InitializeComponent();
    }
}
