/*
 * Keeps a per-server cache of license information and raises LicenseInformationChanged when a
 * server's license is fetched or changes. Start and Stop do nothing unless
 * DevelopmentFeatures.ACSP is set. Start subscribes to license status update messages and to
 * server added and removed events, and Stop undoes those subscriptions and cancels fetches still
 * running. Every fetch goes through FetchLicenseInformationAsync, which gets a DTO from
 * licenseFacade, converts it and writes it into the cache. IsDeviceLicensed reads only the cache,
 * while GetLicenseStatusAsync fetches when the cache has no entry, and all cache access locks the
 * dictionary itself.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;

using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;

using CA.Core.FeatureToggling;

using Client.Management.Common.Devices;

using WindowsClientApi.Common.LicensingNew;
using WindowsClientApi.Common.LicensingNew.Events;
using WindowsClientApi.DeviceHandling.Devices;

namespace Client.Common.LicenseHandlingNew.Private {
    [SingleInstance]
    public class LicenseStatusService : ILicenseStatusService {
        private readonly ILicenseFacade licenseFacade;
        private readonly IEventMessenger eventMessenger;
        private readonly IServerInformationService serverInformationService;
        /// <summary>
        /// Holds the last fetched license for each server; every read and write locks this
        /// dictionary object, and an entry is dropped when its server is removed.
        /// </summary>
        private readonly IDictionary<ServerId, LicenseInformation> licenseInformationCache;

        /// <summary>
        /// Created in Start and cancelled, disposed and cleared in Stop; its token goes to fetches
        /// started by server-added events and refreshes, so Stop cancels those that are still
        /// running.
        /// </summary>
        private CancellationTokenSource getLicenseStatusCts;

        public LicenseStatusService(IServerInformationService serverInformationService, ILicenseFacade licenseFacade, IEventMessenger eventMessenger) {
            this.serverInformationService = serverInformationService;
            this.licenseFacade = licenseFacade;
            this.eventMessenger = eventMessenger;
            this.licenseInformationCache = new Dictionary<ServerId, LicenseInformation>();
        }

        /// <summary>
        /// Raised from thread-pool tasks after a server is added and from refreshes whose fetched
        /// value differs, so handlers may run off the UI thread.
        /// </summary>
        public event EventHandler<Telvonex.Core.Threading.EventArgs<LicenseInformation>> LicenseInformationChanged;

        public IEnumerable<LicenseInformation> LicenseInformation {
            get {
                lock (licenseInformationCache) {
                    return licenseInformationCache.Values;
                }
            }
        }

        public void Start() {
            // With the toggle off no events are handled, and the cache fills only through
            // GetLicenseStatusAsync.
            if (!DevelopmentFeatures.ACSP) {
                return;
            }

            // A fresh source is needed on each Start because Stop disposes the previous one and
            // clears the field.
            getLicenseStatusCts = new CancellationTokenSource();
            eventMessenger.Subscribe<LicenseStatusUpdatedEventArgs>(OnLicenseStatusUpdated);
            serverInformationService.ServerAdded += OnServerAdded;
            serverInformationService.ServerRemoved += OnServerRemoved;
        }

        public void Stop() {
            if (!DevelopmentFeatures.ACSP) {
                return;
            }

            eventMessenger.Unsubscribe<LicenseStatusUpdatedEventArgs>(OnLicenseStatusUpdated);
            serverInformationService.ServerAdded -= OnServerAdded;
            serverInformationService.ServerRemoved -= OnServerRemoved;
            getLicenseStatusCts?.Cancel();
            getLicenseStatusCts?.Dispose();
            getLicenseStatusCts = null;
        }

        public bool IsDeviceLicensed(DeviceModel device) {
            // Unmanaged devices count as licensed without any cache lookup.
            if (device.ApiMode == ApiModeDto.UnManaged) {
                return true;
            }
            lock (licenseInformationCache) {
                // Only the cache is consulted, so a device whose server has no entry yet, for
                // example before the fetch after ServerAdded finishes, counts as unlicensed.
                if (licenseInformationCache.TryGetValue(device.ServerId, out LicenseInformation licenseInformation)) {
                    return !licenseInformation.IsExpired();
                }
                return false;
            }
        }

        public async Task<LicenseInformation> GetLicenseStatusAsync(ServerId serverId, CancellationToken ct) {
            // The lock covers only the lookup and is released before the fetch is awaited, because
            // await is not allowed inside a lock statement.
            lock (licenseInformationCache) {
                if (licenseInformationCache.TryGetValue(serverId, out LicenseInformation licenseInformationFromCache)) {
                    return licenseInformationFromCache;
                }
            }
            // On a miss the fetched value is also stored, so the next call for this server returns
            // without a round trip; no change event is raised for this fetch.
            return await FetchLicenseInformationAsync(serverId, ct);
        }

        public async Task ResyncLicenseStatusAsync(ServerId serverId, CancellationToken ct) {
            // The cache is not touched here; it changes only through a later fetch, such as the
            // one a status update message starts.
            await licenseFacade.ResyncLicenseInformationAsync(serverId, ct);
        }

        public async Task ImportLicenseStatusAsync(ServerId serverId, string licenseStatusFileContents, CancellationToken ct) {
            await licenseFacade.ImportLicenseFileAsync(serverId, licenseStatusFileContents, ct);
            // After the import the cache is refreshed, and LicenseInformationChanged is raised if
            // the stored value changes.
            await UpdateLicenseInformationAsync(serverId);
        }

        private async Task<LicenseInformation> FetchLicenseInformationAsync(ServerId serverId, CancellationToken ct) {
            WindowsClientApi.Common.LicensingNew.Dtos.LicenseInformationDto licenseInformationDto = await licenseFacade.GetLicenseInformationAsync(serverId, ct);
            // Exceptions from the facade reach the caller, and the cache is written only after a
            // successful fetch and conversion.
            LicenseInformation licenseInformation = Convert.ToLicenseInformation(serverId, licenseInformationDto);
            AddOrUpdateLicenseInformationInCache(licenseInformation);
            return licenseInformation;
        }

        private void OnLicenseStatusUpdated(LicenseStatusUpdatedEventArgs eventArgs) {
            Log.Debug($"License status update event invoked by server {eventArgs.ServerId}");
            // The message carries the raw server id, which is wrapped into a ServerId; the refresh
            // is not awaited, so the message handler returns at once.
            UpdateLicenseInformationAsync(new ServerId(eventArgs.ServerId)).FailOnFaulted();
        }

        private void OnServerAdded(object sender, ServersChangedEventArgs e) {
            foreach (ServerId serverId in e.ServerIds) {
                // Each added server is fetched on its own thread-pool task, so several servers
                // load concurrently and their change events can arrive in any order.
                _ = Task.Run(async () => {
                    LicenseInformation licenseInformation = await FetchLicenseInformationAsync(serverId, getLicenseStatusCts.Token);
                    AddOrUpdateLicenseInformationInCache(licenseInformation);
                    LicenseInformationChanged?.Invoke(this, new Telvonex.Core.Threading.EventArgs<LicenseInformation>(licenseInformation));
                });
            }
        }

        private void OnServerRemoved(object sender, ServersChangedEventArgs e) {
            // Removed servers lose their cached license, so IsDeviceLicensed reports their devices
            // as unlicensed; no change event is raised.
            lock (licenseInformationCache) {
                foreach (ServerId serverId in e.ServerIds) {
                    licenseInformationCache.Remove(serverId);
                }
            }
        }

        private async Task UpdateLicenseInformationAsync(ServerId serverId) {
            try {
                // The old value must be read before fetching, because FetchLicenseInformationAsync
                // already overwrites the cache entry.
                LicenseInformation oldLicenseInformation = GetLicenseInformationFromCache(serverId);
                LicenseInformation newLicenseInformation = await FetchLicenseInformationAsync(serverId, getLicenseStatusCts.Token);
                // When no entry existed, old is null and the fetched value counts as a change, so
                // the event is raised.
                if (oldLicenseInformation != newLicenseInformation) {
                    AddOrUpdateLicenseInformationInCache(newLicenseInformation);
                    LicenseInformationChanged?.Invoke(this, new Telvonex.Core.Threading.EventArgs<LicenseInformation>(newLicenseInformation));
                }
            } catch (CommunicationException e) {
                Log.Warn($"Failed to get license status. {e}");
            }
        }

        private void AddOrUpdateLicenseInformationInCache(LicenseInformation licenseInformation) {
            lock (licenseInformationCache) {
                licenseInformationCache[licenseInformation.ServerId] = licenseInformation;
            }
        }

        private LicenseInformation GetLicenseInformationFromCache(ServerId serverId) {
            lock (licenseInformationCache) {
                // Returns null instead of throwing when the server has no entry.
                return licenseInformationCache.TryGetValue(serverId, out LicenseInformation licenseInformation) ? licenseInformation : null;
            }
        }
    }
}
