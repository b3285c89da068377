/*
 * Configuration of one storage location: type, id, root path, recording directory, an optional
 * MaxUsePercent and an optional DeviceId. MaxUsePercent is uint?, so it is never negative, and
 * both nullable values may be null.
 */
namespace ExternalApi.HealthMonitoringApi.StorageManagement.Dto
{
    public class StorageConfigurationDto
    {
        public StorageConfigurationDto(StorageTypeDto storageType, int storageId, string rootPath, string recordingDirectory, uint? maxUsePercent, int? deviceId)
        {
            StorageType = storageType;
            StorageId = storageId;
            RootPath = rootPath;
            RecordingDirectory = recordingDirectory;
            MaxUsePercent = maxUsePercent;
            DeviceId = deviceId;
        }

        public StorageTypeDto StorageType { get; }
        public int StorageId { get; }
        public string RootPath { get; }
        public string RecordingDirectory { get; }
        public uint? MaxUsePercent { get; }
        public int? DeviceId { get; }
    }
}
