using WindowsClientApi.Common.AlarmHandling;

namespace Client.Application.Alarms;

/// <summary>
/// Notifies the user of alarms arriving.
/// </summary>
public interface IAlarmNotifier
{
    /// <summary>
    /// Displays a notification of a new alarm.
    /// </summary>
    /// <param name="alarm">The alarm.</param>
    void ShowAlarmNotification(AlarmDto alarm);
}
