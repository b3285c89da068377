/*
 * Code-behind for the auxiliary device dialog: focuses the name box on creation and, once the
 * window has loaded, lets its height follow its content.
 */
namespace Client.Configuration.Devices.AddEditDevices;

using System.Windows;
using System.Windows.Input;
using Client.Common.RenderWindow;

/// <summary>
/// Interaction logic for AuxDeviceDialog.xaml
/// </summary>
public partial class AuxDeviceDialog : ChromeWindow
{
    public AuxDeviceDialog()
    {
        InitializeComponent();
        FocusManager.SetFocusedElement(this, nameTextBox);
    }

    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
        SizeToContent = SizeToContent.Height;
    }
}
