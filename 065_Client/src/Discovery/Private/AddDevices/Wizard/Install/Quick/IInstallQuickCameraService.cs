namespace Client.Discovery.Private.AddDevices.Wizard.Install.Quick
{
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// What callers use of <see cref="InstallQuickCameraService"/>.
    /// </summary>
    internal interface IInstallQuickCameraService
    {
        Task<InstallationResult> InstallCamerasAsync(Telvonex.ClientCommunication.Servers.ServerId serverId, IEnumerable<IDiscoveredDeviceViewModel> cameras, CancellationToken ct);
    }
}
