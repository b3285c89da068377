/*
 * Describes one camera in the camera list: its id, name, media profiles, status, privileges,
 * serial number and manufacturer. The status and privilege enums start at 1, so the default value
 * 0 matches no named member. The constructor keeps the caller's list references as they are,
 * without copying them or checking for null.
 */
using System.Collections.Generic;
using ExternalApi.PrirorioApi.Video.CameraCore.Dtos;
using ExternalApi.PrirorioApi.Video.MediaProfiles.Dtos;

namespace ExternalApi.PrirorioApi.Video.CameraList.Dtos
{
    public enum StatusDto
    {
        Ok = 1,
        Unauthenticated,
        NotAccessible
    }

    public enum CameraPrivilegeDto
    {
        LiveViewAccess = 1,
        PlaybackAccess,
        PtzAccess
    }

    public class CameraDto
    {
        public CameraDto(CameraIdDto cameraId, string name, IList<MediaProfileDto> mediaProfiles, StatusDto status, IList<CameraPrivilegeDto> cameraPrivileges, string deviceSerialNumber, string manufacturer)
        {
            CameraId = cameraId;
            Name = name;
            MediaProfiles = mediaProfiles;
            Status = status;
            CameraPrivileges = cameraPrivileges;
            DeviceSerialNumber = deviceSerialNumber;
            Manufacturer = manufacturer;
        }

        public CameraIdDto CameraId { get; }
        public string Name { get; }
        public IList<MediaProfileDto> MediaProfiles { get; }
        public StatusDto Status { get; }
        /// <summary>
        /// The privileges are a list, so a camera can carry several of them, or none if the list is
        /// empty.
        /// </summary>
        public IList<CameraPrivilegeDto> CameraPrivileges { get; }
        public string DeviceSerialNumber { get; }
        public string Manufacturer { get; }
    }
}
