/*
 * Log workspace service over combined log and alarm results that exposes separate audit, event and
 * alarm collections and a live logs mode flag.
 */
using System;
using System.Collections.ObjectModel;
using Telvonex.ClientCommunication.Servers;
using Client.Application.Alarms;
using Client.Common.UI.Controls.DateTimePicker;
using Client.Logs.Private;

namespace Client.Logs.WorkspaceLog.Private
{
    public interface ILogWorkspaceService : ILogBaseService<LogAndAlarmResult>
    {
        event EventHandler<LiveLogsModeChangedEventArgs> LiveLogsModeChanged;

        ObservableCollection<LogModel> AuditLog { get; }
        ObservableCollection<LogModel> EventLog { get; }
        ObservableCollection<AlarmModel> AlarmLog { get; }
        bool IsInLiveLogsMode { get; }

        /// <summary>
        /// Switches live logs mode; the LiveLogsModeChanged event is named for changes to this
        /// mode.
        /// </summary>
        void SetLiveLogsMode(bool isInLiveLogsMode);
    }
}
