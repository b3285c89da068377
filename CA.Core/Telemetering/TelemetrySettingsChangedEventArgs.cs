using System;

namespace CA.Core.Telemetering
{
    /// <summary>
    /// The user changed whether anonymous usage data may be shared.
    /// </summary>
    public class TelemetrySettingsChangedEventArgs : EventArgs
    {
        public TelemetrySettingsChangedEventArgs(bool canShareAnonymousData)
        {
            CanShareAnonymousData = canShareAnonymousData;
        }

        public bool CanShareAnonymousData { get; }
    }
}
