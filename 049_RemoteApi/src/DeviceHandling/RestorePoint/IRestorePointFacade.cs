namespace WindowsClientApi.DeviceHandling.RestorePoint
{
    using System.Collections.Generic;
    using System.ServiceModel;
    using System.Threading.Tasks;
    using WindowsClientApi.Common;
    using WindowsClientApi.DeviceHandling.RestorePoint.Dtos;

    /// <summary>
    /// Dealing with restore points.
    /// </summary>
    [Acm]
    [ServiceContract]
    public interface IRestorePointFacade
    {
        /// <summary>
        /// Starts create restore points job. One job is created for every restore point id given to the method.
        /// </summary>
        /// <param name="devices">The device identifiers.</param>
        /// <param name="createRestorePointsRequestDto">The create restore points request.</param>
        /// <param name="ct">The cancellation token.</param>
        /// <returns>A task.</returns>
        Task StartCreateRestorePointsJobAsync(IEnumerable<IdDto> devices, CreateRestorePointsRequestDto createRestorePointsRequestDto, System.Threading.CancellationToken ct);

        /// <summary>
        /// Gets the restore point meta data for a device.
        /// </summary>
        /// <param name="devices">The device identifiers.</param>
        /// <param name="ct">The cancellation token.</param>
        /// <returns>List of restore point group data.</returns>
        Task<IEnumerable<RestorePointGroupDto>> ListRestorePointGroupsAsync(IEnumerable<IdDto> devices, System.Threading.CancellationToken ct);

        /// <summary>
        /// Gets the latest restore point meta data for device.
        /// </summary>
        /// <param name="deviceId">The device id.</param>
        /// <param name="ct">The cancellation token.</param>
        /// <returns>Meta data from latest restore point.</returns>
        Task<RestorePointMetaDataDto> GetLatestRestorePointMetaDataAsync(IdDto deviceId, System.Threading.CancellationToken ct);

        /// <summary>
        /// Gets diffs for restore points.
        /// </summary>
        /// <param name="restorePoints">A list of exactly 2 restore points.</param>
        /// <param name="ct">The cancellation token.</param>
        /// <returns>The diff as a list. If the count of the list is less than the count of the request,
        /// the list should be interpreted by the client as follows: <br />
        /// Diff list with one element: the first diff is the diff from the previous restore point to the specified one. The second point is discarded (None).<br />
        /// Diff list with two elements: The first diff is the diff from the first restore point to the second restore point<br />
        /// </returns>
        Task<IList<RestorePointDiffDto>> GetRestorePointsDiffAsync(IList<RestorePointIdDto> restorePoints, System.Threading.CancellationToken ct);

        /// <summary>
        /// Gets difference between device configurations.
        /// </summary>
        /// <param name="deviceToCompare">Server device id</param>
        /// <param name="restorePoint">Restore point id</param>
        /// <param name="ct">The cancellation token.</param>
        /// <returns>Difference between device configurations.</returns>
        Task<RestorePointDiffDto> GetRestorePointDiffAsync(IdDto deviceToCompare, RestorePointIdDto restorePoint, System.Threading.CancellationToken ct);
    }
}
