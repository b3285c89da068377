/*
 * Pairs a display name with a firmware update-check interval value. Both are set once in the
 * constructor, and the shown code never changes them afterwards.
 */
using WindowsClientApi.DeviceHandling.Firmware.Dtos;

namespace Client.Configuration.Application.UpgradeFirmwareSettings
{
    internal class CheckForUpdatesIntervalViewModel
    {
        public CheckForUpdatesIntervalViewModel(string intervalName, CheckForUpdatesIntervalDto interval)
        {
            Interval = interval;
            IntervalName = intervalName;
        }

        public string IntervalName { get; private set; }

        public CheckForUpdatesIntervalDto Interval { get; private set; }
    }
}
