using System.Windows.Input;
using Client.Common.RenderWindow;

namespace Client.Configuration.Devices.AddEditDevices
{
    /// <summary>
    /// Address and port of a device to add, or of the devices whose endpoint is edited
    /// (<see cref="DeviceAddressAndPortDialogViewModel"/>).
    /// </summary>
    public partial class DeviceAddressAndPortDialog : ChromeDialogWindow
    {
        public DeviceAddressAndPortDialog()
        {
            InitializeComponent();
            FocusManager.SetFocusedElement(this, addressTextBox);
        }
    }
}
