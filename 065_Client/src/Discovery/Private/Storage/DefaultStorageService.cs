/*
 * Picks a recording storage for each new camera and counts cameras per storage so that successive
 * picks spread across drives. Initialize must run first to seed the counts from existing recording
 * assignments. GetDefaultStorage then prefers the user's configured storage; otherwise it takes
 * the least-loaded available drive that passes the most checks. Either way it increments that
 * drive's count.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using WindowsClientApi.Video.Recording;
using Client.Configuration.Discovery;

namespace Client.Discovery.Private.Storage
{
    internal class DefaultStorageService : IDefaultStorageService
    {
        private readonly IDefaultCameraConfigurationUserSettings _defaultCameraConfigurationUserSettings;
        private readonly IDictionary<DriveInfoData, int> _camerasPerStorage = new Dictionary<DriveInfoData, int>();

        public DefaultStorageService(IDefaultCameraConfigurationUserSettings defaultCameraConfigurationUserSettings)
        {
            _defaultCameraConfigurationUserSettings = defaultCameraConfigurationUserSettings;
        }

        /// <summary>
        /// Replaces all counts. Each storage starts with the number of recording infos whose
        /// DriveRootPath equals its RootPath. A storage equal to one already added makes Add throw.
        /// </summary>
        public void Initialize(IEnumerable<DriveInfoData> storages, IReadOnlyList<CameraRecordingStorageInfoDto> cameraRecordingStorageInfos)
        {
            _camerasPerStorage.Clear();
            foreach (DriveInfoData storage in storages)
            {
                int numberOfCamerasInStorage = cameraRecordingStorageInfos.Count(i => i.DriveRootPath == storage.RootPath);
                _camerasPerStorage.Add(storage, numberOfCamerasInStorage);
            }
        }

        public DriveInfoData GetDefaultStorage(IDiscoveredDeviceViewModel device)
        {
            if (!string.IsNullOrWhiteSpace(_defaultCameraConfigurationUserSettings.Storage))
            {
                DriveInfoData suggestedDefaultStorage = _camerasPerStorage.FirstOrDefault(p => p.Key.RootPath == _defaultCameraConfigurationUserSettings.Storage).Key;
                if (suggestedDefaultStorage != null)
                {
                    // The configured storage is returned whatever its availability or free space,
                    // as long as it was among the initialized storages.
                    _camerasPerStorage[suggestedDefaultStorage]++;
                    return suggestedDefaultStorage;
                }
            }

            // Only available drives are ranked, fewest assigned cameras first. OrderBy is stable,
            // so ties keep dictionary order.
            List<DriveInfoData> sortedDrives = _camerasPerStorage.Where(s => s.Key.IsAvailable).OrderBy(s => s.Value).Select(p => p.Key).ToList();

            DriveInfoData defaultStorage = sortedDrives.FirstOrDefault(s => !s.IsOSDrive && !s.IsAccountSizeBelowMinimum && !s.IsAvailableSizeBelowMinimum);

            if (defaultStorage == null)
            {
                // The fallbacks relax the checks in turn: first the free-space check, then the
                // OS-drive check, then the least-loaded drive is taken. First throws when no drive
                // is available.
                defaultStorage = sortedDrives.FirstOrDefault(s =>!s.IsAccountSizeBelowMinimum && !s.IsOSDrive) ?? sortedDrives.FirstOrDefault(s => !s.IsAccountSizeBelowMinimum) ?? sortedDrives.First();
            }

            // Counting the pick makes later calls see this drive as fuller. For example, with
            // counts 1 and 2, the first drive is picked and both are now 2.
            _camerasPerStorage[defaultStorage]++;
            return defaultStorage;
        }
    }
}
