/*
 * Restore point operations for devices, all asynchronous and cancellable: it creates restore
 * points with a description, fetches the latest one for a device, lists restore point groups, and
 * compares restore points.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.RestorePoint;
using WindowsClientApi.DeviceHandling.RestorePoint.Dtos;

namespace Client.Management.RestorePoint.Private
{
    internal interface IRestorePointService
    {
        Task CreateRestorePointAsync(IEnumerable<IdDto> devices, string description, CancellationToken ct);
        Task<RestorePointMetaDataDto> GetLatestRestorePointAsync(IdDto device, CancellationToken ct);

        Task<IEnumerable<RestorePointGroupDto>> ListRestorePointGroupsAsync(
            IEnumerable<IdDto> device,
            CancellationToken ct);

        Task<RestorePointDiffDto> GetRestorePointDiffAsync(RestorePointIdDto restorePointId, IdDto deviceToCompare,
            CancellationToken ct);

        /// <summary>
        /// Batch overload that takes a list of restore points and no device to compare against.
        /// </summary>
        Task<IList<RestorePointDiffDto>> GetRestorePointDiffAsync(IList<RestorePointIdDto> restorePoints, CancellationToken ct);
    }
}
