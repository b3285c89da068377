namespace WindowsClientApi.DeviceHandling.DeviceConfiguration
{
    /// <summary>
    ///     Response codes from GetDeviceConfiguration.
    /// </summary>
    public enum GetDeviceConfigurationResultCode
    {
        /// <summary>
        /// Ok is the first member and so the default value 0; a result left unset reads as success.
        /// </summary>
        Ok,
        CommunicationError,
        InvalidCredentials,
        DeviceError // Device returned error
    }
}
