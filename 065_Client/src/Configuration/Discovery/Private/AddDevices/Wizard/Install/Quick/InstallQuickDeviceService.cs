/*
 * Installs discovered cameras on a server's recording storages, and adds other discovered devices,
 * through the camera installation and device facades. For cameras, it looks up a preferred storage
 * for each camera and submits one installation batch. It then waits while per-camera results
 * arrive through a callback into a shared list, and polls until every camera has reported or the
 * server signals an unexpected finish. Cameras rejected because their preferred storage reached
 * its video source limit are resubmitted on their default storage when that differs. A storage
 * full alarm is sent per abandoned storage, and the retry results replace the failed ones. The
 * result list, completion flag and error result are per instance and reset at the start of each
 * pass, so overlapping calls on one instance would share them.
 */
using WindowsClientApi.Video.CameraInstallation;
using CA.Core.Remoting;
using Client.Configuration.Cameras.Record.Process.Storage;
using Client.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Telvonex.ClientCommunication.Servers;
using Telvonex.ClientCommunication;
using WindowsClientApi.DeviceHandling.Devices;
using WindowsClientApi.Services.StorageManagement.StorageIdentification;
using WindowsClientApi.Video.CameraInstallation;

namespace Client.Configuration.Discovery.Private.AddDevices.Wizard.Install.Quick
{
    internal class InstallQuickDeviceService : IInstallQuickDeviceService
    {
        private readonly IRecordingStorageService recordingStorageService;
        private readonly ICameraInstallationFacade cameraInstallationFacade;
        private readonly IDeviceFacade deviceFacade;
        /// <summary>
        /// Receives the per-camera results of the current installation pass from the callback; it
        /// is also the lock object that guards isInstallationComplete and installationResult.
        /// </summary>
        private readonly IList<CameraInstallationResultDto> installedCameras = new List<CameraInstallationResultDto>();
        /// <summary>
        /// Set to an error by the callback when the installation finishes unexpectedly;
        /// InstallCamerasAsync returns it unchanged if it is set after either pass, and otherwise
        /// stores the final converted result here.
        /// </summary>
        private InstallationResult installationResult;
        /// <summary>
        /// Lets the polling loop stop before every camera has reported, which happens once the
        /// installation has finished unexpectedly.
        /// </summary>
        private bool isInstallationComplete;

        public InstallQuickDeviceService(
            ICameraInstallationFacade cameraInstallationFacade,
            IDeviceFacade deviceFacade,
            IRecordingStorageService recordingStorageService)
        {
            this.cameraInstallationFacade = cameraInstallationFacade;
            this.deviceFacade = deviceFacade;
            this.recordingStorageService = recordingStorageService;
        }

        public async Task<InstallationResult> InstallCamerasAsync(
            ServerId serverId,
            IReadOnlyList<IDiscoveredDeviceViewModel> cameras,
            CancellationToken ct)
        {
            // Cleared so that an error left over from an earlier call cannot short-circuit this
            // one.
            installationResult = null;

            // The preferred storage map returned for these identifiers is keyed by the same Guids,
            // which is how each camera later finds its storage.
            var cameraIdentifiers = cameras.Select(camera => camera.Device.DeviceIdentifier).ToArray();

            var storagesDictionary = await TryGetPreferredStoragesAsync(
                serverId,
                cameraIdentifiers,
                ct);

            // A failed fetch (null) and an empty map both end here with the storage error, before
            // any camera is submitted.
            if (storagesDictionary == null || !storagesDictionary.Any())
            {
                return new InstallationResult(Resources.SetupWizard_ErrorReason_Storages);
            }

            var installationResults = await InstallCamerasOnStoragesAsync(
                serverId,
                cameras,
                storagesDictionary,
                ct);

            // An unexpected finish in the first pass is returned at once, with no retry on default
            // storages.
            if (installationResult != null)
            {
                return installationResult;
            }

            // Only cameras that failed for lack of room on their preferred storage are
            // resubmitted; all other results pass through unchanged.
            installationResults = await RetryOnDefaultStorageAsync(
                serverId,
                cameras,
                storagesDictionary,
                installationResults,
                ct);

            if (installationResult != null)
            {
                return installationResult;
            }

            installationResult = Converter.ToInstallationResult(installationResults.ToList());
            return installationResult;
        }

