namespace Client.Common.Settings
{
    using System;

    /// <summary>
    /// Marks a settings property whose current value telemetry reports, under the given name and with
    /// the default it is compared to.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class TelemetrySettingsPropertyAttribute : Attribute
    {
        public TelemetrySettingsPropertyAttribute(string telemetryName, object defaultValue)
        {
            TelemetryName = telemetryName;
            DefaultValue = defaultValue;
        }

        public string TelemetryName { get; }

        public object DefaultValue { get; }
    }
}
