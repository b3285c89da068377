/*
 * Pairs a display name with an upgrade-check interval value, so a list can show the name while the
 * selected item carries the interval.
 */
namespace Client.Configuration.SolmeBex.SoftwareUpgradeCheck
{
    using WindowsClientApi.Services.SoftwareUpgradeCheck;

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
