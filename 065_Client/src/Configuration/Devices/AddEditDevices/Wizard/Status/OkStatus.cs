/*
 * Status for a device with no problems; its description is empty.
 */
using Telvonex.UI.Mvvm;

namespace Client.Configuration.Devices.AddEditDevices.Wizard.Status
{
    public class OkStatus : ViewModelBase, IStatusViewModel
    {
        public string Description => string.Empty;
    }
}
