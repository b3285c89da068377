/*
 * Immutable description of one camera as carried in the camera list reply: its id, name, media
 * profiles, status, privileges and device serial number. The constructor stores every argument as
 * given, so both lists are the caller's own instances, and no value is checked for null.
 */
using Telvonex.PrirorioApi.Video.CameraCore.Dtos;
using Telvonex.PrirorioApi.Video.MediaProfiles.Dtos;
using System.Collections.Generic;

namespace Telvonex.PrirorioApi.Video.CameraList.Dtos
{
    public class CameraDto
    {
        public CameraDto(CameraIdDto cameraId, string name, IList<MediaProfileDto> mediaProfiles,
                         StatusDto status, IList<CameraPrivilegeDto> cameraPrivileges, string deviceSerialNumber)
        {
            CameraId = cameraId;
            Name = name;
            MediaProfiles = mediaProfiles;
            Status = status;
            CameraPrivileges = cameraPrivileges;
            DeviceSerialNumber = deviceSerialNumber;
        }

        public CameraIdDto CameraId { get; }

        public string Name { get; }

        public IList<MediaProfileDto> MediaProfiles { get; }

        public StatusDto Status { get; }

        public IList<CameraPrivilegeDto> CameraPrivileges { get; }

        public string DeviceSerialNumber { get; }
    }
}
