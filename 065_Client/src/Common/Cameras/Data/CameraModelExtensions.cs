/*
 * Offers ToCameraIdDto as a CameraModel extension, delegating to DtoDOConverter, which throws when
 * the camera has no Id.
 */
using WindowsClientApi.Video.Cameras;
using WindowsClientApi.Video.Recording;
using WindowsClientApi.Video.CameraInstallation;

namespace Client.Common.Cameras.Data
{
    public static class CameraModelExtensions
    {
        public static CameraIdDto ToCameraIdDto(this CameraModel cameraModel)
        {
            return DtoDOConverter.ConvertToCameraIdDto(cameraModel);
        }
    }
}
