namespace Client.Management.Acap.Private.UI.ReadyToInstall;

using System.Collections.ObjectModel;
using Client.Common.UI.Wizard;

/// <summary>
/// View interface for the ready to install page in the install wizard.
/// </summary>
interface IReadyToInstallControlViewModel : IWizardPage<InstallWizardState>
{
    #region Public properties

    /// <summary>
    /// Collection of devices.
    /// </summary>
    ObservableCollection<InstallableDeviceViewModel> Devices { get; }

    /// <summary>
    /// Column header text for the per-device information column, exposed so the header can change
    /// with the table's content.
    /// </summary>
    string DeviceTableInformationColumnHeader { get; }

    #endregion
}
