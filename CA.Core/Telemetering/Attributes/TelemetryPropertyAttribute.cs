using System;

namespace CA.Core.Telemetering.Attributes
{
    /// <summary>
    /// Marks a property whose value is sent with a telemetry event, under <see cref="Name"/>.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class TelemetryPropertyAttribute : Attribute
    {
        public TelemetryPropertyAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
