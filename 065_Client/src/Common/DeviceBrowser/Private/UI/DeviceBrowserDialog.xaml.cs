namespace Client.Common.DeviceBrowser.Private.UI;

using Client.Common.RenderWindow;

/// <summary>
/// Lets the user pick one device from a list (IDeviceBrowserDialogViewModel).
/// </summary>
public partial class DeviceBrowserDialog : ChromeWindow
{
    public DeviceBrowserDialog()
    {
        InitializeComponent();
    }
}
