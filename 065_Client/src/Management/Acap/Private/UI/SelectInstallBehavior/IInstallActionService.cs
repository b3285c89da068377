namespace Client.Management.Acap.Private.UI.SelectInstallBehavior;

using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Client.Configuration;
using CA.Core.Acap;
using Client.Management.Common.Devices;
using WindowsClientApi.DeviceHandling.Acap;

/// <summary>
/// Computes, per device, which install action applies by comparing what the device reports against
/// the selected file's type, name and version, before anything is installed. Implementations are
/// async and take a cancellation token, so callers can abandon the check while devices are queried.
/// </summary>
interface IInstallActionService
{
    /// <summary>
    /// Simulates the installation based on the wizard input to get device differences on what actions must or could be taken.
    /// </summary>
    /// <param name="installWizardDevices">List of install wizard devices.</param>
    /// <param name="acapType">The type of ACAP.</param>
    /// <param name="applicationNiceName">The applications nice name.</param>
    /// <param name="localFileVersion">The version of the selected ACAP file.</param>
    /// <param name="ct">Cancellation token.</param>
    /// <returns>List of devices with their install actions.</returns>
    Task<IList<DeviceInstallAction>> GetDeviceInstallActionsAsync(IList<InstallWizardDevice> installWizardDevices, AcapType acapType, string applicationNiceName, Version localFileVersion, CancellationToken ct);
}
