/*
 * Fills a list with one entry per device and certificate installed on it on the selected server.
 * Cached devices that have no certificate get an empty entry. The list is rebuilt when the view
 * loads and again on each device-change event while the view is loaded. The subscription is added
 * in OnLoadedAsync and removed in OnUnloaded, so those two calls must stay paired.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Telvonex.UI.UIDispatcher;
using Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.DeviceHandling.Certificate;
using WindowsClientApi.DeviceHandling.Devices;

namespace Client.Management.Certificate.Management
{
    public class InstalledDeviceCertificatesControlViewModel : ViewModelBase
    {
        private readonly IDot1XCertificateFacade certificateFacade;
        private readonly IEventMessenger eventMessenger;
        private readonly IDispatcherService dispatcherService;
        private readonly IDeviceCache deviceCache;
        private readonly IServerSelectionService serverSelectionService;
        /// <summary>
        /// Builds the row for a certificate on a given device id. The empty provider builds a row
        /// for a device id without a certificate.
        /// </summary>
        private readonly Func<Dot1XCertificateDto, int, InstalledCertificateViewModel> certProvider;
        private readonly Func<int, InstalledCertificateViewModel> emptyCertProvider;

        public InstalledDeviceCertificatesControlViewModel(
            IDot1XCertificateFacade certificateFacade,
            IEventMessenger eventMessenger,
            IDispatcherService dispatcherService,
            IDeviceCache deviceCache,
            IServerSelectionService serverSelectionService,
            Func<Dot1XCertificateDto, int, InstalledCertificateViewModel> certProvider,
            Func<int, InstalledCertificateViewModel> emptyCertProvider)
        {
            this.certificateFacade = certificateFacade;
            this.eventMessenger = eventMessenger;
            this.dispatcherService = dispatcherService;
            this.deviceCache = deviceCache;
            this.serverSelectionService = serverSelectionService;
            this.certProvider = certProvider;
            this.emptyCertProvider = emptyCertProvider;
            Certificates = new ObservableCollection<InstalledCertificateViewModel>();
        }

        public ObservableCollection<InstalledCertificateViewModel> Certificates { get; }

        /// <summary>
        /// Subscribing before the first refresh means a device change during the initial load still
        /// triggers a later refresh.
        /// </summary>
        public override async Task OnLoadedAsync()
        {
            eventMessenger.Subscribe<DevicesChangedEventArgs>(HandleDeviceChanged);
            await RefreshCertificatesAsync();
            await base.OnLoadedAsync();
        }

        public override void OnUnloaded()
        {
            eventMessenger.Unsubscribe<DevicesChangedEventArgs>(HandleDeviceChanged);
            base.OnUnloaded();
        }

        /// <summary>
        /// A communication failure is only logged at debug level. The collection then keeps
        /// whatever it held, which may be partly rebuilt.
        /// </summary>
        private async Task RefreshCertificatesAsync()
        {
            try
            {
                var currentServer = serverSelectionService.SelectedServerId;
                var rootDtos = await
                    certificateFacade.GetAllDeviceCertificatesAsync((ServerIdDto) currentServer,
                        CancellationToken.None);

                // The collection is cleared after the await, so the old rows stay visible until
                // the server answers.
                Certificates.Clear();

                // Example: certificate A used by devices 1 and 2 and certificate B used by device
                // 2 give three rows. Devices 1 and 2 are recorded, so a cached device 3 then gets
                // one empty row.
                var devicesWithCertificates = new HashSet<int>();

                foreach (var cert in rootDtos)
                {
                    foreach (var deviceId in cert.UsedBy)
                    {
                        devicesWithCertificates.Add(deviceId);
                        Certificates.Add(certProvider(cert, deviceId));
                    }
                }

                var cachedDevices = deviceCache.Devices.GetDeviceViewModels(currentServer);

                // Cached devices are compared by integer id against the recorded set. Only devices
                // with no certificate at all get an empty row.
                var devicesWithoutCertificates = cachedDevices.Where(d => !devicesWithCertificates.Contains(d.DeviceId.Id)).ToList();

                foreach (var device in devicesWithoutCertificates)
                {
                    Certificates.Add(emptyCertProvider(device.DeviceId.Id));
                }
            }
            catch (System.ServiceModel.CommunicationException)
            {
                Log.Debug("Failed to refresh certificates due to communication error");
            }
        }

        private void HandleDeviceChanged(DevicesChangedEventArgs e)
        {
            // Device events are handled by re-running the refresh on the UI thread at background
            // priority, and a faulted refresh is routed through FailOnFaulted.
            dispatcherService.DispatchOnUIThreadAsync(async () => { await RefreshCertificatesAsync(); },
                    DispatcherPriority.Background)
                .FailOnFaulted();
        }
    }
}
