using System;
using System.Runtime.Serialization;

namespace WindowsClientApi.Common.ServerSettings
{
    /// <summary>
    /// How many days the corrupt body worn recordings are kept.
    /// </summary>
    [DataContract]
    public class BodyWornCorruptRecordingRetentionTimeDto : Dto
    {
        public BodyWornCorruptRecordingRetentionTimeDto(Guid serverId, uint retentionTimeInDays)
            : base(serverId)
        {
            RetentionTimeInDays = retentionTimeInDays;
        }

        [DataMember]
        public uint RetentionTimeInDays { get; private set; }
    }
}
