using System;
using System.Runtime.Serialization;

namespace WindowsClientApi.Common.ServerSettings
{
    /// <summary>
    /// The folder the corrupt body worn recordings go to: RecordingDirectory on the disk DiskRootPath.
    /// </summary>
    [DataContract]
    public class BodyWornCorruptRecordingStorageLocationDto : Dto
    {
        public BodyWornCorruptRecordingStorageLocationDto(Guid serverId, string diskRootPath, string recordingDirectory)
            : base(serverId)
        {
            DiskRootPath = diskRootPath;
            RecordingDirectory = recordingDirectory;
        }

        [DataMember]
        public string DiskRootPath { get; private set; }

        [DataMember]
        public string RecordingDirectory { get; private set; }
    }
}