        public async Task<IEnumerable<AddDeviceResultDto>> InstallDevicesAsync(
            IReadOnlyList<IDiscoveredDeviceViewModel> devices,
            CancellationToken ct)
        {
            // An empty list returns an empty result without calling the device facade.
            if (!devices.Any())
            {
                return new List<AddDeviceResultDto>();
            }

            // Passwords are cached before installing. A failure is logged and skipped, so it stops
            // neither the other recorders nor the installation itself.
            foreach (var telvonexRecorder in devices.Where(device => !string.IsNullOrEmpty(device.TelvonexRecorderEncryptionPassword)))
            {
                Log.Debug(
                    $"Caching encryption password for '{telvonexRecorder.Device}' ({telvonexRecorder.Device.DeviceConnection.IpAddress})");

                try
                {
                    await deviceFacade.CacheTelvonexRecorderEncryptionPasswordAsync(
                        telvonexRecorder.Device.ServerId,
                        telvonexRecorder.Device.DeviceConnection.IpAddress,
                        telvonexRecorder.TelvonexRecorderEncryptionPassword);
                }
                catch (Exception e) when (e.IsNotFatal())
                {
                    Log.Warn(
                        $"Failed to cache encryption password for '{telvonexRecorder.Device}' ({telvonexRecorder.Device.DeviceConnection.IpAddress}): {e}");
                }
            }

            var deviceToInstall = Converter.ToDeviceToInstallDtos(devices);
            var result =
                await deviceFacade.InstallDevicesAsync(deviceToInstall, ct);

            return result;
        }

        private async Task<IReadOnlyList<CameraInstallationResultDto>> InstallCamerasOnStoragesAsync(
            ServerId serverId,
            IReadOnlyList<IDiscoveredDeviceViewModel> cameras,
            IReadOnlyDictionary<Guid, StorageIdentityDto> storages,
            CancellationToken ct)
        {
            // Reset under the lock because the retry pass reuses this list; the first pass's
            // results survive only in the caller's installationResults.
            lock (installedCameras)
            {
                isInstallationComplete = false;
                installedCameras.Clear();
            }

            // A camera missing from the storage map matches no entry, so FirstOrDefault yields a
            // default pair and the camera is sent with a null storage. Each camera gets a
            // recording profile with a single streaming-only stream entry.
            var camerasToInstall = cameras
                .Select(camera => Converter.ToCameraToInstallDto(
                    camera,
                    storages.FirstOrDefault(k => k.Key == camera.Device.DeviceIdentifier).Value,
                    null,
                    new RecordingProfileParametersDto(camera.Device.ServerId, new List<StreamingProfileParametersDto>
                    {
                        new StreamingProfileParametersDto(RecordingTypeDto.StreamingOnlyCamera, null, null, null, null, null)
                    }), string.Empty))
                .ToList();

            // Progress reports are accepted but ignored.
            var progressCallback = new RemotePartialResult<double>(d => { });

            // Each camera's outcome is delivered to OnCameraInstallationCompleted, which fills
            // installedCameras.
            var cameraInstallationCallback =
                new RemotePartialResult<InstallationResultDto>(OnCameraInstallationCompleted);

            await cameraInstallationFacade
                .InstallCamerasAsync(
                    serverId,
                    new Dictionary<string, WindowsClientApi.Services.Schedules.Dtos.ScheduleDto>(), 
                    camerasToInstall,
                    Resources.Views_New_GridViewFrameName,
                    progressCallback.ToRemoteResult(),
                    cameraInstallationCallback.ToRemoteResultUI(),
                    ct);

            // Polls every two seconds until the result count reaches the camera count or the
            // completion flag is set; cancellation is the only other way out. For example, with 3
            // cameras and 2 results so far, the loop keeps waiting until a third result arrives or
            // an unexpected finish sets the flag.
            await Task.Run(async () =>
            {
                while (installedCameras.Count < cameras.Count && !isInstallationComplete)
                {
                    await Task.Delay(TimeSpan.FromSeconds(2), ct);
                }
            }, ct);

            ct.ThrowIfCancellationRequested();

            lock (installedCameras)
            {
                // Copied under the lock so that later callbacks or the next pass's Clear cannot
                // change the returned list.
                return installedCameras.ToList();
            }
        }

