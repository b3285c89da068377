namespace Client.Configuration.Devices.AddEditDevices.Wizard
{
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.UI.Mvvm;
    using Client.Common.UI.Wizard;
    using Client.Configuration.Devices.AddEditDevices.Wizard.DeviceInstall;
    using Client.Configuration.Devices.AddEditDevices.Wizard.DeviceSearch;
    using Client.Configuration.Devices.AddEditDevices.Wizard.ReadyToInstall;
    using Client.Configuration.Devices.AddEditDevices.Wizard.SelectIPRange;
    using Client.Configuration.Devices.AddEditDevices.Wizard.SetPassword;
    using System.Globalization;

    /// <summary>
    /// What callers use of <see cref="DeviceWizardDialogViewModel"/>.
    /// </summary>
    public interface IDeviceWizardDialogViewModel : IDialogViewModelBase
    {
        string Title { get; }

        IWizardControlViewModel<WizardState> WizardControlViewModel { get; }

        WizardState WizardState { get; }

        string HelpIdentifier { get; }
    }
}
