/*
 * Holds the logs and alarms gathered by one log search, both handed in by the constructor and only
 * read afterwards.
 */
using System.Collections.Generic;
using WindowsClientApi.Common.AlarmHandling;
using WindowsClientApi.Common.LogHandling.Dtos;

namespace Client.Logs.WorkspaceLog.Private
{
    public class LogAlarmResult
    {
        public LogAlarmResult(IList<LogObjectDto> logs, IList<AlarmDto> alarms)
        {
            Logs = logs;
            Alarms = alarms;
        }

        public IList<LogObjectDto> Logs {get ; private set; }

        public IList<AlarmDto> Alarms {get; private set; }
    }
}
