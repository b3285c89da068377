/*
 * The AcsOnly counterpart reports both alarm procedures and alarm recordings as supported, which
 * lets those alarm list commands run.
 */
using Telvonex.Core.DependencyInjection;

namespace Client.Logs.WorkspaceLog.Private.UI
{
    [Telvonex.Core.DependencyInjection.AcsOnly]
    public class AcsAlarmListControlParameters : IAlarmListControlParameters
    {
        public bool IsAlarmProcedureSupported => true;
        public bool IsAlarmRecordingSupported => true;
    }
}
