using System.Windows.Input;
using Client.Common.RenderWindow;

namespace Client.Configuration.Devices.AddEditDevices
{
    /// <summary>
    /// Address, port and user of the devices being edited (<see cref="DeviceDialogViewModel"/>); the password is kept
    /// by the view model.
    /// </summary>
    public partial class DeviceDialog : ChromeDialogWindow
    {
        public DeviceDialog()
        {
            InitializeComponent();
            FocusManager.SetFocusedElement(this, addressTextBox);
        }
    }
}
