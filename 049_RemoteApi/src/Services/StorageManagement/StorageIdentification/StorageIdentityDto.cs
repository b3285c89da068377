using System;
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.Services.StorageManagement.StorageIdentification
{
    /// <summary>
    /// Identifies a recording storage on a server; one subclass per kind of storage.
    /// </summary>
    [DataContract]
    [KnownType(typeof(LocalDiskIdentityDto))]
    [KnownType(typeof(NasIdentityDto))]
    [KnownType(typeof(TelvonexRecorderIdentityDto))]
    public abstract class StorageIdentityDto : Dto
    {
        protected StorageIdentityDto(Guid serverId, string displayName)
            : base(serverId)
        {
            DisplayName = displayName;
        }

        [DataMember]
        public string DisplayName { get; private set; }
    }
}
