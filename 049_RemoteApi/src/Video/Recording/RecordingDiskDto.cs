/*
 * Describes a recording disk as a database entity with id and version. It holds capacities and
 * sizes as strings, its directories and volume label, whether it is added or removed, a usage cap,
 * a status and credentials. The long constructor assigns every member in declaration order, and
 * the short one leaves them all at their defaults.
 */
namespace WindowsClientApi.Video.Recording
{
    using WindowsClientApi.Common;
    using System.Runtime.Serialization;

    [DataContract]
    public class RecordingDiskDto : DBDto
    {
        [DataMember]
        public int? AddedDiskNumber { get; set; }

        [DataMember]
        public string TotalCapacity { get; set; }

        [DataMember]
        public string FreeCapacity { get; set; }

        [DataMember]
        public bool IsAdded { get; set; }

        [DataMember]
        public RecordingDiskStatus Status { get; set; }

        [DataMember]
        public bool IsRemoved { get; set; }

        /// <summary>
        /// A plain int with no range check here.
        /// </summary>
        [DataMember]
        public int MaxUsePercent { get; set; }

        [DataMember]
        public string RecordingDirectory { get; set; }

        [DataMember]
        public string RecordingsSize { get; set; }

        [DataMember]
        public bool HasFiles { get; set; }

        [DataMember]
        public string RootDirectory { get; set; }

        [DataMember]
        public string VolumeLabel { get; set; }

        [DataMember]
        public string UserName { get; set; }

        /// <summary>
        /// A plain string data member, serialized with the rest of the disk.
        /// </summary>
        [DataMember]
        public string Password { get; set; }

        /// <summary>
        /// Every member stays at its default: AddedDiskNumber and the strings null, the flags
        /// false, MaxUsePercent 0 and Status at its default value.
        /// </summary>
        public RecordingDiskDto(int? id, int? version) : base(id, version)
        {
        }

        public RecordingDiskDto(int? id, int? version, int? addedDiskNumber, string totalCapacity, string freeCapacity, bool isAdded, RecordingDiskStatus status, bool isRemoved, int maxUsePercent, string recordingDirectory, string recordingsSize, bool hasFiles, string rootDirectory, string volumeLabel, string userName, string password) : base(id, version)
        {
            AddedDiskNumber = addedDiskNumber;
            TotalCapacity = totalCapacity;
            FreeCapacity = freeCapacity;
            IsAdded = isAdded;
            Status = status;
            IsRemoved = isRemoved;
            MaxUsePercent = maxUsePercent;
            RecordingDirectory = recordingDirectory;
            RecordingsSize = recordingsSize;
            HasFiles = hasFiles;
            RootDirectory = rootDirectory;
            VolumeLabel = volumeLabel;
            UserName = userName;
            Password = password;
        }

        private RecordingDiskDto()
        {
        }
    }
}
