namespace Client.Discovery.Private.Storage
{
    using System.Collections.Generic;
    using WindowsClientApi.Video.Recording;

    /// <summary>
    /// What callers use of <see cref="DefaultStorageService"/>.
    /// </summary>
    internal interface IDefaultStorageService
    {
        void Initialize(IEnumerable<DriveInfoData> storages, IReadOnlyList<CameraRecordingStorageInfoDto> cameraRecordingStorageInfos);

        DriveInfoData GetDefaultStorage(IDiscoveredDeviceViewModel device);
    }
}
