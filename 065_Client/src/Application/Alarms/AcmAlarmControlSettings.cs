/*
 * Alarm control settings registered under the AcmOnly attribute, reporting both alarm procedures
 * and alarm recording as unsupported.
 */
using Client.Application.Alarms.Private.UI;

namespace Client.Application.Alarms
{
    [Telvonex.Core.DependencyInjection.AcmOnly]
    public class AcmAlarmControlSettings : IAlarmControlSettings
    {
        public bool IsAlarmProcedureSupported => false;

        public bool IsAlarmRecordingSupported => false;
    }
}
