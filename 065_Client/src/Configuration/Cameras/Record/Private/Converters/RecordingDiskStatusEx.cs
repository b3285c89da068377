/*
 * Counts a disk as available unless its status is Missing or RemotelyMissing.
 */
using WindowsClientApi.Video.Recording;

namespace Client.Configuration.Cameras.Record.Private.Converters
{
    internal static class RecordingDiskStatusEx
    {
        public static bool IsAvailable(this RecordingDiskStatus status)
        {
            return status != RecordingDiskStatus.Missing && status != RecordingDiskStatus.RemotelyMissing;
        }
    }
}
