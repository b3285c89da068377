namespace Client.Application.ApplicationWindow
{
    using System;

    public class AboutDialogViewModelParameters
    {
        private static readonly TimeSpan DefaultDisplayTime = TimeSpan.FromSeconds(5);

        /// <summary>
        /// A zero display time, which is also the default argument, counts as unset and becomes 5
        /// seconds. An explicit zero can therefore never be requested.
        /// </summary>
        public AboutDialogViewModelParameters(bool isConnectedToMultipleServer, bool isAutoClosingAfterTimeout = false, TimeSpan displayTime = new TimeSpan())
        {
            IsConnectedToMultipleServers = isConnectedToMultipleServer;
            IsAutoClosingAfterTimeout = isAutoClosingAfterTimeout;
            DisplayTime = displayTime;
            if(DisplayTime == default(TimeSpan))
            {
                DisplayTime = DefaultDisplayTime;
            }
        }

        public bool IsConnectedToMultipleServers { get; private set; }

        public bool IsAutoClosingAfterTimeout { get; private set; }

        public TimeSpan DisplayTime { get; private set; }
    }
}
