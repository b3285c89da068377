/*
 * Gathers storage settings: per-camera storage, recording disks, server disks and a failover flag.
 */
namespace WindowsClientApi.Video.Recording
{
    using WindowsClientApi.Common;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    
    [DataContract]
    public class RecordingStorageSettingsDto : Dto
    {
        [DataMember]
        public IList<CameraRecordingStorageDto> Cameras { get; private set; }

        [DataMember]
        public IList<RecordingDiskDto> Disks { get; private set; }

        [DataMember]
        public IList<RecordingDiskDto> ServerDisks { get; set; }

        [DataMember]
        public bool IsFailoverRecordingEnabled { get; set; }

        /// <summary>
        /// Starts every list empty so callers can Add without a null check. Cameras and Disks have
        /// private setters, so callers fill the lists given here, while ServerDisks can also be
        /// replaced.
        /// </summary>
        public RecordingStorageSettingsDto()
        {
            Cameras = new List<CameraRecordingStorageDto>();
            Disks = new List<RecordingDiskDto>();
            ServerDisks = new List<RecordingDiskDto>();
        }
    }
}
