using System.Collections.Generic;
using Telvonex.UI.Mvvm;
using Client.Application.Alarms.Private.UI;
using Client.Logs.Data;

namespace Client.Application.Alarms;

/// <summary>
/// Interface for <see cref="AlarmLogService"/>.
/// </summary>
public interface IAlarmLogService
{
    /// <summary>
    /// Acknowledges selected alarms.
    /// </summary>
    /// <param name="owner">The view model owner.</param>
    /// <param name="alarmsToAcknowledge">The alarms to acknowledge.</param>
    void AcknowledgeSelectedAlarms(IViewModelBase owner, IEnumerable<AlarmLogItemViewModel> alarmsToAcknowledge);

    /// <summary>
    /// Checks if recordings can be played given the selected alarms.
    /// </summary>
    /// <param name="alarms">The selected alarms.</param>
    /// <returns>True if recordings can be played, otherwise false.</returns>
    bool CanPlayRecordings(IEnumerable<AlarmLogItemViewModel> alarms);

    /// <summary>
    /// Checks if all alarms are acknowledged, except for one alarm type.
    /// That alarm type is considered as not yet existing (used by "Status alarm").
    /// </summary>
    /// <param name="alarms">The selected alarms.</param>
    /// <returns>True if all alarms are acknowledged, except for one alarm type, otherwise false.</returns>
    bool CanAccessLogsOnServer(IEnumerable<AlarmLogItemViewModel> alarms);

    /// <summary>
    /// Raised when the user's combined permissions change, so CanAccessLogsOnAnyServer may give another answer.
    /// </summary>
    event System.EventHandler CanAccessLogsOnAnyServerChanged;

    /// <summary>
    /// True when the user may access the logs on at least one server (the combined permissions).
    /// </summary>
    bool CanAccessLogsOnAnyServer();

    /// <summary>
    /// Checks if the given alarms contain any unacknowledged alarms.
    /// </summary>
    /// <param name="alarms">The selected alarms.</param>
    /// <returns>True if the selected alarms contains unacknowledged alarms, otherwise false.</returns>
    bool HasUnacknowledgedAlarms(IEnumerable<AlarmLogItemViewModel> alarms);
}
