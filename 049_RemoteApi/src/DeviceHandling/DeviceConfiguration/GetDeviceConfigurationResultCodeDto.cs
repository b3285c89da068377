namespace WindowsClientApi.DeviceHandling.DeviceConfiguration
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Result code when getting the device configuration
    /// </summary>
    [DataContract]
    public enum GetDeviceConfigurationResultCodeDto
    {
        /// <summary>
        /// OK
        /// </summary>
        [EnumMember]
        Ok,

        /// <summary>
        /// Communication error
        /// </summary>
        [EnumMember]
        CommunicationError,

        /// <summary>
        /// Invalid credentials
        /// </summary>
        [EnumMember]
        InvalidCredentials,

        /// <summary>
        /// Device error
        /// </summary>
        [EnumMember]
        DeviceError
    }
}
