/*
 * Describes a camera in a camera list: its identifiers, display and device details, media
 * profiles, status and privileges, all set once in the constructor.
 */
using ExternalApi.AcsApi.Common.AccessibilityStatus.Dtos;
using ExternalApi.AcsApi.DeviceHandling.Devices.Dtos;
using ExternalApi.AcsApi.VideoSourceHandling.CameraCore.Dtos;
using ExternalApi.AcsApi.VideoSourceHandling.MediaProfiles.Dtos;
using System.Collections.Generic;

namespace ExternalApi.AcsApi.VideoSourceHandling.CameraList.Dtos
{
    public class CameraDto
    {
        /// <summary>
        /// videoViewToken comes before model in the parameter list, although the assignments below
        /// set Model first. Both are strings, so a swapped positional call still compiles; follow
        /// the parameter order.
        /// </summary>
        public CameraDto(CameraIdDto cameraId, DeviceIdDto deviceId, string name, string videoViewToken, string model, IList<MediaProfileDto> mediaProfiles, StatusDto status, IList<CameraPrivilegeDto> cameraPrivileges, string deviceSerialNumber, string manufacturer)
        {
            CameraId = cameraId;
            DeviceId = deviceId;
            Name = name;
            Model = model;
            VideoViewToken = videoViewToken;
            MediaProfiles = mediaProfiles;
            Status = status;
            CameraPrivileges = cameraPrivileges;
            DeviceSerialNumber = deviceSerialNumber;
            Manufacturer = manufacturer;
        }

        public CameraIdDto CameraId { get; }
        public DeviceIdDto DeviceId { get; }
        public string Name { get; }
        public string Model { get; }
        public string VideoViewToken { get; }
        public IList<MediaProfileDto> MediaProfiles { get; }
        public StatusDto Status { get; }
        public IList<CameraPrivilegeDto> CameraPrivileges { get; }
        public string DeviceSerialNumber { get; }
        public string Manufacturer { get; }
    }
}