        /// <summary>
        /// Retries the cameras that failed because their preferred storage had no room for more video sources
        /// on the default recording storage, and merges the retry results into the installation results.
        /// </summary>
        private async Task<IReadOnlyList<CameraInstallationResultDto>> RetryOnDefaultStorageAsync(
            ServerId serverId,
            IReadOnlyList<IDiscoveredDeviceViewModel> cameras,
            IReadOnlyDictionary<Guid, StorageIdentityDto> preferredStorages,
            IReadOnlyList<CameraInstallationResultDto> installationResults,
            CancellationToken ct)
        {
            // Tokens are compared ignoring case; results with no add result or an empty token
            // cannot be matched back to a camera and are dropped here.
            var videoViewTokensToRetry = new HashSet<string>(
                installationResults
                    .Where(HasStorageNoRoomForMoreVideoSources)
                    .Select(result => result.AddCameraResultDto?.VideoViewToken)
                    .Where(token => !string.IsNullOrEmpty(token)),
                StringComparer.OrdinalIgnoreCase);

            if (videoViewTokensToRetry.Count == 0)
            {
                return installationResults;
            }

            var camerasToRetry = cameras
                .Where(camera => videoViewTokensToRetry.Contains(camera.Device.VideoViewToken))
                .ToList();

            if (camerasToRetry.Count == 0)
            {
                return installationResults;
            }

            // If the default storage lookup fails, the first-pass results are returned as they
            // are.
            var defaultStorages = await TryGetDefaultStoragesAsync(
                serverId,
                camerasToRetry.Select(camera => camera.Device.DeviceIdentifier).ToArray(),
                ct);

            if (defaultStorages == null)
            {
                return installationResults;
            }

            // A camera whose default storage is the same as its preferred one is not retried,
            // because it would only hit the same full storage again.
            camerasToRetry = camerasToRetry
                .Where(camera => IsOtherStorage(preferredStorages, defaultStorages, camera))
                .ToList();

            if (camerasToRetry.Count == 0)
            {
                return installationResults;
            }

            Log.Info($"Retrying installation of {camerasToRetry.Count} camera(s) on the default recording storage.");

            // A callback error during this pass sets installationResult, which the caller checks
            // after this method returns.
            var retryResults = await InstallCamerasOnStoragesAsync(
                serverId,
                camerasToRetry,
                defaultStorages,
                ct);

            // Only cameras that actually succeeded on the default storage count as moved and
            // trigger an alarm for their preferred storage.
            var movedVideoViewTokens = new HashSet<string>(
                retryResults
                    .Where(result =>
                        result.AddCameraResultDto != null &&
                        result.AddCameraResultDto.Result == DeviceOperationResult.Success)
                    .Select(result => result.AddCameraResultDto.VideoViewToken)
                    .Where(token => !string.IsNullOrEmpty(token)),
                StringComparer.OrdinalIgnoreCase);

            await TrySendRecordingStorageFullAlarmAsync(serverId, preferredStorages, camerasToRetry.Where(camera => movedVideoViewTokens.Contains(camera.Device.VideoViewToken)).ToList(), ct);

            var retriedVideoViewTokens = new HashSet<string>(
                camerasToRetry.Select(camera => camera.Device.VideoViewToken),
                StringComparer.OrdinalIgnoreCase);

            // Every original result of a retried camera is removed, whatever its outcome, and the
            // retry results are appended. For example, 5 results with 2 cameras retried and 2
            // retry results give 3 + 2 = 5. A result without an add result maps to the empty
            // string, which is never in the retried set, so it is kept.
            return installationResults
                .Where(result => !retriedVideoViewTokens.Contains(result.AddCameraResultDto?.VideoViewToken ?? string.Empty))
                .Concat(retryResults)
                .ToList();
        }

