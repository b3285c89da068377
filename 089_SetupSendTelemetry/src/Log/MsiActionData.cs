/*
 * A changeable record of one named action. The start time is fixed at construction, while stop
 * time, elapsed span and temporary log text are set later by callers.
 */
namespace Setup.SendTelemetry.Log;

using System;

internal class MsiActionData
{
    public MsiActionData(string action, DateTime startDateTime)
    {
        this.Action = action;
        this.StartDateTime = startDateTime;
    }

    public DateTime StartDateTime { get; }

    public DateTime StopDateTime { get; set; }

    public TimeSpan ElapsedTimeInSeconds { get; set; }

    internal string Action { get; }

    internal string TempLog { get; set; }

    public override string ToString()
    {
        return this.Action;
    }
}
