namespace ExternalApi.TelvonexConnectApi.DeviceHandling.Devices.Dtos
{
    /// <summary>
    /// Represents types of api modes
    /// </summary>
    public enum ApiModeDto
    {
        /// <summary>
        /// Vapix
        /// </summary>
        Vapix,
        /// <summary>
        /// Onvif
        /// </summary>
        Onvif
    }
}
