namespace Client.Discovery.Private.AddDevices
{
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.UI.Mvvm;
    using WindowsClientApi.Video.CameraInstallation;

    /// <summary>
    /// What callers use of <see cref="TiltOrientationService"/>.
    /// </summary>
    internal interface ITiltOrientationService
    {
        void SetTiltOrientation( IViewModelBase viewModelBase, IDiscoveredDeviceViewModel selectedDevice);

        Task SetTiltOrientationAsync( IDiscoveredDeviceViewModel deviceViewModel, TiltOrientationType tiltOrientation, CancellationToken ct);
    }
}
