/*
 * Read-only description of one camera as listed by the API: its id, name, model, manufacturer,
 * serial number, status, media profiles and camera privileges.
 */
using System.Collections.Generic;

using ExternalApi.AcsApi.Video.CameraCore.Dtos;
using ExternalApi.AcsApi.Video.MediaProfiles.Dtos;

namespace ExternalApi.AcsApi.Video.CameraList.Dtos
{
    public class CameraDto
    {
        /// <summary>
        /// No argument is checked, so a null id or null list ends up in the matching property and
        /// readers must allow for it.
        /// </summary>
        public CameraDto(
            CameraIdDto cameraId,
            string name,
            string model,
            IList<MediaProfileDto> mediaProfiles,
            StatusDto status,
            IList<CameraPrivilegeDto> cameraPrivileges,
            string deviceSerialNumber,
            string manufacturer)
        {
            CameraId = cameraId;
            Name = name;
            Model = model;
            MediaProfiles = mediaProfiles;
            Status = status;
            CameraPrivileges = cameraPrivileges;
            DeviceSerialNumber = deviceSerialNumber;
            Manufacturer = manufacturer;
        }

        public CameraIdDto CameraId { get; }
        public string Name { get; }
        public string Model { get; }
        public IList<MediaProfileDto> MediaProfiles { get; }
        public StatusDto Status { get; }
        public IList<CameraPrivilegeDto> CameraPrivileges { get; }
        public string DeviceSerialNumber { get; }
        public string Manufacturer { get; }
    }
}
