/*
 * Marked AcmOnly, this tells the alarm list that neither alarm procedures nor alarm recordings are
 * supported.
 */
using Telvonex.Core.DependencyInjection;

namespace Client.Logs.WorkspaceLog.Private.UI
{
    [Telvonex.Core.DependencyInjection.AcmOnly]
    public class AcmAlarmListControlParameters : IAlarmListControlParameters
    {
        public bool IsAlarmProcedureSupported => false;
        public bool IsAlarmRecordingSupported => false;
    }
}
