using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.ClientCommunication.Servers;
using Client.Logs.Data;

namespace Client.Application.Alarms;

/// <summary>
/// Interface for generic alarm procedure.
/// </summary>
public interface IAlarm
{
    /// <summary>
    /// Shows the alarm procedure.
    /// </summary>
    /// <param name="owner">The owner <see cref="Window"/></param>
    /// <param name="alarm">The <see cref="AlarmLogModel"/>.</param>
    /// <param name="canAccessRecordings">A value indicating if recordings can be accessed.</param>
    Task ShowAlarmProcedureAsync(Window owner, AlarmLogModel alarm, bool canAccessRecordings);

    /// <summary>
    /// Downloads the alarm procedure.
    /// </summary>
    /// <param name="owner">The owner <see cref="Window"/></param>
    /// <param name="serverId">The server id.</param>
    /// <param name="alarmProcedure">The alarm procedure.</param>
    /// <returns>The path to the alarm procedure.</returns>
    Task<string> DownloadAlarmProcedureAsync(Window owner, ServerId serverId, AlarmProcedure alarmProcedure);

    /// <summary>
    /// Acknowledges the alarm.
    /// </summary>
    /// <param name="owner">The owner <see cref="Window"/></param>
    /// <param name="serverId">The server id.</param>
    /// <param name="alarm">The alarm <see cref="AlarmLogModel"/>.</param>
    /// <returns>A value indicating if the alarm was acknowledged.</returns>
    Task<bool> AcknowledgeAlarmAsync(Window owner, ServerId serverId, AlarmLogModel alarm);

    /// <summary>
    /// Acknowledges the alarms.
    /// </summary>
    /// <param name="owner">The owner <see cref="Window"/></param>
    /// <param name="serverId">The server id.</param>
    /// <param name="alarms">The alarms collection <see cref="IEnumerable{AlarmLogModel}"/>.</param>
    /// <returns>A value indicating if the alarms were acknowledged.</returns>
    Task<bool> AcknowledgeAlarmsAsync(Window owner, ServerId serverId, IEnumerable<AlarmLogModel> alarms);

    /// <summary>
    /// Uploads the alarm procedure.
    /// </summary>
    /// <param name="owner">The owner <see cref="Window"/></param>
    /// <param name="serverId">The server id.</param>
    /// <param name="fileName">The file name.</param>
    /// <param name="filePath">The file path.</param>
    /// <returns>The <see cref="AlarmProcedure"/></returns>
    Task<AlarmProcedure> UploadAlarmProcedureAsync(Window owner, ServerId serverId, string fileName, string filePath);
}