        /// <summary>
        /// Sends a recording storage full alarm for each preferred storage whose cameras
        /// had to be installed on the default storage instead.
        /// </summary>
        private async Task TrySendRecordingStorageFullAlarmAsync(
            ServerId serverId,
            IReadOnlyDictionary<Guid, StorageIdentityDto> preferredStorages,
            IReadOnlyList<IDiscoveredDeviceViewModel> movedCameras,
            CancellationToken ct)
        {
            // Groups moved cameras by their preferred storage's identity, so cameras that share a
            // storage produce one alarm carrying their count. For example, two cameras from one
            // NAS and one from a local disk give two alarms with counts 2 and 1. Cameras with no
            // preferred entry are left out.
            var fullStorages = movedCameras
                .Where(camera => preferredStorages.ContainsKey(camera.Device.DeviceIdentifier))
                .GroupBy(
                    camera => preferredStorages[camera.Device.DeviceIdentifier],
                    StorageIdentityComparer.Instance);

            foreach (var fullStorage in fullStorages)
            {
                // The display name is what the alarm carries, so a storage without one is skipped.
                if (fullStorage.Key == null || string.IsNullOrWhiteSpace(fullStorage.Key.DisplayName))
                {
                    continue;
                }

                try
                {
                    await cameraInstallationFacade.SendRecordingStorageFullAlarmAsync(
                        serverId,
                        fullStorage.Key.DisplayName,
                        fullStorage.Count(),
                        ct);
                }
                catch (Exception e) when (e.IsNotFatal())
                {
                    // A failed alarm is logged and the remaining storages are still processed.
                    Log.Warn(
                        $"Could not send alarm for the full recording storage {fullStorage.Key.DisplayName}: {e}");
                }
            }
        }

        private static bool HasStorageNoRoomForMoreVideoSources(CameraInstallationResultDto result)
        {
            // Both checks are null-safe, so either the add result code or the installation error
            // flag alone marks the camera for retry.
            return result.AddCameraResultDto?.Result ==
                   DeviceOperationResult.MaxVideoSourcesReached
                   ||
                   result.InstallationErrorCodes?.MaxVideoSourcesReached == true;
        }

