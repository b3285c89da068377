/*
 * Maps database upgrade status events to UpgradeStatus values and keeps the newest timestamp it
 * has seen, so repeated or older events are rejected. TryCreateEventArgs first advances that
 * timestamp and then builds the status from the event's mode. Entity Framework events take
 * migration data, and other upgrading or unsupported events take version numbers. An unknown mode
 * is logged and yields false.
 */
using Telvonex.Core.Logging;
using System;
using WindowsClientApi.Admin;

namespace Admin.Components.StatusReceiving.Private
{
    internal class UpgradeStatusEventArgsFactory : IEventArgsFactory<DatabaseUpgradeStatusEvent, UpgradeStatusEventArgs>
    {
        /// <summary>
        /// Starts at MinValue, so the first event passes unless it carries MinValue itself. It has
        /// no lock; the receiver calls this factory from its single receive loop.
        /// </summary>
        private DateTime lastEventTimestamp = DateTime.MinValue;

        public bool TryCreateEventArgs(DatabaseUpgradeStatusEvent statusEvent, out UpgradeStatusEventArgs eventArgs)
        {
            // The mark moves before the mode is checked, so an event with an unknown mode still
            // blocks older events that follow.
            if (UpdateLastEventTime(statusEvent.TimestampUtc))
            {
                return TryCreateEventArgsInternal(statusEvent, out eventArgs);
            }

            eventArgs = null;
            return false;
        }

        private bool UpdateLastEventTime(DateTime eventTimeStamp)
        {
            // Equal timestamps count as stale. With the mark at t, an event stamped t is dropped,
            // while one at t plus one second is accepted and becomes the new mark.
            if (eventTimeStamp <= lastEventTimestamp)
            {
                return false;
            }
            else
            {
                lastEventTimestamp = eventTimeStamp;
                return true;
            }
        }

        private static bool TryCreateEventArgsInternal(DatabaseUpgradeStatusEvent statusEvent, out UpgradeStatusEventArgs eventArgs)
        {
            var upgradeStatus = GetUpgradeStatus(statusEvent);

            if (upgradeStatus != null)
            {
                eventArgs = new UpgradeStatusEventArgs(upgradeStatus);
                Log.Debug("Created new upgrade status event args with mode '{0}'", upgradeStatus.Mode);
                return true;
            }

            eventArgs = null;
            return false;
        }

        private static UpgradeStatus GetUpgradeStatus(DatabaseUpgradeStatusEvent statusEvent)
        {
            // Backup, done and failed need little or no event data. For upgrading and unsupported
            // modes, IsEntityFramework chooses migration data over version numbers.
            switch (statusEvent.Mode)
            {
                case DatabaseUpgradeMode.BackingUpDatabaseMode:
                    return UpgradeStatus.NewBackupStatus(statusEvent.DatabaseName);

                case DatabaseUpgradeMode.UpgradingDatabaseMode:
                    if (statusEvent.IsEntityFramework)
                    {
                        return UpgradeStatus.NewUpgradeStatus(
                            statusEvent.DatabaseName, statusEvent.IsMigrationDowngrade, statusEvent.MigrationProgress,
                            statusEvent.MigrationTotal, statusEvent.CurrentProgressPercent);
                    }
                    return UpgradeStatus.NewUpgradeStatus(
                        statusEvent.DatabaseName, statusEvent.CurrentVersion, statusEvent.TargetVersion, statusEvent.CurrentProgressPercent);

                case DatabaseUpgradeMode.DoneMode:
                    return UpgradeStatus.NewDoneStatus();

                case DatabaseUpgradeMode.FailedMode:
                    return UpgradeStatus.NewFailedStatus();

                case DatabaseUpgradeMode.UpgradeUnsupportedMode:
                    if (statusEvent.IsEntityFramework)
                    {
                        return UpgradeStatus.NewUnsupportedUpgradeStatus(
                            statusEvent.DatabaseName, statusEvent.IsMigrationDowngrade);
                    }
                    return UpgradeStatus.NewUnsupportedUpgradeStatus(
                        statusEvent.DatabaseName, statusEvent.CurrentVersion, statusEvent.TargetVersion);

                // Returning null makes TryCreateEventArgsInternal report false, so no event is
                // raised.
                default:
                    Log.Info("Unknown database upgrade mode");
                    return null;
            }
        }
    }
}
