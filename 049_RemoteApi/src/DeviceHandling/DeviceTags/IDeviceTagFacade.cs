namespace WindowsClientApi.DeviceHandling.DeviceTags
{
    using System.Collections.Generic;
    using System.ServiceModel;
    using System.Threading.Tasks;
    using WindowsClientApi.Common;
    using WindowsClientApi.Common.ServerManagement;

    /// <summary>
    /// Interface handling device tags on server.
    /// </summary>
    [Acm]
    [ServiceContract]
    public interface IDeviceTagFacade
    {
        /// <summary>
        /// Create device tags.
        /// </summary>
        /// <param name="deviceTagDtos">A list containing the device tag to be created.</param>
        /// <param name="ct">The cancellation token.</param>
        /// <returns>An asynchronous task.</returns>
        Task CreateAsync(IList<DeviceTagDto> deviceTagDtos, System.Threading.CancellationToken ct);

        /// <summary>
        /// Updates a device tag.
        /// </summary>
        /// <param name="deviceTagDtos">A list containing the device tag to be updated.</param>
        /// <param name="ct">The cancellation token.</param>
        /// <returns>An asynchronous task.</returns>
        Task UpdateAsync(IList<DeviceTagDto> deviceTagDtos, System.Threading.CancellationToken ct);

        /// <summary>
        /// Deletes a device tags.
        /// </summary>
        /// <param name="deviceTagIds">A list of device tag ids to delete.</param>
        /// <param name="ct">The cancellation token.</param>
        /// <returns>An asynchronous task.</returns>
        Task DeleteAsync(IList<IdDto> deviceTagIds, System.Threading.CancellationToken ct);

        /// <summary>
        /// Gets all device tags at the specified server.
        /// </summary>
        /// <param name="serverIdDto">The <see cref="ServerIdDto"/>.</param>
        /// <param name="ct">The cancellation token.</param>
        /// <returns>A list of device tags at the specified server.</returns>
        Task<IList<DeviceTagDto>> GetAllDeviceTagsAsync(ServerIdDto serverIdDto, System.Threading.CancellationToken ct);

        /// <summary>
        /// Untag or remove tags from the devices identified.
        /// </summary>
        /// <param name="untagDtos">List of devices and tags to remove.</param>
        /// <param name="ct">The cancellation token.</param>
        /// <returns>An asynchronous task.</returns>
        Task UntagAsync(IList<UntagDto> untagDtos, System.Threading.CancellationToken ct);
    }
}
