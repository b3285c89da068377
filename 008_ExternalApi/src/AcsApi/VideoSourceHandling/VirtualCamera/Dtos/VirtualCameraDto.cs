/*
 * Virtual camera entry whose camera id and body-worn user id may be null. Unlike the other DTOs
 * here, all three properties have public setters, so values can change after construction.
 */
using ExternalApi.AcsApi.VideoSourceHandling.CameraCore.Dtos;

namespace ExternalApi.AcsApi.VideoSourceHandling.VirtualCamera.Dtos
{
    public class VirtualCameraDto
    {
        public VirtualCameraDto(CameraIdDto? cameraId, string? bodyWornUserId, VirtualCameraType virtualCameraType)
        {
            CameraId = cameraId;
            BodyWornUserId = bodyWornUserId;
            VirtualCameraType = virtualCameraType;
        }

        public CameraIdDto? CameraId { get; set; }

        public string? BodyWornUserId { get; set; }

        public VirtualCameraType VirtualCameraType { get; set; }
    }
}
