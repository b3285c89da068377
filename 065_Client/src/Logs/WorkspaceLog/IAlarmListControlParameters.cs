/*
 * Flags that tell an alarm list control which alarm features are supported.
 */
namespace Client.Logs.WorkspaceLog
{
    public interface IAlarmListControlParameters
    {
        bool IsAlarmProcedureSupported { get; }
        bool IsAlarmRecordingSupported { get; }
    }
}
