/*
 * Code-behind for the orientation dialog window; it only loads its XAML layout.
 */
using Client.Common.RenderWindow;

namespace Client.Configuration.Discovery.Private.AddDevices;

public partial class SetOrientationDialog : ChromeWindow
{
    public SetOrientationDialog()
    {
        InitializeComponent();
    }
}
