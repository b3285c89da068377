namespace WindowsClientApi.DeviceHandling.DeviceConfiguration
{
    using System.Collections.Generic;
    using System.ServiceModel;
    using System.Threading.Tasks;
    using WindowsClientApi.Common;

    /// <summary>
    /// Used for reading and setting device configurations.
    /// </summary>
    [Acm]
    [ServiceContract]
    public interface IDeviceConfigurationFacade
    {
        /// <summary>
        /// Gets device configuration parameters.
        /// </summary>
        /// <param name="device">The identifier.</param>
        /// <param name="ct">The cancellation token.</param>
        /// <returns>A task holding the device configuration asynchronously.</returns>
        Task<GetDeviceConfigurationResultDto> GetDeviceConfigurationAsync(IdDto device, System.Threading.CancellationToken ct);

        /// <summary>
        /// Gets the device configurations.
        /// </summary>
        /// <param name="devices">The devices.</param>
        /// <param name="ct">The cancellation token.</param>
        /// <returns>A task holding the devices configurations asynchronously.</returns>
        Task<IEnumerable<GetDeviceConfigurationResultDto>> GetDeviceConfigurationsAsync(IEnumerable<IdDto> devices, System.Threading.CancellationToken ct);

        /// <summary>
        /// Starts the configure devices job.
        /// </summary>
        /// <param name="deviceIds">The device identifiers this should be done for.</param>
        /// <param name="deviceConfiguration">The device configuration.</param>
        /// <param name="ct">The cancellation token.</param>
        /// <returns>An asynchronous task.</returns>
        Task StartConfigureDevicesJobAsync(IList<IdDto> deviceIds, SetDeviceConfigurationDto deviceConfiguration, System.Threading.CancellationToken ct);
    }
}
