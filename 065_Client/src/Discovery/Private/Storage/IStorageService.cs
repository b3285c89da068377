namespace Client.Discovery.Private.Storage
{
    using System;
    using Telvonex.ClientCommunication.Servers;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// What callers use of <see cref="StorageService"/>.
    /// </summary>
    internal interface IStorageService
    {
        event EventHandler<EventArgs> DisksChanged;

        bool IsLoadingStorages { get; }

        IList<DriveInfoData> Disks { get; }

        Task<IList<DriveInfoData>> GetDisksAsync(ServerId serverId, CancellationToken ct);

        void AddNetworkDisk(DriveInfoData disk);
    }
}
