using Client.Discovery;
namespace Client.Configuration.Cameras.SetupWizard.Private.Configure {
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.ClientCommunication.Servers;

    /// <summary>
    /// Disks raises DisksChanged when it changes; IsLoadingStorages is true while
    /// InitializeDisksAsync is running.
    /// </summary>
    interface IStorageService {
        event EventHandler<EventArgs> DisksChanged;
        bool IsLoadingStorages { get; }
        IList<DriveInfoData> Disks { get; }
        /// <summary>
        /// Loads the disks of the given server; it can be cancelled through the token.
        /// </summary>
        Task InitializeDisksAsync(ServerId serverId, CancellationToken ct);

        /// <summary>
        ///     This method ads a disk that is assumed to be network-based and that
        ///     was already known by the user, and thus did not need to be confirmed.
        /// </summary>
        /// <param name="disk">The disk.</param>
        void AddNetworkDisk(DriveInfoData disk);
    }
}
