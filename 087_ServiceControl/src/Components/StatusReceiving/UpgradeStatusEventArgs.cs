/*
 * Event data pairing the raw message-level upgrade mode (not the local UpgradeMode) with an array
 * of converted statuses. The array is stored as given, without copying.
 */
namespace ServiceControl.Components.StatusReceiving
{
    using System;
    using CA.Core.ServiceControlCommunication.Messages;
    using ServiceControl.Components.StatusReceiving;

    public class UpgradeStatusEventArgs : EventArgs
    {
        public UpgradeStatusEventArgs(DatabaseUpgradeMode mode, UpgradeStatus[] upgradeStatuses)
        {
            this.Mode = mode;
            this.UpgradeStatuses = upgradeStatuses;
        }

        public DatabaseUpgradeMode Mode { get; }

        public UpgradeStatus[] UpgradeStatuses { get; }
    }
}
