namespace WindowsClientApi.DeviceHandling.Devices
{
    using System.Runtime.Serialization;

    /// <summary>
    /// The user name and password the server uses to connect to a device. In an edit request a null member
    /// leaves that value unchanged.
    /// </summary>
    [DataContract]
    public class DeviceCredentialsDto
    {
        public DeviceCredentialsDto(string username, string password)
        {
            Username = username;
            Password = password;
        }

        [DataMember]
        public string Username { get; set; }

        [DataMember]
        public string Password { get; set; }
    }
}
