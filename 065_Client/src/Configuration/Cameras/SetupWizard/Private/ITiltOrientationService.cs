/*
 * Sets a camera's tilt orientation in one of two ways: synchronously from a view model context, or
 * asynchronously with a chosen TiltOrientationType and a cancellation token.
 */
namespace Client.Configuration.Cameras.SetupWizard.Private
{
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.UI.Mvvm;
    using WindowsClientApi.Video.CameraInstallation;

    public interface ITiltOrientationService
    {
        void SetTiltOrientation(
            IViewModelBase viewModelBase,
            IDiscoveredCameraViewModel selectedCamera);

        Task SetTiltOrientationAsync(
            IDiscoveredCameraViewModel cameraViewModel,
            TiltOrientationType tiltOrientation,
            CancellationToken ct);
    }
}
