namespace WindowsClientApi.DeviceHandling.Devices
{
    public static class SecurityModeExtensions
    {
        /// <summary>
        /// Whether the device is reached over HTTPS.
        /// </summary>
        public static bool IsHttps(this SecurityMode securityMode)
        {
            return securityMode != SecurityMode.Unencrypted;
        }
    }
}
