/*
 * Applies a tilt orientation to a discovered camera in two steps. SetTiltOrientation opens the
 * orientation dialog for a device, and the dialog's model calls back into SetTiltOrientationAsync
 * to send the chosen value through the camera installation facade. The dialog judges success from
 * a separately published result message, not from this method.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using WindowsClientApi.DeviceHandling.DeviceCredentials;
using WindowsClientApi.Video.CameraInstallation;

namespace Client.Discovery.Private.AddDevices
{
    internal class TiltOrientationService : ITiltOrientationService
    {
        private readonly IViewService viewService;
        private readonly ICameraInstallationFacade cameraInstallationFacade;
        /// <summary>
        /// Builds the dialog model for the device passed in.
        /// </summary>
        private readonly Func<IDiscoveredDeviceViewModel, ISetOrientationDialogViewModel> orientationViewModelProvider;

        public TiltOrientationService(
            IViewService viewService,
            ICameraInstallationFacade cameraInstallationFacade,
            Func<IDiscoveredDeviceViewModel, ISetOrientationDialogViewModel> orientationViewModelProvider)
        {
            this.viewService = viewService;
            this.cameraInstallationFacade = cameraInstallationFacade;
            this.orientationViewModelProvider = orientationViewModelProvider;
        }

        public void SetTiltOrientation(
            IViewModelBase viewModelBase, IDiscoveredDeviceViewModel selectedDevice)
        {
            Log.Info("ControlEvent - Set tilt orientation");
            var viewModel = orientationViewModelProvider(selectedDevice);
            viewService.ShowDialog<SetOrientationDialog>(viewModelBase, viewModel);
        }

        public async Task SetTiltOrientationAsync(
            IDiscoveredDeviceViewModel deviceViewModel,
            TiltOrientationType tiltOrientation,
            CancellationToken ct)
        {
            Parameter.RequiresNotNull(deviceViewModel);
            // Connection details come from the device view model's Device; the two null arguments
            // are passed through as they stand.
            ConnectionInfoDto connectionInfo = Converter.ToConnectionInfoDto(deviceViewModel.Device, null, null);
            SetTiltOrientationDto setTiltOrientationDto =
                Converter.ToSetTiltOrientationDto(connectionInfo, deviceViewModel.Device.DiscoveryId, tiltOrientation);
            await cameraInstallationFacade.SetTiltOrientationAsync(setTiltOrientationDto, ct);
            Log.Info("SetTiltOrientationAsync returned.");
        }
    }
}
