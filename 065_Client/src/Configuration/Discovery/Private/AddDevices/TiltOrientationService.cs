/*
 * Opens the orientation dialog for a discovered device and performs the actual tilt orientation
 * change through the camera installation facade. SetTiltOrientation builds the dialog's view model
 * from a factory and shows the dialog. That view model, such as SetOrientationDialogViewModel,
 * calls back into SetTiltOrientationAsync when the user confirms.
 */
using WindowsClientApi.Video.CameraInstallation;
using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using WindowsClientApi.DeviceHandling.DeviceDiscovery;
using WindowsClientApi.Video.CameraInstallation;

namespace Client.Configuration.Discovery.Private.AddDevices;

internal class TiltOrientationService :ITiltOrientationService
{
    private readonly IViewService viewService;
    private readonly ICameraInstallationFacade cameraInstallationFacade;
    /// <summary>
    /// Factory that creates the dialog view model bound to a given device.
    /// </summary>
    private readonly Func<IDiscoveredDeviceViewModel, ISetOrientationDialogViewModel> orientationViewModelProvider;

    public TiltOrientationService(IViewService viewService,
        ICameraInstallationFacade cameraInstallationFacade,
        Func<IDiscoveredDeviceViewModel, ISetOrientationDialogViewModel> orientationViewModelProvider)
    {
        this.viewService = viewService;
        this.cameraInstallationFacade = cameraInstallationFacade;
        this.orientationViewModelProvider = orientationViewModelProvider;
    }

    public void SetTiltOrientation(IViewModelBase viewModelBase, IDiscoveredDeviceViewModel selectedDevice)
    {
        Log.Info("ControlEvent - Set tilt orientation");

        var orientationViewModel = orientationViewModelProvider.Invoke(selectedDevice);
        // The dialog result is not used here.
        viewService.ShowDialog<SetOrientationDialog>(viewModelBase, orientationViewModel);
    }

    public async Task<ErrorStatusDto> SetTiltOrientationAsync(IDiscoveredDeviceViewModel deviceViewModel, TiltOrientationType tiltOrientation, CancellationToken ct)
    {
        Parameter.RequiresNotNull(deviceViewModel);

        // The connection DTO is built with two null arguments and then converted into the request.
        // The request is tagged with the device's DiscoveryId and the chosen orientation.
        var setTiltOrientationDto = deviceViewModel.Device.ToDiscoveredDeviceConnectionDto(null, null)
            .ToSetTiltOrientationDto(deviceViewModel.Device.DiscoveryId, tiltOrientation);
        // The cancellation token is passed through unchanged. The facade reports failure by
        // throwing, so no error status (null) is returned; the caller handles a null value.
        await cameraInstallationFacade.SetTiltOrientationAsync(setTiltOrientationDto, ct);
        // Logged only once the facade's task completes without throwing.
        Log.Info($"{nameof(cameraInstallationFacade.SetTiltOrientationAsync)} returned.");
        return null;
    }
}
