namespace Setup.SendTelemetry.Log;

using System;

/// <summary>
/// An installer action that ended with the fatal return value 3.
/// </summary>
internal class MsiErrorData
{
    public MsiErrorData(string action, DateTime startDateTime, DateTime stopDateTime)
    {
        this.Action = action;
        this.StartDateTime = startDateTime;
        this.StopDateTime = stopDateTime;
    }

    public string Action { get; }

    public DateTime StartDateTime { get; }

    public DateTime StopDateTime { get; }
}
