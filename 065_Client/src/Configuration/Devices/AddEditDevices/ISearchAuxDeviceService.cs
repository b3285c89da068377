using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using WindowsClientApi.DeviceHandling.DeviceCredentials;
using WindowsClientApi.DeviceHandling.DeviceDiscovery;

namespace Client.Configuration.Devices.AddEditDevices
{
    /// <summary>
    /// Searches a server for auxiliary devices and verifies their credentials; found devices collect in Devices.
    /// </summary>
    public interface ISearchAuxDeviceService
    {
        ObservableCollection<DiscoveredAuxiliaryDeviceDto> Devices { get; }

        Task SubscribeAsync(ServerId selectedServerId);

        void Unsubscribe();

        Task StartSearchAsync(CancellationToken ct);

        Task VerifyCredentialsAsync(IList<ConnectionInfoDto> connectionInfos, CancellationToken ct);
    }
}
