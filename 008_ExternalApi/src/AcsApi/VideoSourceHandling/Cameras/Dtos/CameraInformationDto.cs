/*
 * Gathers everything known about one camera into one immutable object: its id, the owning device
 * id, descriptive properties, capabilities, media profiles, user permissions and device details.
 * The constructor stores each argument as given, composing the other DTOs in this folder rather
 * than computing anything.
 */
using System.Collections.Generic;
using ExternalApi.AcsApi.VideoSourceHandling.CameraCore.Dtos;
using ExternalApi.AcsApi.DeviceHandling.Devices.Dtos;

namespace ExternalApi.AcsApi.VideoSourceHandling.Cameras.Dtos
{
    public class CameraInformationDto
    {
        public CameraInformationDto(
            CameraIdDto cameraId,
            DeviceIdDto deviceId,
            CameraPropertiesDto properties,
            CameraCapabilitiesDto capabilities,
            IReadOnlyList<MediaProfileDto> mediaProfiles,
            CameraPermissionsDto userPermissions,
            DeviceInformationDto device)
        {
            CameraId = cameraId;
            DeviceId = deviceId;
            Properties = properties;
            Capabilities = capabilities;
            // The list is stored by reference; IReadOnlyList blocks writes through this property
            // but not through the caller's original list.
            MediaProfiles = mediaProfiles;
            UserPermissions = userPermissions;
            Device = device;
        }

        public CameraIdDto CameraId { get; }
        public DeviceIdDto DeviceId { get; }
        public CameraPropertiesDto Properties { get; }
        public CameraCapabilitiesDto Capabilities { get; }
        public IReadOnlyList<MediaProfileDto> MediaProfiles { get; }
        public CameraPermissionsDto UserPermissions { get; }
        public DeviceInformationDto Device { get; }
    }
}
