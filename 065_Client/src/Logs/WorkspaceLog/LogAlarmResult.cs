/*
 * Pairs a list of log objects with a list of alarms so both can be returned together as one
 * result. The constructor keeps the given list references as they are.
 */
namespace Client.Logs.WorkspaceLog
{
    using System.Collections.Generic;
    using WindowsClientApi.Common.AlarmHandling;
    using WindowsClientApi.Common.LogHandling.Dtos;

    public class LogAlarmResult
    {
        public LogAlarmResult(IList<LogObjectDto> logs, IList<AlarmDto> alarms)
        {
            this.Logs = logs;
            this.Alarms = alarms;
        }

        public IList<LogObjectDto> Logs { get; private set; }

        public IList<AlarmDto> Alarms { get; private set; }
    }
}
