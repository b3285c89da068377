/*
 * Pairs an upgrade-check interval DTO with the name shown for it; both are set once in the
 * constructor and are read-only from outside.
 */
using WindowsClientApi.Services.ProgramUpgradeCheck;

namespace Client.Configuration.MyTelvonex.ProgramUpgradeCheck
{
    internal class CheckForUpgradeIntervalViewModel
    {
        public CheckForUpgradeIntervalViewModel(string intervalName, CheckForUpgradeIntervalDto interval)
        {
            Interval = interval;
            IntervalName = intervalName;
        }

        public string IntervalName { get; private set; }

        public CheckForUpgradeIntervalDto Interval { get; private set; }
    }
}
