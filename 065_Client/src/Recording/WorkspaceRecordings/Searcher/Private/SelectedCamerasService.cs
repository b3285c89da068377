/*
 * Keeps the recording-search camera selection in user settings as bare database IDs and turns it
 * back into CameraIds for a server. GetSelectedCameraIds first removes stored IDs whose cameras
 * are no longer in the camera cache, then pairs the rest with the given server. The settings hold
 * no server, so the same ID list is applied to whichever server is passed.
 */
using System.Collections.Generic;
using System.Linq;
using Telvonex.ClientCommunication.Servers;
using Client.Common;
using Client.Common.Cache;
using Client.Common.Cameras.Data;
using Client.Common.Cameras.Process;
using Client.Recording.Settings;

namespace Client.Recording.WorkspaceRecordings.Searcher.Private
{
    public class SelectedCamerasService : ISelectedCamerasService
    {
        private readonly IServerSelectionService serverSelectionService;
        private readonly IRecordingUserSettings recordingUserSettings;
        private readonly ICacheService cacheService;

        public SelectedCamerasService(
            IServerSelectionService serverSelectionService,
            IRecordingUserSettings recordingUserSettings,
            ICacheService cacheService)
        {
            this.serverSelectionService = serverSelectionService;
            this.recordingUserSettings = recordingUserSettings;
            this.cacheService = cacheService;
        }

        public IEnumerable<CameraId> GetSelectedCameraIds(ServerId selectedServer)
        {
            CleanUpSettingsList(selectedServer);

            return recordingUserSettings.SelectedRecordingsSearchCameras
                .Select(cameraId => new CameraId(cameraId, selectedServer)).Evaluate();
        }

        public void UpdateSelection(IEnumerable<CameraId> selectedCameras, ServerId selectedServer)
        {
            // Clearing before adding replaces the stored selection. Only database IDs are kept,
            // and the server part of each CameraId is dropped.
            recordingUserSettings.SelectedRecordingsSearchCameras.Clear();
            var selectedCameraIds = selectedCameras.Select(cameraId => cameraId.DatabaseId).ToList();
            recordingUserSettings.SelectedRecordingsSearchCameras.AddRange(selectedCameraIds);
        }

        private void CleanUpSettingsList(ServerId selectedServer)
        {
            // When the cache lookup yields null, IsCameraRemoved keeps every stored ID.
            var cameraCache = cacheService.TryGetCache<ICameraCache>(serverSelectionService.SelectedServerId);
            recordingUserSettings.SelectedRecordingsSearchCameras.RemoveAll(
                cameraId => IsCameraRemoved(new CameraId(cameraId, selectedServer), cameraCache));
        }

        /// <summary>
        /// An ID counts as removed only when a cache exists and no cached camera matches both its
        /// database ID and server. With settings [3, 7] and a cache holding only camera 3 on that
        /// server, 7 is removed.
        /// </summary>
        private static bool IsCameraRemoved(CameraId cameraId, ICameraCache cameraCache)
        {
            if (cameraCache == null)
            {
                // Without a cache there is no evidence of removal, so the ID is kept.
                return false;
            }

            return !cameraCache.List.Contains(camera => camera.Id == cameraId.DatabaseId && camera.ServerId == cameraId.ServerId);
        }
    }
}
