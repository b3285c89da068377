namespace WindowsClientApi.DeviceHandling.Devices
{
    using System.ServiceModel;
    using System.Threading;
    using System.Threading.Tasks;
    using WindowsClientApi.Common;
    using WindowsClientApi.Common.ServerManagement;

    /// <summary>
    /// The disk of a recorder device found on a server's network, by the recorder's MAC address: whether it is
    /// encrypted, and encrypting (formatting) it.
    /// </summary>
    [ServiceContract]
    public interface ITelvonexRecorderFacade
    {
        Task<bool> IsDiskEncryptedAsync(ServerIdDto serverId, string macAddress, CancellationToken ct);

        /// <summary>
        /// Formats the recorder's disk encrypted with the password, posting the progress in percent.
        /// </summary>
        Task EncryptRecorderDiskAsync(ServerIdDto serverId, string macAddress, string password, IRemoteResults<int> progress, CancellationToken ct);
    }
}
