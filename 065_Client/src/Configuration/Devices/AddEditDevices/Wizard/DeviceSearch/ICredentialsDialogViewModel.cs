using Telvonex.UI.Mvvm;

namespace Client.Configuration.Devices.AddEditDevices.Wizard.DeviceSearch
{
    /// <summary>
    /// View model of the dialog that asks for a discovered device's credentials.
    /// </summary>
    public interface ICredentialsDialogViewModel : IDialogViewModelBase
    {
    }
}
