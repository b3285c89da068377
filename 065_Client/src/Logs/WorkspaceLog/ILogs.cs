/*
 * Exposes the audit, event and alarm logs as observable collections, with calls to start listening
 * for log events, either from one server or generally, and to disconnect from them.
 */
using System.Collections.ObjectModel;
using Telvonex.ClientCommunication.Servers;
using Client.Application.Alarms;

namespace Client.Logs.WorkspaceLog
{
    public interface ILogs
    {
        ObservableCollection<LogModel> AuditLog { get; }
        ObservableCollection<LogModel> EventLog { get; }
        ObservableCollection<AlarmModel> AlarmLog { get; }

        void StartListenForLogEvents(ServerId serverId);
        void StartListenForLogEvents();
        void DisconnectLogEvents();
    }
}
