/*
 * Internal access to a server's recording storage settings. It reads and updates them, queries a
 * network disk with credentials, and cancels a network connection by root directory.
 */
namespace Client.Configuration.Cameras.Record.Process.Storage
{
    using System.Threading.Tasks;
    using System.Windows;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.UI.Mvvm;
    using WindowsClientApi.Video.Recording;

    internal interface IRecordingStorageSettings
    {
        Task<RecordingStorageSettingsDto> GetAsync(Window owner, ServerId serverId);

        /// <summary>
        /// The two overloads differ only in the owner, a ViewModelBase or a Window, and both take
        /// the path, user name and password.
        /// </summary>
        Task<DiskInfoDto> GetNetworkDiskInfoAsync(
            ViewModelBase viewModelBase,
            ServerId serverId,
            string rootDirectory,
            string userName,
            string password);

        Task<DiskInfoDto> GetNetworkDiskInfoAsync(
            Window owner,
            ServerId serverId,
            string rootDirectory,
            string userName,
            string password);

        Task CancelConnectionAsync(Window owner, ServerId serverId, string rootDirectory);

        Task UpdateAsync(Window owner, ServerId serverId, RecordingStorageSettingsDto settings);
    }
}
