/*
 * Event data carrying the time an upgrade check ran; the time is fixed at construction.
 */
using System;

namespace Client.Configuration.ConnectedServices.SoftwareUpgradeCheck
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
