using System;
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.Services.StorageManagement
{
    /// <summary>
    /// A recording storage's record on its server: id and version.
    /// </summary>
    [DataContract]
    public class StorageRecordDto : Dto
    {
        public StorageRecordDto(Guid serverId, int id, int version)
            : base(serverId)
        {
            Id = id;
            Version = version;
        }

        [DataMember]
        public int? Id { get; private set; }

        [DataMember]
        public int? Version { get; private set; }
    }
}
