using System;

namespace Telvonex.UI.Telemetry
{
    /// <summary>
    /// One user interaction to report: the element's telemetry name, where it sits, its kind,
    /// what was done to it and an optional extra value.
    /// </summary>
    public class UserInteractionEventArgs : EventArgs
    {
        public UserInteractionEventArgs(string telemetryName, string telemetrySource, string telemetryType, string actionType, string extraValue = null)
        {
            this.TelemetryName = telemetryName;
            this.TelemetrySource = telemetrySource;
            this.TelemetryType = telemetryType;
            this.ActionType = actionType;
            this.ExtraValue = extraValue;
        }

        public string TelemetryName { get; }

        public string TelemetrySource { get; }

        public string TelemetryType { get; }

        public string ActionType { get; }

        public string ExtraValue { get; }
    }
}
