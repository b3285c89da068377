/*
 * Tilt orientation operations on discovered devices.
 */
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.DeviceHandling.DeviceDiscovery;
using WindowsClientApi.Video.CameraInstallation;
using Telvonex.UI.Mvvm;

namespace Client.Configuration.Discovery.Private
{
    internal interface ITiltOrientationService
    {
        /// <summary>
        /// Synchronous overload, driven from a parent view model, with no orientation passed in.
        /// </summary>
        void SetTiltOrientation(IViewModelBase viewModelBase, IDiscoveredDeviceViewModel selectedDevice);

        /// <summary>
        /// Applies the given TiltOrientationType and returns an ErrorStatusDto, taking a
        /// cancellation token.
        /// </summary>
        Task<ErrorStatusDto> SetTiltOrientationAsync(IDiscoveredDeviceViewModel deviceViewModel, TiltOrientationType tiltOrientation, CancellationToken ct);
    }
}
