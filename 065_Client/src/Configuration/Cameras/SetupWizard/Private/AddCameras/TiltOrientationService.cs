/*
 * Sets a discovered camera's tilt orientation in one of two ways: by opening a dialog for the
 * user, or by sending a chosen orientation straight to the camera's server. The dialog path only
 * asks the injected factory for a view model built for the selected camera and shows it. The async
 * path turns the camera into connection info, wraps it with the orientation in a request object,
 * and awaits the installation facade for the camera's server. The two paths share no state beyond
 * the injected services.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.DeviceHandling.DeviceCredentials;
using WindowsClientApi.Video.CameraInstallation;

namespace Client.Configuration.Cameras.SetupWizard.Private.AddCameras
{
    internal class TiltOrientationService : ITiltOrientationService
    {
        private readonly IViewService viewService;
        private readonly ICameraInstallationFacade cameraInstallationFacade;
        /// <summary>
        /// Called once per dialog opening with the selected camera; whatever it returns becomes the
        /// dialog's data context.
        /// </summary>
        private readonly Func<IDiscoveredCameraViewModel, ISetOrientationDialogViewModel>
            orientationViewModelProvider;

        public TiltOrientationService(
            IViewService viewService,
            ICameraInstallationFacade cameraInstallationFacade,
            Func<IDiscoveredCameraViewModel, ISetOrientationDialogViewModel> orientationViewModelProvider
            )
        {
            this.viewService = viewService;
            this.cameraInstallationFacade = cameraInstallationFacade;
            this.orientationViewModelProvider = orientationViewModelProvider;
        }

        public void SetTiltOrientation(IViewModelBase viewModelBase, IDiscoveredCameraViewModel selectedCamera)
        {
            Log.Info(@"ControlEvent - Set tilt orientation");

            // The factory result is cast to IDialogViewModelBase for the dialog service, so the
            // cast throws if the factory returns a type that does not implement it; viewModelBase
            // is the owner the dialog is shown for.
            ISetOrientationDialogViewModel orientationViewModel = orientationViewModelProvider(selectedCamera);
            viewService.ShowDialog<SetOrientationDialog>(viewModelBase, (IDialogViewModelBase)orientationViewModel);
        }

        public async Task SetTiltOrientationAsync(IDiscoveredCameraViewModel cameraViewModel,
                                                  TiltOrientationType tiltOrientation, CancellationToken ct)
        {
            // The check comes first because every following line reads cameraViewModel.Camera.
            Parameter.RequiresNotNull(cameraViewModel, nameof(cameraViewModel));

            // The connection info is built from the camera model alone; the two further arguments
            // are passed as null.
            ConnectionInfoDto connectionInfo = Converter.ToConnectionInfoDto(cameraViewModel.Camera, null, null);
            SetTiltOrientationDto tiltOrientationDto = Converter.ToSetTiltOrientationDto(connectionInfo, tiltOrientation);
            // The camera's ServerId, cast to the DTO type, picks the server that receives the
            // request, and ct is passed on so cancellation reaches the facade call.
            await cameraInstallationFacade.SetTiltOrientationAsync((ServerIdDto)cameraViewModel.Camera.ServerId, tiltOrientationDto, ct);

            // Logged only after the await completes, so a call that throws or is cancelled skips
            // this line and the exception reaches the caller.
            Log.Info(@"SetTiltOrientationAsync returned.");
        }
    }
}
