/*
 * Caches the latest license status for each server, republishes changes as events, and answers
 * whether a server can reach the license system. Status arrives through the
 * ILicenseStatusSubscriber callbacks Subscription and RemovedSubscription. These update the
 * concurrent map before raising LicenseStatusChanged or LicenseStatusRemoved.
 * StartLicenseStatusUpdatePollAsync starts a subscription through the license status service, and
 * results are delivered to the caller's result sink.
 */
namespace Client.Configuration.License.Private
{
    using System;
    using System.Collections.Concurrent;
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core;
    using Telvonex.Core.DependencyInjection;
    using Telvonex.Core.Threading;
    using CA.Core.Net;
    using Client.Common.LicenseHandling;

    [SingleInstance]
    internal class LicenseInformationService : ILicenseInformationService, ILicenseStatusSubscriber
    {
        private readonly IInternetAvailabilityService internetAvailabilityService;
        private readonly IClientLicenseManagementService clientLicenseManagementService;
        private readonly ILicenseStatusService licenseStatusService;

        /// <summary>
        /// Holds one status per server, the most recent one received.
        /// </summary>
        private readonly ConcurrentDictionary<ServerId, LicenseStatus> licenseStatuses = new ConcurrentDictionary<ServerId, LicenseStatus>();

        public LicenseInformationService(
            IInternetAvailabilityService internetAvailabilityService,
            IClientLicenseManagementService clientLicenseManagementService,
            ILicenseStatusService licenseStatusService)
        {
            this.internetAvailabilityService = internetAvailabilityService;
            this.clientLicenseManagementService = clientLicenseManagementService;
            this.licenseStatusService = licenseStatusService;
        }

        public event EventHandler<EventArgs<LicenseStatus>> LicenseStatusChanged;

        public event EventHandler<EventArgs<ServerId>> LicenseStatusRemoved;

        public LicenseStatus GetLicenseStatus(ServerId serverId)
        {
            // The empty id never has a cached status, so it is answered without a lookup; unknown
            // servers also yield null.
            if (ServerId.Empty == serverId)
            {
                return null;
            }

            return !this.licenseStatuses.TryGetValue(serverId, out var licenseStatus) ? null : licenseStatus;
        }

        public void Subscription(LicenseStatus licenseStatus, bool showSplash = false)
        {
            // An existing entry is replaced by the incoming status, so the newest callback wins.
            this.licenseStatuses.AddOrUpdate(licenseStatus.ServerId, licenseStatus, (id, status) => licenseStatus);

            // Raised after the map is updated, so a handler calling GetLicenseStatus already sees
            // the new status.
            this.LicenseStatusChanged?.Invoke(this, new EventArgs<LicenseStatus>(licenseStatus));
        }

        public void RemovedSubscription(ServerId serverId)
        {
            _ = this.licenseStatuses.TryRemove(serverId, out _);

            // The event fires even when no entry was present to remove.
            this.LicenseStatusRemoved?.Invoke(this, new EventArgs<ServerId>(serverId));
        }

        public async Task<bool> CanContactLicenseSystemAsync(ServerId serverId, CancellationToken ct)
        {
            bool enabled = this.internetAvailabilityService.IsConnectedToInternet;

            // Without internet the server is not asked and false is returned; a communication
            // failure in the server check also yields false.
            if (enabled)
            {
                enabled = await this.clientLicenseManagementService.CanServerContactLicenseSystemAsync(serverId, ct).ConfigureAwait(true);
            }

            return enabled;
        }

        public async Task StartLicenseStatusUpdatePollAsync(ServerId serverId, IResults<LicenseStatus> licenseStatusResults, Action<Exception> errorCallback, CancellationToken ct)
        {
            // Failures of the subscription are handed to errorCallback through the Catch and
            // Exception chain.
            await this.licenseStatusService.SubscribeToLicenseChangesAsync(serverId, licenseStatusResults, true, ct)
                .Catch()
                .Exception(errorCallback)
                .ConfigureAwait(true);
        }
    }
}
