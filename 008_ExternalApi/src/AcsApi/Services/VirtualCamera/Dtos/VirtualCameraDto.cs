/*
 * Wraps the device id of a virtual camera in a settable DeviceIdDto property.
 */
using ExternalApi.AcsApi.DeviceHandling.Devices.Dtos;

namespace ExternalApi.AcsApi.Services.VirtualCamera.Dtos
{
    public class VirtualCameraDto
    {
        public VirtualCameraDto(DeviceIdDto deviceIdDto)
        {
            DeviceIdDto = deviceIdDto;
        }

        public DeviceIdDto DeviceIdDto { get; set; }
    }
}
