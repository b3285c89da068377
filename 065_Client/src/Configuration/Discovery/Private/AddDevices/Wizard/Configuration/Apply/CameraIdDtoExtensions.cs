/*
 * Adds an extension that turns a camera ID DTO into a general IdDto built from the same server ID
 * and camera ID.
 */
using WindowsClientApi.Common;
using WindowsClientApi.Video.Cameras;
using WindowsClientApi.Video.Recording;
using WindowsClientApi.Video.CameraInstallation;

namespace Client.Configuration.Discovery.Private.AddDevices.Wizard.Configuration.Apply;

public static class CameraIdDtoExtensions
{
    public static IdDto AsIdDto(this CameraIdDto cameraIdDto)
    {
        return new IdDto(cameraIdDto.ServerId, cameraIdDto.CameraId);
    }
}
