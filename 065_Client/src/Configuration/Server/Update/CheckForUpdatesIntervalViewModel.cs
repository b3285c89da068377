/*
 * Holds the display name of an update-check interval together with the interval value it stands
 * for, for a selection list.
 */
using WindowsClientApi.Services.SoftwareUpgradeCheck;

namespace Client.Configuration.Server.Update
{
    internal class CheckForUpdatesIntervalViewModel
    {
        public CheckForUpdatesIntervalViewModel(string intervalName, CheckForPribeVoUpdateIntervalDto interval)
        {
            Interval = interval;
            IntervalName = intervalName;
        }

        public string IntervalName { get; }

        public CheckForPribeVoUpdateIntervalDto Interval { get; }
    }
}
