namespace Client.Logs.Private;

using Client.Application.Alarms;
using System;

/// <summary>
/// Alarm event arguments
/// </summary>
public class AlarmEventArgs : EventArgs
{
    /// <summary>
    /// Wraps the given alarm model; the property is set only here.
    /// </summary>
    public AlarmEventArgs(AlarmModel alarm)
    {
        Alarm = alarm;
    }

    /// <summary>
    /// The alarm
    /// </summary>
    public AlarmModel Alarm { get; private set; }
}
