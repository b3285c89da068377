namespace Client.Common.Firmware {
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.ClientCommunication.Servers;
    using WindowsClientApi.Common.MyTelvonex.Dtos;

    /// <summary>
    /// Responsible for updating the firmware lists on all servers.
    /// </summary>
    public interface IUpdateFirmwareListService {
        /// <summary>
        /// Get or set the <see cref="DateTime"/> when firmware lists were updated.
        /// </summary>
        DateTime? CacheTime { get; set; }

        /// <summary>
        /// Update the firmware list on all servers.
        /// </summary>
        /// <param name="myTelvonexAccount">The MyTelvonex account.</param>
        /// <param name="isOnline">if set to <c>true</c> [is online].</param>
        /// <param name="ct">The ct.</param>
        Task UpdateFirmwareListOnServersAsync(MyTelvonexAccountDto myTelvonexAccount, bool isOnline, CancellationToken ct);

        /// <summary>
        /// Limits the update to the given servers instead of all servers.
        /// </summary>
        Task UpdateFirmwareListOnServersAsync(MyTelvonexAccountDto myTelvonexAccountDto, bool isOnline, IEnumerable<ServerId> serverIds, CancellationToken ct);

        /// <summary>
        /// Update local firmware list
        /// </summary>
        /// <param name="myTelvonexAccount">The MyTelvonex account.</param>
        /// <param name="ct">The ct.</param>
        Task RetrieveFirmwareListAsync(MyTelvonexAccountDto myTelvonexAccount, CancellationToken ct);

        /// <summary>
        /// Check if any of the servers has cached firmware lists.
        /// </summary>
        bool HasCachedFirmwares();

        /// <summary>
        /// Refresh the firmware lists for the servers.
        /// </summary>
        /// <param name="serverIds">The server Ids.</param>        
        /// <param name="ct">The ct.</param>
        Task RefreshFirmwareListOnServersAsync(IEnumerable<ServerId> serverIds, bool isOnline, CancellationToken ct);
    }
}
