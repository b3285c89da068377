namespace WindowsClientApi.DeviceHandling.Restart
{
    using System.Collections.Generic;
    using System.ServiceModel;
    using WindowsClientApi.Common;

    /// <summary>
    /// Restart device method.
    /// </summary>
    [Acm]
    [ServiceContract]
    public interface IRestartFacade
    {
        /// <summary>
        /// Starts restart for the specified device ids. Starts one restart job for all the camera.
        /// </summary>
        /// <param name="deviceIds">The device to restart.</param>
        /// <returns>A task.</returns>
        System.Threading.Tasks.Task StartRestartJobAsync(IEnumerable<IdDto> deviceIds);
    }
}