        /// <summary>
        /// True only when the default storage is known and differs from the preferred storage of the camera.
        /// </summary>
        private static bool IsOtherStorage(
            IReadOnlyDictionary<Guid, StorageIdentityDto> preferredStorages,
            IReadOnlyDictionary<Guid, StorageIdentityDto> defaultStorages,
            IDiscoveredDeviceViewModel camera)
        {
            if (!defaultStorages.TryGetValue(camera.Device.DeviceIdentifier, out var defaultStorage))
            {
                return false;
            }

            if (defaultStorage == null)
            {
                return false;
            }

            // A camera with no preferred entry, or a null one, counts as being on another storage
            // and is retried.
            if (preferredStorages.TryGetValue(camera.Device.DeviceIdentifier, out var preferredStorage) &&
                preferredStorage != null &&
                StorageIdentityComparer.Instance.Equals(preferredStorage, defaultStorage))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Treats two storage identities as equal by kind. Recorders match by DeviceId, while local
        /// disks and NAS shares match by root path ignoring case. Different kinds never match, and
        /// neither do instances of any other type unless they are the same reference. It is used
        /// both for grouping alarms and in IsOtherStorage.
        /// </summary>
        private sealed class StorageIdentityComparer : IEqualityComparer<StorageIdentityDto>
        {
            public static readonly StorageIdentityComparer Instance = new StorageIdentityComparer();

            public bool Equals(StorageIdentityDto x, StorageIdentityDto y)
            {
                if (ReferenceEquals(x, y))
                {
                    return true;
                }
                if (x is null || y is null)
                {
                    return false;
                }
                switch (x)
                {
                    case TelvonexRecorderIdentityDto telvonexRecorder:
                        return y is TelvonexRecorderIdentityDto otherTelvonexRecorder && telvonexRecorder.DeviceId == otherTelvonexRecorder.DeviceId;
                    case LocalDiskIdentityDto localDisk:
                        return y is LocalDiskIdentityDto otherLocalDisk && ArePathsEqual(localDisk.RootPath, otherLocalDisk.RootPath);
                    case NasIdentityDto nas:
                        return y is NasIdentityDto otherNas && ArePathsEqual(nas.RootPath, otherNas.RootPath);
                    default:
                        return false;
                }
            }

            /// <summary>
            /// Hashes the same fields that Equals compares, so equal identities always share a
            /// hash; every other type hashes to 0, which is allowed because such identities only
            /// ever match themselves.
            /// </summary>
            public int GetHashCode(StorageIdentityDto obj)
            {
                switch (obj)
                {
                    case TelvonexRecorderIdentityDto telvonexRecorder:
                        return telvonexRecorder.DeviceId?.GetHashCode() ?? 0;
                    case LocalDiskIdentityDto localDisk:
                        return GetPathHashCode(localDisk.RootPath);
                    case NasIdentityDto nas:
                        return GetPathHashCode(nas.RootPath);
                    default:
                        return 0;
                }
            }

            private static bool ArePathsEqual(string path, string otherPath) =>
                string.Equals(path, otherPath, StringComparison.OrdinalIgnoreCase);

            /// <summary>
            /// A null path hashes to 0, consistent with two null paths comparing equal in
            /// ArePathsEqual.
            /// </summary>
            private static int GetPathHashCode(string path) =>
                path is not null ? StringComparer.OrdinalIgnoreCase.GetHashCode(path) : 0;
        }

        private async Task<IReadOnlyDictionary<Guid, StorageIdentityDto>> TryGetPreferredStoragesAsync(
            ServerId serverId,
            IReadOnlyList<Guid> camerasToInstall,
            CancellationToken ct)
        {
            // Failures are logged and turned into null, which InstallCamerasAsync reports as the
            // storage error.
            try
            {
                return await recordingStorageService.GetPreferredRecordingStorageAsync(
                    serverId, camerasToInstall, ct);
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn($"Could not fetch storages: {e}");
                return null;
            }
        }

        private async Task<IReadOnlyDictionary<Guid, StorageIdentityDto>> TryGetDefaultStoragesAsync(
            ServerId serverId,
            IReadOnlyList<Guid> camerasToInstall,
            CancellationToken ct)
        {
            // A null result here makes RetryOnDefaultStorageAsync keep the first-pass results.
            try
            {
                return await recordingStorageService.GetDefaultRecordingStorageAsync(
                    serverId, camerasToInstall, ct);
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn($"Could not fetch default storages: {e}");
                return null;
            }
        }

        /// <summary>
        /// Runs once per reported camera. It takes the lock because it writes the state that the
        /// polling loop and InstallCamerasOnStoragesAsync read.
        /// </summary>
        private void OnCameraInstallationCompleted(InstallationResultDto installationResultDto)
        {
            lock (installedCameras)
            {
                // An unexpected finish records the unknown-error result and sets the flag, so the
                // waiting loop stops without all results.
                if (installationResultDto.IsInstallationUnexpectedlyFinished)
                {
                    installationResult = new InstallationResult(Resources.SetupWizard_ErrorReason_Unknown);
                    isInstallationComplete = true;
                    return;
                }

                // A report without a camera result is ignored and does not count towards the
                // expected total.
                if (installationResultDto.CameraInstallationResultDto != null)
                {
                    installedCameras.Add(installationResultDto.CameraInstallationResultDto);
                }
            }
        }
    }
}
