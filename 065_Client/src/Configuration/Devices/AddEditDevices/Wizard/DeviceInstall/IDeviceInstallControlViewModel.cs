namespace Client.Configuration.Devices.AddEditDevices.Wizard.DeviceInstall
{
    using Client.Common.UI.Wizard;

    /// <summary>
    /// The add-device wizard's last page, which installs the selected devices.
    /// </summary>
    public interface IDeviceInstallControlViewModel : IWizardPage<WizardState>
    {
    }
}
