namespace Client.Management.Acap.Private.UI.Devices;

using Telvonex.UI.Mvvm;

/// <summary>
/// View interface for a device in the install wizard.
/// </summary>
interface IDeviceViewModel : IViewModelBase
{
    #region Public properties

    /// <summary>
    /// Gets the address of the device.
    /// </summary>
    string Address { get; }

    /// <summary>
    /// Gets the MAC address of the device.
    /// </summary>
    string MacAddress { get; }

    /// <summary>
    /// Gets the information about the device.
    /// </summary>
    string Information { get; }

    #endregion
}
