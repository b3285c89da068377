/*
 * Lists eleven trigger data parameters, numbered implicitly from zero, that offer the time in both
 * UTC and local form.
 */
namespace Client.Common.UI.Controls.TriggerDataInsertion
{
    public enum TriggerDataParameter
    {
        TriggerType,
        SourceId,
        SourceName,
        TimeUtc,
        TimeLocal,
        ServerId,
        DeviceId,
        CameraId,
        CameraSnapshot,
        EventName,
        EventState
    }
}
