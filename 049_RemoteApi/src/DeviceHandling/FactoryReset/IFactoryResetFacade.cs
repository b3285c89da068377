namespace WindowsClientApi.DeviceHandling.FactoryReset
{
    using System.Collections.Generic;
    using System.ServiceModel;
    using WindowsClientApi.Common;

    /// <summary>
    /// Factory reset
    /// </summary>
    [Acm]
    [ServiceContract]
    public interface IFactoryResetFacade
    {
        /// <summary>
        /// Sets factory defaults for the devices with the specified identifiers.
        /// </summary>
        /// <param name="deviceIds">The device ids.</param>
        /// <returns>A task.</returns>
        System.Threading.Tasks.Task StartFactoryResetJobAsync(IEnumerable<IdDto> deviceIds);
    }
}
