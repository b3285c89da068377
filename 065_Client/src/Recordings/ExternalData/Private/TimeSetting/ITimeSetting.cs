/*
 * Declares a named time setting with display texts, automation and telemetry identifiers, and a
 * UTC start and end.
 */
using System;

namespace Client.Recordings.ExternalData.Private.TimeSetting
{
    internal interface ITimeSetting
    {
        string Name { get; }
        string SelectedName { get; }
        string Tooltip { get; }
        string AutomationId { get; }
        string TelemetryName { get; }
        DateTime StartUtc { get; }
        DateTime EndUtc { get; }
    }
}
