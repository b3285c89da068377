/*
 * Alarm control settings that report alarm procedures and alarm recording as supported, each as a
 * constant.
 */
using Client.Application.Alarms.Private.UI;

namespace Client.Application.Alarms
{
    [Telvonex.Core.DependencyInjection.AcsOnly]
    public class AcsAlarmControlSettings : IAlarmControlSettings
    {
        public bool IsAlarmProcedureSupported => true;

        public bool IsAlarmRecordingSupported => true;
    }
}
