namespace WindowsClientApi.DeviceHandling.Devices
{
    using System.Runtime.Serialization;
    using WindowsClientApi.Common;

    /// <summary>
    /// The user name the server connects to a device with.
    /// </summary>
    [DataContract]
    public class DeviceUsernameDto
    {
        public DeviceUsernameDto(IdDto deviceId, string username)
        {
            DeviceId = deviceId;
            Username = username;
        }

        [DataMember]
        public IdDto DeviceId { get; private set; }

        [DataMember]
        public string Username { get; private set; }
    }
}
