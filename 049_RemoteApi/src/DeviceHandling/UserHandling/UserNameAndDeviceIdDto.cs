using System;
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.DeviceHandling.UserHandling
{
    /// <summary>Data transfer object naming a user on one device of a server</summary>
    [DataContract]
    public class UserNameAndDeviceIdDto : Dto
    {
        /// <summary>Initializes the data transfer object</summary>
        public UserNameAndDeviceIdDto(Guid serverId, string userName, int deviceId)
        {
            ServerId = serverId;
            UserName = userName;
            DeviceId = deviceId;
        }

        /// <summary>The server the device belongs to</summary>
        [DataMember]
        public Guid ServerId { get; private set; }

        /// <summary>The user name</summary>
        [DataMember]
        public string UserName { get; private set; }

        /// <summary>The device id on that server</summary>
        [DataMember]
        public int DeviceId { get; private set; }
    }
}
