/*
 * Recording state of one camera. It holds the oldest and latest recording timestamps and a
 * removed-recording stop timestamp, all as strings, plus RecordingsSize. Being ulong?, the size
 * can be null, which is distinct from zero, and it can never be negative.
 */
namespace ExternalApi.HealthMonitoringApi.Devices.Dto
{
    public class CameraStateDto
    {
        public CameraStateDto(
            int cameraId,
            string oldestRecordingTimestamp,
            string latestRecordingTimestamp,
            ulong? recordingsSize,
            string removedRecordingStopTimestamp)
        {
            CameraId = cameraId;
            OldestRecordingTimestamp = oldestRecordingTimestamp;
            LatestRecordingTimestamp = latestRecordingTimestamp;
            RecordingsSize = recordingsSize;
            RemovedRecordingStopTimestamp = removedRecordingStopTimestamp;
        }

        public int CameraId { get; }
        public string OldestRecordingTimestamp { get; }
        public string LatestRecordingTimestamp { get; }
        public ulong? RecordingsSize { get; }
        public string RemovedRecordingStopTimestamp { get; }
    }
}
