/*
 * Holds the log entries and alarms fetched for one server, together with that server's id. The
 * lists are stored as given, and nothing here checks them for null.
 */
using System.Collections.Generic;
using Telvonex.ClientCommunication.Servers;

namespace Client.Logs.WorkspaceLog
{
    public class LogAndAlarmResult
    {
        public LogAndAlarmResult(IReadOnlyList<LogModel> logs, IReadOnlyList<Client.Application.Alarms.AlarmModel> alarms, ServerId serverId)
        {
            Logs = logs;
            Alarms = alarms;
            ServerId = serverId;
        }

        public ServerId ServerId { get; }

        public IReadOnlyList<LogModel> Logs { get; }

        public IReadOnlyList<Client.Application.Alarms.AlarmModel> Alarms { get; }
    }
}
