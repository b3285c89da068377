/*
 * Configuration of one camera: integer id, name, retention time, recording type, storage id, added
 * timestamp and enabled flag. RetentionTime and StorageId are nullable, so null is distinct from
 * zero, and the timestamp stays an unparsed string.
 */
namespace ExternalApi.HealthMonitoringApi.Devices.Dto
{
    public class CameraConfigurationDto
    {
        public CameraConfigurationDto(
            int cameraId,
            string name,
            int? retentionTime,
            ConfiguredRecordingTypeDto recordingType,
            int? storageId,
            string addedTimestamp,
            bool isEnabled)
        {
            CameraId = cameraId;
            Name = name;
            RetentionTime = retentionTime;
            RecordingType = recordingType;
            StorageId = storageId;
            AddedTimestamp = addedTimestamp;
            IsEnabled = isEnabled;
        }

        public int CameraId { get; }
        public string Name { get; }
        public int? RetentionTime { get; }
        public ConfiguredRecordingTypeDto RecordingType { get; }
        public int? StorageId { get; }
        public string AddedTimestamp { get; }
        public bool IsEnabled { get; }
    }
}
