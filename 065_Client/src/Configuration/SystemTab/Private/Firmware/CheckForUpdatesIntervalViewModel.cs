/*
 * Pairs a check-for-updates interval DTO with the name shown for it; both are set once in the
 * constructor and are read-only afterwards.
 */
using WindowsClientApi.DeviceHandling.Firmware.Dtos;

namespace Client.Configuration.SystemTab.Private.Firmware
{
    class CheckForUpdatesIntervalViewModel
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
