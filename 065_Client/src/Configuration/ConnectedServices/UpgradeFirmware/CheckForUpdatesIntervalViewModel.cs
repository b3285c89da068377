using WindowsClientApi.DeviceHandling.Firmware.Dtos;

namespace Client.Configuration.ConnectedServices.UpgradeFirmware
{
    /// <summary>
    /// Pairs a display name with an interval DTO. Only the constructor assigns them, so both stay
    /// fixed afterwards.
    /// </summary>
    internal class CheckForUpdatesIntervalViewModel
    {

        #region Constructors

        /// <summary>
        /// Creates a new instance of <see cref="CheckForUpdatesIntervalViewModel"/> class.
        /// </summary>
        /// <param name="intervalName">The Selectable name of the timing interval.</param>
        /// <param name="interval">The <see cref="CheckForUpdatesIntervalDto"/> defining the interval.</param>
        public CheckForUpdatesIntervalViewModel(string intervalName, CheckForUpdatesIntervalDto interval)
        {
            // Neither argument is checked for null, and both are stored as given.
            this.Interval = interval;
            this.IntervalName = intervalName;
        }
        #endregion

        /// <summary>
        /// Gets the Selectable name of the timing interval.
        /// </summary>
        public string IntervalName { private set; get; }

        /// <summary>
        /// Gets the <see cref="CheckForUpdatesIntervalDto"/> defining the interval.
        /// </summary>
        public CheckForUpdatesIntervalDto Interval { private set; get; }

    }
}
