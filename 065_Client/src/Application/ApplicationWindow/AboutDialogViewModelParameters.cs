/*
 * Holds the settings for the about dialog: whether more than one server is connected, whether the
 * dialog closes by itself, and how long it stays up. The licence reminder also carries a licence
 * status and server name. Every property is set only in the constructors, and the licence
 * constructor chains to the basic one without a time, so its display time is always the default.
 */
namespace Client.Application.ApplicationWindow
{
    using System;

    public class AboutDialogViewModelParameters
    {
        private static readonly TimeSpan DefaultDisplayTime = TimeSpan.FromSeconds(5);

        /// <summary>
        /// The display time is optional, so callers that only need the basic dialog pass just the
        /// server flag.
        /// </summary>
        public AboutDialogViewModelParameters(bool isConnectedToMultipleServer, bool isAutoClosingAfterTimeout = false, TimeSpan displayTime = new TimeSpan())
        {
            IsConnectedToMultipleServers = isConnectedToMultipleServer;
            IsAutoClosingAfterTimeout = isAutoClosingAfterTimeout;
            DisplayTime = displayTime;
            // A zero time counts as "not chosen", whether it was omitted or passed as
            // TimeSpan.Zero, and becomes five seconds. For example, new(true, true) gives
            // DisplayTime 00:00:05.
            if(DisplayTime == default(TimeSpan))
            {
                DisplayTime = DefaultDisplayTime;
            }
        }

        /// <summary>
        /// The licence reminder shown after log-on: the server's licence status and name, closing by itself.
        /// </summary>
        public AboutDialogViewModelParameters(WindowsClientApi.Video.Licensing.LicenseStatusDto licenseStatus, bool isConnectedToMultipleServer, string serverName, bool isAutoClosingAfterTimeout)
            : this(isConnectedToMultipleServer, isAutoClosingAfterTimeout)
        {
            LicenseStatus = licenseStatus;
            ServerName = serverName;
        }

        public WindowsClientApi.Video.Licensing.LicenseStatusDto LicenseStatus { get; private set; }

        public string ServerName { get; private set; }

        public bool IsConnectedToMultipleServers { get; private set; }

        public bool IsAutoClosingAfterTimeout { get; private set; }

        public TimeSpan DisplayTime { get; private set; }
    }
}
