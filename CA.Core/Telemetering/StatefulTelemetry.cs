namespace CA.Core.Telemetering
{
    /// <summary>
    /// The names of the stateful telemetry records: the current state of the system (a setting's current value and
    /// its default) rather than a user's action.
    /// </summary>
    public static class StatefulTelemetry
    {
        public static class Event
        {
            public static class Properties
            {
                public const TelemetryProperty Name = TelemetryProperty.SettingName;

                public const TelemetryProperty Value = TelemetryProperty.Value;

                public const TelemetryProperty DefaultValue = TelemetryProperty.SettingDefaultValue;

                public const TelemetryProperty Group = TelemetryProperty.SettingGroup;
            }

            public static class Category
            {
                public const TelemetryCategory VMSState = TelemetryCategory.VMSState;
            }
        }
    }
}
