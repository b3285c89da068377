/*
 * Receives database upgrade status messages over UDP and turns them into UpgradeStatus values
 * raised through UpgradeStatusChanged. Init opens the receiver on the configured port and starts a
 * receive loop without awaiting it, so Init returns while the loop keeps running. The loop hands
 * each message to GetUpgradeStatus, which returns null for null messages, for messages older than
 * the newest one accepted, and for unmapped modes. Only a non-null result raises the event.
 */
using System;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using CA.Core.ApplicationSettings;
using CA.Core.UdpBroadcast;
using WindowsClientApi.Admin;

namespace Admin.Components.UpgradeStatusReporting.Private
{
    public class UpgradeStatusReader : IUpgradeStatusReader
    {
        private readonly IUpgradeStatusConfig config;
        private readonly IUdpReceiver udpReceiver;
        /// <summary>
        /// Timestamp of the newest accepted message, shared by the loop and GetUpgradeStatus to
        /// reject out-of-order messages.
        /// </summary>
        private DateTime lastMessageTimestamp;

        public UpgradeStatusReader(IUpgradeStatusConfig config, IUdpReceiver udpReceiver)
        {
            this.config = config;
            this.udpReceiver = udpReceiver;
        }

        public event EventHandler<UpgradeStatusEventArgs> UpgradeStatusChanged;

        public void Init()
        {
            try
            {
                // If opening the port throws a non-fatal exception, it is logged and the loop is
                // never started.
                udpReceiver.Init(config.UdpPort);
                CheckForUpdatesAsync().FailOnFaulted();
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn("Failed to initialize UdpReceiver at port " + config.UdpPort, e);
            }
        }

        internal UpgradeStatus GetUpgradeStatus(DatabaseUpgradeStatus databaseUpgradeStatus)
        {
            if (databaseUpgradeStatus == null)
            {
                Log.Warn("Unknown message received, ignore");
                return null;
            }
            // Only strictly older messages are dropped, so a message with an equal timestamp, such
            // as the first one after seeding, still passes.
            if (databaseUpgradeStatus.TimestampUtc < lastMessageTimestamp)
            {
                Log.Info("Old message received, ignore");
                return null;
            }
            lastMessageTimestamp = databaseUpgradeStatus.TimestampUtc;
            switch (databaseUpgradeStatus.Mode)
            {
                case DatabaseUpgradeMode.BackingUp:
                    return UpgradeStatus.NewBackupStatus(databaseUpgradeStatus.DatabaseName);
                case DatabaseUpgradeMode.Upgrading:
                    return UpgradeStatus.NewUpgradeStatus(
                        databaseUpgradeStatus.DatabaseName,
                        databaseUpgradeStatus.CurrentVersion,
                        databaseUpgradeStatus.TargetVersion,
                        databaseUpgradeStatus.CurrentProgressPercent);
                case DatabaseUpgradeMode.Done:
                    return UpgradeStatus.NewDoneStatus();
                case DatabaseUpgradeMode.DatabaseInitialisationFailed:
                    return UpgradeStatus.NewFailedStatus();
                // Any other mode yields null, so no event is raised.
                default:
                    return null;
            }
        }

        private async Task CheckForUpdatesAsync()
        {
            var statusMessage = await udpReceiver.ReceiveAsync<DatabaseUpgradeStatus>();
            // Seeds the timestamp from the first message so that message passes the age check; if
            // it is null, the default DateTime lets any later message through.
            lastMessageTimestamp = statusMessage?.TimestampUtc ?? new DateTime();
            while (true)
            {
                // The next receive starts before the current message is handled, so receiving
                // overlaps with running event handlers.
                var statusMessageTask = udpReceiver.ReceiveAsync<DatabaseUpgradeStatus>();
                var upgradeStatus = GetUpgradeStatus(statusMessage);
                if (upgradeStatus != null)
                {
                    UpgradeStatusChanged?.Invoke(this, new UpgradeStatusEventArgs(upgradeStatus));
                }
                statusMessage = await statusMessageTask;
            }
        }
    }
}
