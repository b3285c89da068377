namespace Client.Discovery.Private.AddDevices
{
    using System.Threading.Tasks;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.UI.Mvvm;
    using Telvonex.UI.Mvvm.ConcurrentObservableCollection;

    /// <summary>
    /// What callers use of <see cref="DeviceDiscoveryService"/>.
    /// </summary>
    internal interface IDeviceDiscoveryService
    {
        IConcurrentObservableCollection<IDiscoveredDeviceViewModel> Devices { get; }

        ServerId ServerId { get; }

        Task SubscribeAsync(ServerId id);

        void Unsubscribe();

        Task ExecuteSearchAsync(bool invalidateCache);

        void StopSearch();

        void SetOwnerViewModel(ViewModelBase viewModel);
    }
}
