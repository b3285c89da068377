using System.Runtime.Serialization;

namespace WindowsClientApi.Common.ServerSettings
{
    /// <summary>
    /// A local disk of the server, by its root path, and whether it is there and can be written to.
    /// </summary>
    [DataContract]
    public class BodyWornCorruptRecordingDiskDto
    {
        public BodyWornCorruptRecordingDiskDto(string rootPath, bool isAvailable, bool isAccessible)
        {
            RootPath = rootPath;
            IsAvailable = isAvailable;
            IsAccessible = isAccessible;
        }

        [DataMember]
        public string RootPath { get; private set; }

        [DataMember]
        public bool IsAvailable { get; private set; }

        [DataMember]
        public bool IsAccessible { get; private set; }

        /// <summary>
        /// True when the server found enough free space on the disk for the corrupt recordings.
        /// </summary>
        [DataMember]
        public bool HasEnoughFreeSpace { get; set; }

        /// <summary>
        /// The disk is there and can be written to.
        /// </summary>
        public bool HasOkStatus => IsAvailable && IsAccessible;
    }
}
