/*
 * Reports whether alarm procedures and alarm recordings are supported.
 */
namespace Client.Application.Alarms.Private.UI
{
    public interface IAlarmControlSettings
    {
        bool IsAlarmProcedureSupported { get; }
        bool IsAlarmRecordingSupported { get; }
    }
}
