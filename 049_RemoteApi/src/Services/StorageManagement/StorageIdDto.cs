using System;
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.Services.StorageManagement
{
    /// <summary>
    /// Identifies a recording storage by its server and its id there.
    /// </summary>
    [DataContract]
    public class StorageIdDto : IdDto
    {
        public StorageIdDto(Guid serverId, int id)
            : base(serverId, id)
        {
        }
    }
}
