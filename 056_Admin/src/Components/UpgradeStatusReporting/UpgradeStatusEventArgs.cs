/*
 * Carries one UpgradeStatus to event subscribers; the value is set in the constructor and cannot
 * change.
 */
using System;

namespace Admin.Components.UpgradeStatusReporting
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
