/*
 * Builds a camera stream view model outside the normal view setup. It wraps the camera in a new
 * CameraViewFrame and creates the view model for the given tab through a factory resolved from the
 * service resolver. It then applies the quality, installs the given module and uniform fill, and
 * puts the view model in the navigated-to or navigated-from state.
 */
using System;
using Telvonex.DependencyInjection;
using Telvonex.MediaEngine.Streaming.Data;
using Client.Common.UI.Controls.Streaming.CameraStream;
using Client.Views.Data;
using WindowsClientApi.Streaming.MediaStreaming;

namespace Client.Common.UI.Controls.Streaming.Live;

public static class LiveStreamUtility
{
    public static ICameraStreamViewModel StartStream(Cameras.Data.CameraModel camera, Guid tabId, QualityLevel qualityLevel, ICameraStreamModule streamModule, bool isNavigatedTo)
    {
        CameraViewFrame cameraViewFrame = new() { Camera = camera, Name = camera.Name };
        ICameraStreamViewModel vm = ServiceResolver
                .Resolve<Func<CameraViewFrame, Guid, ICameraStreamViewModel>>().Invoke(cameraViewFrame,
                    tabId);
        vm.QualityLevel = qualityLevel;
        vm.RegisterModule(streamModule);
        vm.ChangeModule(streamModule);
        vm.FillMode = FillMode.Uniform;
        if (isNavigatedTo)
        {
            vm.OnNavigatedTo(false);
        }
        else
        {
            vm.OnNavigatedFrom(false);
        }

        return vm;
    }
}
