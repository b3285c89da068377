/*
 * Holds a display name together with an update-check interval object; both are set once in the
 * constructor and are read-only afterwards.
 */
using WindowsClientApi.Services.SoftwareUpgradeCheck;

namespace Client.Configuration.ConnectedServices.PribeVoUpdate
{
    internal class CheckForUpdatesIntervalViewModel
    {
        public CheckForUpdatesIntervalViewModel(string intervalName, CheckForPribeVoUpdateIntervalDto interval)
        {
            this.Interval = interval;
            this.IntervalName = intervalName;
        }

        public string IntervalName { get; }

        public CheckForPribeVoUpdateIntervalDto Interval { get; }
    }
}
