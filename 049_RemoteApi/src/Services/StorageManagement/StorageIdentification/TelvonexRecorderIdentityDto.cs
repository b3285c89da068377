using System;
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.Services.StorageManagement.StorageIdentification
{
    /// <summary>
    /// A storage on a recorder device, known by the device's id.
    /// </summary>
    [DataContract]
    public class TelvonexRecorderIdentityDto : StorageIdentityDto
    {
        public TelvonexRecorderIdentityDto(Guid serverId, string displayName, IdDto deviceId)
            : base(serverId, displayName)
        {
            DeviceId = deviceId;
        }

        [DataMember]
        public IdDto DeviceId { get; private set; }
    }
}
