/*
 * Event data carrying a single DateTime that is set in the constructor and is read-only outside
 * the class.
 */
using System;

namespace Client.Configuration.SoftwareUpgradeCheck
{
    public class UpgradeCheckPerformedEventArgs : EventArgs
    {
        public UpgradeCheckPerformedEventArgs(DateTime checkTime)
        {
            CheckTime = checkTime;
        }

        public DateTime CheckTime { get; private set; }
    }
}
