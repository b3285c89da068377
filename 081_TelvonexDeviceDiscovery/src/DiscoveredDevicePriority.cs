namespace Telvonex.DeviceDiscovery
{
    /// <summary>
    /// Priority level of service used to discover device
    /// </summary>
    public enum DiscoveredDevicePriority
    {
        /// <summary>
        /// Could not determine priority level
        /// </summary>
        None = 0,

        /// <summary>
        /// Service is device specific but connection requirements are typically unknown
        /// </summary>
        Low,

        /// <summary>
        /// Device specific service, usually reveals all connection requirements
        /// </summary>
        Medium,

        /// <summary>
        /// Service initiated by the device itself, usually contains all connection parameters
        /// </summary>
        High
    }
}
