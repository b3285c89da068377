namespace Client.Management.Acap.Private.UI.AddLicenses;

using System.Collections.ObjectModel;
using System.Windows.Input;
using Client.Common.UI.Wizard;

/// <summary>
/// View interface for the add licenses page in the install wizard.
/// </summary>
interface IAddLicensesControlViewModel : IWizardPage<InstallWizardState>
{
    #region Public properties

    /// <summary>
    /// Command to add license key files to selected devices.
    /// </summary>
    ICommand AddLicenseKeyFileCommand { get; }

    /// <summary>
    /// Collection of devices.
    /// </summary>
    ObservableCollection<DeviceLicenseViewModel> Devices { get; }

    /// <summary>
    /// Summary text for how many devices have licenses assigned; the view binds to it, so it must
    /// be refreshed whenever the device list changes.
    /// </summary>
    string LicensedDevicesText { get; }

    /// <summary>
    /// Header text for the device information column in the licenses table.
    /// </summary>
    string DeviceTableInformationColumnHeader { get; }
    #endregion
}
