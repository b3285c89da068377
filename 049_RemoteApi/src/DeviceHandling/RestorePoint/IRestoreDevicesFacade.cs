namespace WindowsClientApi.DeviceHandling.RestorePoint
{
    using System.Collections.Generic;
    using System.ServiceModel;
    using System.Threading.Tasks;
    using WindowsClientApi.Common;
    using WindowsClientApi.DeviceHandling.RestorePoint.Dtos;

    /// <summary>
    /// Handles restoring devices to the latest restore point.
    /// </summary>
    [Acm]
    [ServiceContract]
    public interface IRestoreDevicesFacade
    {
        /// <summary>
        /// Starts the restore devices job, creates a long running job task for each request.
        /// </summary>
        /// <param name="restoreDeviceDtos">Each request to restore a device using restore point, note that many requests can be made.</param>
        /// <param name="ct">The cancellation token.</param>
        /// <returns>An asynchronous task.</returns>
        Task StartRestoreDevicesJobAsync(IEnumerable<RestoreDeviceDto> restoreDeviceDtos, System.Threading.CancellationToken ct);
    }
}
