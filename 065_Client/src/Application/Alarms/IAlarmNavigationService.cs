using System.Collections.Generic;
using Client.Logs.Data;

namespace Client.Application.Alarms;

/// <summary>
/// Interface for navigation service.
/// </summary>
public interface IAlarmNavigationService
{
    /// <summary>
    /// Try to navigate from selected alarms to a navigatable component for selected alarms.
    /// </summary>
    /// <param name="selectedAlarms">The selected alarms.</param>
    /// <returns>Return true if able to naigate to alarm related component else return false.</returns>
    bool TryNavigateFromAlarms(IList<AlarmLogModel> selectedAlarms);
}
