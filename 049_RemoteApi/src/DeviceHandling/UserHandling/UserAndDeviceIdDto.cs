using System;
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.DeviceHandling.UserHandling
{
    /// <summary>Data transfer object naming a user to set on one device of a server</summary>
    [DataContract]
    public class UserAndDeviceIdDto : Dto
    {
        /// <summary>Initializes the data transfer object</summary>
        public UserAndDeviceIdDto(Guid serverId, UserDto user, int deviceId)
        {
            ServerId = serverId;
            User = user;
            DeviceId = deviceId;
        }

        /// <summary>The server the device belongs to</summary>
        [DataMember]
        public Guid ServerId { get; private set; }

        /// <summary>The user, with its password</summary>
        [DataMember]
        public UserDto User { get; private set; }

        /// <summary>The device id on that server</summary>
        [DataMember]
        public int DeviceId { get; private set; }
    }
}
