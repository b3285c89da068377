using WindowsClientApi.Common.AlarmHandling;

namespace Client.Application.Alarms;

/// <summary>
/// Interface for the alarm help service.
/// </summary>
public interface IAlarmHelpService
{
    /// <summary>
    /// Gets the help topic for an alarm type.
    /// </summary>
    /// <param name="alarmType">The alarm type.</param>
    /// <returns>The help topic.</returns>
    string GetHelpTopic(AlarmType alarmType);

    /// <summary>
    /// Gets if a help topic exists.
    /// </summary>
    /// <param name="alarmType">The alarm type.</param>
    /// <returns>If the help topic exists.</returns>
    bool HasHelpTopic(AlarmType alarmType);
}
