/*
 * Wraps a single UpgradeStatus for the UpgradeStatusChanged event.
 */
using System;

namespace Admin.Components.StatusReceiving
{
    public class UpgradeStatusEventArgs : EventArgs
    {
        public UpgradeStatusEventArgs(UpgradeStatus upgradeStatus)
        {
            UpgradeStatus = upgradeStatus;
        }

        public UpgradeStatus UpgradeStatus { get; }
    }
}
