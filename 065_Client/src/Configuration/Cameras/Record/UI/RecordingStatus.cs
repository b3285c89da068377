/*
 * Enumerates four recording states: setup, recording, offline and disabled.
 */
namespace Client.Configuration.Cameras.Record.UI
{
    public enum RecordingStatus
    {
        Setup,
        Recording,
        Offline,
        Disabled,
    }
}
