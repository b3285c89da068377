namespace Client.Discovery.Private.AddDevices.Wizard.Result
{
    using System.Collections.ObjectModel;
    using System.Windows.Input;

    /// <summary>
    /// What callers use of <see cref="ResultViewModel"/>.
    /// </summary>
    internal interface IResultViewModel : Client.Common.UI.Wizard.IWizardPage<Client.Discovery.Private.AddDevices.Wizard.WizardState>
    {
        ObservableCollection<IFailedDeviceViewModel> UnsuccessfulDevices { get; }

        bool HasUnsuccessfulDevices { get; }

        bool IsCanceled { get; }

        bool HasUnexpectedError { get; }

        string CancelInformationMessage { get; }

        string DevicesInstalledText { get; }

        bool RegistrationNeeded { get; }

        bool HasLicenseNeed { get; }

        string LicenseText { get; }

        bool ShowLicenseText { get; }

        ICommand ManageLicenseCommand { get; }

        ICommand ManageLaterLicenseCommand { get; }
    }
}
