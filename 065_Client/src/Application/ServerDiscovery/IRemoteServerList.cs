namespace Client.Application.ServerDiscovery
{
    using System.Collections.ObjectModel;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core;
    using Telvonex.Core.DependencyInjection;
    using Telvonex.Core.Logging;
    using Telvonex.Core.Threading.CrashOnFaulted;
    using Client.Common.RemoteAccessV2;
    using Client.Configuration.Application.ServerLists;
    using Client.Configuration.Application.Settings.Servers;
    using WindowsClientApi.Common.Versions;
    using CA.Core.FeatureToggling;
    using Telvonex.Net.Dns;

    /// <summary>
    /// What callers use of <see cref="RemoteServerList"/>.
    /// </summary>
    public interface IRemoteServerList
    {
        ObservableCollection<RemoteServerViewModel> RemoteServers { get; }

        ObservableCollection<RemoteServerViewModel> DiscoveredServers { get; }

        void StartServerDiscovery();

        Task StopServerDiscoveryAsync();

        void SetServerFilter(Func<RemoteServerViewModel, bool> customFilter);

        void InitializeRemoteServerList();

        Task<RemoteAccessResult> GetRemoteAccessV2ServersAsync(CancellationToken ct);
    }
}
