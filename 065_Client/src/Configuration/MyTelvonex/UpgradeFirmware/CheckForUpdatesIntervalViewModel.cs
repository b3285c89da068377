/*
 * Pairs a display name with a check-for-updates interval value, so the interval can be shown in a
 * selection list.
 */
using WindowsClientApi.DeviceHandling.Firmware.Dtos;

namespace Client.Configuration.MyTelvonex.UpgradeFirmware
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
