/*
 * Keeps the latest license status of each connected server and passes it on to the injected
 * subscribers and event handlers. Start hooks the server information events. A server that is
 * added or reaches Connected gets a subscription: its id is registered with a cancellation source,
 * its status is fetched once, and then changes to it are subscribed to. Each status received is
 * stored first and then fanned out. Connecting, Disconnected, removal or a failed subscription
 * cancels that source and announces the removal, but stored statuses are dropped only when a
 * server is removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using CA.Core.FeatureToggling;

namespace Client.Common.LicenseHandling.Private
{
    [SingleInstance]
    internal class LicenseSubscriptionService : ILicenseSubscriptionService
    {
        public event EventHandler<EventArgs<LicenseStatus>> LicenseStatusChanged;
        public event EventHandler<EventArgs<ServerId>> ServerRemoved;
        public event EventHandler<EventArgs<ServerId>> ServerAdded;
        private readonly IServerInformationService serverInformationService;
        private readonly ILicenseStatusService licenseStatusService;
        private readonly IEnumerable<ILicenseStatusSubscriber> statusSubscribers;
        /// <summary>
        /// Latest status per server, read by CurrentLicenseStatus and IsDeviceLicensed, written on
        /// every update and trimmed only by RemoveStoredLicenseStatus; locked on itself because
        /// updates arrive from asynchronous calls.
        /// </summary>
        private readonly IDictionary<ServerId, LicenseStatus> currentLicenseStatus = new Dictionary<ServerId, LicenseStatus>();
        /// <summary>
        /// One entry per server with a live subscription; the presence of a key is what stops a
        /// second subscription from starting for the same server.
        /// </summary>
        private readonly IDictionary<ServerId, CancellationTokenSource> cancellationTokenSources = new Dictionary<ServerId, CancellationTokenSource>();

        public LicenseSubscriptionService(IServerInformationService serverInformationService, ILicenseStatusService licenseStatusService, IEnumerable<ILicenseStatusSubscriber> statusSubscribers)
        {
            this.serverInformationService = serverInformationService;
            this.licenseStatusService = licenseStatusService;
            this.statusSubscribers = statusSubscribers;
        }

        public void Start()
        {
            // ConnectivityStatusService starts only when this toggle is set, so the two never run
            // together; here a set toggle leaves every handler unhooked and nothing is ever
            // stored.
            if (DevelopmentFeatures.ACSP)
            {
                return;
            }

            Log.Info("Start subscribing.");
            serverInformationService.ServerAdded += HandleServerAdded;
            serverInformationService.ServerRemoving += HandleServerRemoved;
            serverInformationService.ServerConnectionStateChanged += HandleServerConnectionStateChanged;
        }

        public void Stop()
        {
            if (DevelopmentFeatures.ACSP)
            {
                return;
            }

            // Detaches the same three handlers Start attached; subscriptions that are already
            // running are not cancelled here.
            Log.Info("Stop subscribing.");
            serverInformationService.ServerAdded -= HandleServerAdded;
            serverInformationService.ServerRemoving -= HandleServerRemoved;
            serverInformationService.ServerConnectionStateChanged -= HandleServerConnectionStateChanged;
        }

        /// <summary>
        /// Returns null for a server with no stored status, because TryGetValue leaves the out
        /// value at its default.
        /// </summary>
        public LicenseStatus CurrentLicenseStatus(ServerId serverId)
        {
            lock (currentLicenseStatus)
            {
                currentLicenseStatus.TryGetValue(serverId, out LicenseStatus licenseStatus);
                return licenseStatus;
            }
        }

        /// <summary>
        /// The id matches when it is among the license ids of any licensed device or the
        /// identifiers of any trial device, so an id listed only under a trial device returns true;
        /// a server with no stored status yields false.
        /// </summary>
        public bool IsDeviceLicensed(string licenseId, ServerId serverId)
        {
            LicenseStatus licenseStatus = CurrentLicenseStatus(serverId);

            if (licenseStatus == null)
            {
                return false;
            }

            bool deviceIsLicensed = licenseStatus.LicensedDevices.Any(unit => unit.LicenseIds.Any(lid => lid == licenseId));
            bool deviceIsTrial = licenseStatus.TrialDevices.Any(trial => trial.DeviceIdentifiers.Any(t => t == licenseId));
            return deviceIsLicensed || deviceIsTrial;
        }

        private void HandleServerException(ServerId serverId, Exception ex)
        {
            // Cancels the subscription and announces the removal but keeps the stored status, so
            // CurrentLicenseStatus still returns the last value received.
            RemoveSubscription(serverId);
            Log.Error("Failed with license subscription for server {0}, {1}", serverId, ex);
        }

        /// <summary>
        /// showSplash is true only when called for newly added servers; the connection-state path
        /// uses the default false, and the value goes with every notification this subscription
        /// produces.
        /// </summary>
        private void StartSubscribing(ServerId serverId, bool showSplash = false)
        {
            Log.Info("Start license subscribing for server: {0}.", serverId);
            CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
            lock (cancellationTokenSources)
            {
                // A repeated Connected event, or an add after a connect, finds the key and returns
                // here, so at most one subscription runs per server.
                if (cancellationTokenSources.ContainsKey(serverId))
                {
                    Log.Debug($"Cancellation token already exists for serverId {serverId}");
                    return;
                }
                cancellationTokenSources.Add(serverId, cancellationTokenSource);
            }
            ServerAdded?.Invoke(this, new EventArgs<ServerId>(serverId));
            Results<LicenseStatus> licenseStatusSubscription = new Results<LicenseStatus>((ls) => NotifySubscribersLicenseStatusUpdate(ls, showSplash));
            // Neither the one-off fetch nor the change subscription is awaited, so the initial
            // status and the first change can reach subscribers in either order.
            SetLicenseStatusAsync(serverId, showSplash).CrashOnFaulted();
            // Only this call uses the server's token, so RemoveSubscription stops it; any failure
            // it reports goes to HandleServerException, which cancels the token and announces the
            // removal.
            licenseStatusService.SubscribeToLicenseChangesAsync(serverId, licenseStatusSubscription, useLongPoll: false, ct: cancellationTokenSource.Token).Catch().Exception(e => HandleServerException(serverId, e)).CrashOnFaulted();
        }

        /// <summary>
        /// Uses CancellationToken.None, so removing the server does not stop this fetch, and a
        /// status arriving afterwards is still stored and sent out. Only CommunicationException is
        /// logged and swallowed; other exceptions fault the task that StartSubscribing hands to
        /// CrashOnFaulted.
        /// </summary>
        private async Task SetLicenseStatusAsync(ServerId serverId, bool showSplash = false)
        {
            try
            {
                LicenseStatus licenseStatus = await licenseStatusService.GetLicenseStatusAsync(serverId, System.Threading.CancellationToken.None);
                NotifySubscribersLicenseStatusUpdate(licenseStatus, showSplash);
            }
            catch (CommunicationException ce)
            {
                Log.Warn($"Failed to get license status {ce}");
            }
        }

        private void RemoveSubscription(ServerId serverId)
        {
            CancellationTokenSource cancellationTokenSource;
            var removedTokeSource = false;
            // The entry is taken out under the lock but cancelled and announced outside it, and
            // only the caller that actually removed it notifies; a Disconnected event followed by
            // removal of the same server announces the removal once.
            lock (cancellationTokenSources)
            {
                if (cancellationTokenSources.TryGetValue(serverId, out cancellationTokenSource))
                {
                    cancellationTokenSources.Remove(serverId);
                    removedTokeSource = true;
                }
            }

            if (removedTokeSource)
            {
                cancellationTokenSource.Cancel();
                NotifySubscribersToRemoveServer(serverId);

                Log.Info("Removed license subscription for server {0}", serverId);
            }
        }

        private void HandleServerRemoved(object sender, ServersChangedEventArgs e)
        {
            Log.Debug("Servers removed.");
            List<ServerId> removedServers = e.ServerIds.ToList();
            removedServers.ForEach(RemoveSubscription);
            // Runs after the subscriptions are removed, so subscribers told about the removal can
            // still read the last stored status.
            RemoveStoredLicenseStatus(removedServers);
        }

        private void HandleServerAdded(object sender, ServersChangedEventArgs e)
        {
            Log.Debug("Servers added.");
            e.ServerIds.ToList().ForEach((id) => StartSubscribing(id, true));
        }

        private void HandleServerConnectionStateChanged(object sender, ServerConnectionStateChangedEventArgs args)
        {
            Log.Debug($"Server connection changed, {args.NewConnectionState} for server {args.ServerId}");

            // Any other state is ignored and leaves the subscription as it is.
            switch (args.NewConnectionState)
            {
                case ServerConnectionState.Connected:
                    StartSubscribing(args.ServerId);
                    return;
                case ServerConnectionState.Connecting:
                case ServerConnectionState.Disconnected:
                    RemoveSubscription(args.ServerId);
                    return;
            }
        }

        private void NotifySubscribersLicenseStatusUpdate(LicenseStatus ls, bool showSplash = false)
        {
            Log.Info("Start to notify subscribers for new license status on server {0}, state {1}", ls.ServerId, ls.ToString());
            // Stored before notifying, so subscribers and LicenseStatusChanged handlers that call
            // CurrentLicenseStatus or IsDeviceLicensed see the new value.
            UpdateCurrentLicenseStatus(ls);
            foreach (ILicenseStatusSubscriber subscriber in statusSubscribers)
            {
                subscriber.Subscription(ls, showSplash);
            }
            LicenseStatusChanged?.Invoke(this, new EventArgs<LicenseStatus>(ls));
        }

        private void NotifySubscribersToRemoveServer(ServerId serverId)
        {
            Log.Info("Start to notify subscribers for removal of server {0}", serverId);
            foreach (ILicenseStatusSubscriber subscriber in statusSubscribers)
            {
                subscriber.RemovedSubscription(serverId);
            }
            ServerRemoved?.Invoke(this, new EventArgs<ServerId>(serverId));
        }

        /// <summary>
        /// Inserts or replaces the entry keyed by the status's own ServerId rather than by the
        /// subscription that delivered it.
        /// </summary>
        private void UpdateCurrentLicenseStatus(LicenseStatus licenseStatus)
        {
            lock (currentLicenseStatus)
            {
                if (currentLicenseStatus.ContainsKey(licenseStatus.ServerId))
                {
                    currentLicenseStatus[licenseStatus.ServerId] = licenseStatus;
                }
                else
                {
                    currentLicenseStatus.Add(licenseStatus.ServerId, licenseStatus);
                }
            }
        }

        private void RemoveStoredLicenseStatus(List<ServerId> serverIds)
        {
            lock (currentLicenseStatus)
            {
                foreach (ServerId serverId in serverIds)
                {                    
                    currentLicenseStatus.Remove(serverId);
                }
            }
        }
    }
}
