/*
 * Declares one asynchronous, cancellable operation that takes a collection of device ids and
 * returns a task for reloading them.
 */
namespace Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList.Commands
{
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;
    using WindowsClientApi.Common;

    /// <summary>
    /// Interface for ReloadService.
    /// </summary>
    internal interface IReloadService
    {
        /// <summary>
        /// The caller passes the ids of the devices to reload and can use the token to request
        /// cancellation.
        /// </summary>
        Task ReloadAsync(IEnumerable<IdDto> reloadDeviceDtos, CancellationToken ct);
    }
}
