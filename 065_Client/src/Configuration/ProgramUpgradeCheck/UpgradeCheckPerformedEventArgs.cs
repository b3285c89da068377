/*
 * Carries the time an upgrade check was recorded; the upgrade check service supplies UTC.
 */
using System;

namespace Client.Configuration.ProgramUpgradeCheck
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
