/*
 * Builds upgrade status event arguments for one mode and remembers the newest accepted batch
 * timestamp so that older or repeated batches can be rejected. The timestamp is a plain field kept
 * across calls, so one instance carries this state for its whole lifetime.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Telvonex.Core.Logging;
using CA.Core.ServiceControlCommunication;
using CA.Core.ServiceControlCommunication.Messages;

#nullable enable
namespace ServiceControl.Components.StatusReceiving.Private
{
    internal class UpgradeStatusEventArgsFactory
    {
        public bool TryCreateEventArgs(DatabaseUpgradeMode mode, IEnumerable<DatabaseUpgradeStatusEvent> statusEvents, [NotNullWhen(true)] out UpgradeStatusEventArgs? eventArgs)
        {
            // Entries for which UpgradeStatus.Create returns null are dropped. That filtering is
            // why the null-forgiving operator below is used.
            var statuses = statusEvents
                .Select(UpgradeStatus.Create)
                .Where(x => x is not null)
                .ToArray();

            if (statuses.Length > 0)
            {
                eventArgs = new UpgradeStatusEventArgs(mode, statuses!);

                Log.Debug($"New upgrade status event: Mode={mode}, StatusCount={statuses.Length}");

                return true;
            }

            eventArgs = null;

            return false;
        }

        /// <summary>
        /// Starting at DateTime.MinValue means any first batch counts as newer.
        /// </summary>
        private DateTime lastEventTimestamp = DateTime.MinValue;

        public bool IsNewerEvent(DateTime eventTimestamp)
        {
            // An equal timestamp is rejected too. With a last value of 10:00, a batch stamped
            // 10:00 returns false and does not move the stored value.
            if (eventTimestamp <= lastEventTimestamp)
            {
                return false;
            }

            lastEventTimestamp = eventTimestamp;
            return true;
        }
    }
}
