using System;
using System.Runtime.Serialization;

namespace WindowsClientApi.Services.StorageManagement.StorageIdentification
{
    /// <summary>
    /// A storage on a disk of the server, known by its root path.
    /// </summary>
    [DataContract]
    public class LocalDiskIdentityDto : StorageIdentityDto
    {
        public LocalDiskIdentityDto(Guid serverId, string displayName, string rootPath)
            : base(serverId, displayName)
        {
            RootPath = rootPath;
        }

        [DataMember]
        public string RootPath { get; private set; }
    }
}
