/*
 * Pairs a display name with a CheckForUpgradeIntervalDto value, so a list of choices can show text
 * while the setting keeps the DTO.
 */
using WindowsClientApi.Services.SoftwareUpgradeCheck;

namespace Client.Configuration.ConnectedServices.SoftwareUpgradeCheck
{
    internal class CheckForUpgradeIntervalViewModel
    {
        public CheckForUpgradeIntervalViewModel(string intervalName, CheckForUpgradeIntervalDto interval)
        {
            Interval = interval;
            IntervalName = intervalName;
        }

        public string IntervalName { get; }
        public CheckForUpgradeIntervalDto Interval { get; }
    }
}
