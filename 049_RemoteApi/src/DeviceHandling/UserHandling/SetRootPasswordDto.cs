using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.DeviceHandling.UserHandling
{
    /// <summary>Data transfer object describing root password changes</summary>
    [DataContract]
    public class SetRootPasswordDto
    {
        /// <summary>The mac address of the device that should change root password</summary>
        [DataMember]
        public string MacAddress { get; private set; }

        /// <summary>The address of the device where this operation should be performed</summary>
        [DataMember]
        public string Address { get; private set; }

        /// <summary>The http port that should be used to connect with the device</summary>
        [DataMember]
        public int HttpPort { get; private set; }

        /// <summary>The current username for the device</summary>
        [DataMember]
        public string CurrentUserName { get; private set; }

        /// <summary>The current password for the device</summary>
        [DataMember]
        public string CurrentPassword { get; private set; }

        /// <summary>The new password that should be set on the device</summary>
        [DataMember]
        public string NewPassword { get; private set; }

        /// <summary>True if we should use HTTP digest or HTTP basic to log in on the device</summary>
        [DataMember]
        public bool UseDigest { get; private set; }

        /// <summary>
        /// The WMI interface id to use for configuring the specified device
        /// </summary>
        [DataMember]
        public string InterfaceId { get; set; }

        /// <summary>Sets up a data transfer object</summary>
        /// <param name="macAddress">The mac address of the device</param>
        /// <param name="address">The address of the device</param>
        /// <param name="httpPort">The API port to the device</param>
        /// <param name="currentUserName">The current user name for the device</param>
        /// <param name="currentPassword">The current password of the device</param>
        /// <param name="password">The new password to the device</param>
        /// <param name="useDigest">True if we should use HTTP digest authentication</param>
        /// <param name="interfaceId">The WMI interface id to change the root password on</param>
        public SetRootPasswordDto(string macAddress, string address, int httpPort, string currentUserName, string currentPassword, string password, bool useDigest, string interfaceId)
        {
            MacAddress = macAddress;
            Address = address;
            HttpPort = httpPort;
            CurrentUserName = currentUserName;
            CurrentPassword = currentPassword;
            // The constructor's parameter name password becomes NewPassword. InterfaceId is the
            // only member here with a public setter.
            NewPassword = password;
            UseDigest = useDigest;
            InterfaceId = interfaceId;
        }
    }
}
