using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;

namespace Client.Configuration.Discovery.Private.AddDevices
{
    /// <summary>
    /// The devices found on a server's network, kept in Devices while subscribed to the server's discovery.
    /// </summary>
    internal interface IDeviceDiscoveryService
    {
        IConcurrentObservableCollection<IDiscoveredDeviceViewModel> Devices { get; }

        ServerId ServerId { get; }

        Task SubscribeAsync(ServerId id);

        void Unsubscribe();

        Task ExcludeDemoCamerasAsync();

        Task<bool> HasDemoCamerasAsync();

        Task ExecuteDemoCamerasSearchAsync();

        Task ExecuteSearchAsync(bool invalidateCache);

        void StopSearch();

        void SetOwnerViewModel(ViewModelBase viewModel);

        Task<bool> IsDeviceCacheInSyncWithServerAsync(CancellationToken ct);
    }
}
