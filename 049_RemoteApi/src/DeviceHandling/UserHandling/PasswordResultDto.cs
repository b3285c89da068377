using System.Runtime.Serialization;

namespace WindowsClientApi.DeviceHandling.UserHandling
{
    /// <summary>Data transfer object describing the result of trying to set the root password</summary>
    [DataContract]
    public class PasswordResultDto
    {
        /// <summary>
        /// The mac address of the device we are changing password on
        /// </summary>
        [DataMember]
        public string MacAddress { get; private set; }

        /// <summary>
        /// Flag indicating if the set root password operation was a success.
        /// </summary>
        /// <remarks>
        /// This flag is what the device has told us. In the case of some models it might be possible that the device tells us that it 
        /// failed even though the root password has indeed been changed. It is therefore of upmost importance that the clients tries to login 
        /// with the new password to verify that it has indeed succeeded.
        /// </remarks>
        [DataMember]
        public bool WasSuccessful { get; private set; }

        /// <summary>Initializes the data transfer object.</summary>
        /// <param name="macAddress">The mac address of the device that should change root password</param>
        /// <param name="wasSuccessful">True if the change root password operation was a success, otherwise false</param>
        public PasswordResultDto(string macAddress, bool wasSuccessful)
        {
            // WasSuccessful reflects only what the device reported. A false value does not prove
            // that the password is unchanged.
            MacAddress = macAddress;
            WasSuccessful = wasSuccessful;
        }
    }
}
