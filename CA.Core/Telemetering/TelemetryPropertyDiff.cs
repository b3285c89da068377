namespace CA.Core.Telemetering
{
    /// <summary>
    /// The old and new value of one telemetry property (as text; null for a null value).
    /// </summary>
    public class TelemetryPropertyDiff
    {
        public TelemetryPropertyDiff(string oldValue, string newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public string OldValue { get; }

        public string NewValue { get; }

        public bool IsDifferent => OldValue != NewValue;
    }
}
