/*
 * Builds and manages the recording-drive choices for the camera setup wizard.
 * GetRecordingDrivesAsync merges the server's drives with network drives into drive view models.
 * UpdateInstalledCameras asks the allocator to spread the selected cameras over the selected
 * drives and keeps that allocation in shared state. GetCamerasToInstall later reads that state.
 * AddNetworkShare and UpdateDriveSizes add a drive through a dialog and rescale the size meters.
 */
using Client.Discovery;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.Core.Extensions;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using WindowsClientApi.Video.Recording;

namespace Client.Configuration.Cameras.SetupWizard.Private
{
    internal class ConfigureRecordingService : IConfigureRecordingService
    {
        private readonly IDiskSpaceAllocator diskSpaceAllocator;
        private readonly IRecordingStorageSettingsFacade recordingStorageSettingsFacade;
        private readonly IViewService viewService;
        private readonly Func<DriveViewModelParameters, IDriveViewModel> driveViewModelProvider;
        private readonly Func<IAddNetworkDiskDialogViewModel> networkShareViewModelProvider;
        /// <summary>
        /// Null until UpdateInstalledCameras runs. Its keys are only the selected drives, and each
        /// maps to the cameras allocated to that drive.
        /// </summary>
        private IDictionary<IDriveViewModel, IList<DiscoveredCamera>> diskAllocation;

        public ConfigureRecordingService(IRecordingStorageSettingsFacade recordingStorageSettingsFacade,
            IViewService viewService, IDiskSpaceAllocator diskSpaceAllocator,
            Func<DriveViewModelParameters, IDriveViewModel> driveViewModelProvider,
            Func<IAddNetworkDiskDialogViewModel> networkShareViewModelProvider)
        {
            this.recordingStorageSettingsFacade = recordingStorageSettingsFacade;
            this.viewService = viewService;
            this.diskSpaceAllocator = diskSpaceAllocator;
            this.driveViewModelProvider = driveViewModelProvider;
            this.networkShareViewModelProvider = networkShareViewModelProvider;
        }

        public async Task<IEnumerable<IDriveViewModel>> GetRecordingDrivesAsync(IEnumerable<DriveInfoData> selectedDrives,
            IEnumerable<DriveInfoData> networkDrives, ServerId serverId)
        {
            Parameter.RequiresNotNull(selectedDrives);
            Parameter.RequiresNotNull(networkDrives);

            // Server drives come first, then network drives, and the returned view models keep
            // that order.
            var drives = new List<DriveInfoData>();
            IEnumerable<DriveInfoData> serverDrives;
            try
            {
                IEnumerable<DriveInfoDataDto> serverDrivesDto = await recordingStorageSettingsFacade.GetDrivesAsync(serverId);
                serverDrives = serverDrivesDto.Convert((driveDto) => Converter.Convert(driveDto));
            }
            catch (CommunicationException e)
            {
                //NOTE: Don't stop installation just because it's not possible to add the selected drives from the server. 
                serverDrives = Enumerable.Empty<DriveInfoData>();

                Log.Warn("Failed to get drives. {0}", e);
            }

            drives.AddRange(serverDrives);
            drives.AddRange(networkDrives);

            if (!drives.Any())
            {
                return Enumerable.Empty<IDriveViewModel>();
            }

            // Each view model gets the largest total size so its meter is scaled against it. For
            // drives of 500 and 2000, both receive 2000.
            long largestDriveSize = drives.Max(drive => drive.TotalSize);

            // With no previous selection, the IsSelected flags from the source data are left as
            // they are.
            if (selectedDrives.Any())
            {
                UpdatePreviouslySelectedDrives(selectedDrives, drives);
            }

            return drives.Convert((drive) => ToViewModel(drive, largestDriveSize));
        }

        public void UpdateInstalledCameras(IEnumerable<IDriveViewModel> drives, IEnumerable<DiscoveredCamera> selectedCameras, IEnumerable<CameraRecordingStorageInfoDto> installedCameras)
        {
            Parameter.RequiresNotNull(drives);
            Parameter.RequiresNotNull(selectedCameras);
            Parameter.RequiresNotNull(installedCameras);

            // Only selected drives take part in the allocation. The result is kept for
            // GetCamerasToInstall.
            diskAllocation = diskSpaceAllocator.GetDiskAllocation(drives.Where(drive => drive.IsSelected), selectedCameras, installedCameras);

            foreach (var drive in drives)
            {
                // Existing cameras are matched to a drive by root path. Cameras newly allocated in
                // this wizard are added to that count, so 2 installed plus 3 allocated shows 5.
                var installed = installedCameras.Count(d => d.DriveRootPath == drive.DriveInfoData.RootPath);
                var reserved = 0;
                // Unselected drives are not keys in the allocation, so their reserved count stays
                // 0.
                if (diskAllocation.ContainsKey(drive))
                {
                    reserved = diskAllocation[drive].Count();
                }
                drive.InstalledCameras = installed + reserved;
            }
        }

        public IDriveViewModel AddNetworkShare(IViewModelBase owner)
        {
            Parameter.RequiresNotNull(owner);

            IAddNetworkDiskDialogViewModel viewModel = networkShareViewModelProvider();
            var dialogResult = viewService.ShowDialog<AddNetworkDiskDialog>(owner, viewModel);
            // Only an explicit true from the dialog yields a drive; false or null returns null.
            // The share is scaled against its own size until UpdateDriveSizes rescales all meters.
            return dialogResult == true
                ? ToViewModel(viewModel.DriveInfoData, viewModel.DriveInfoData.TotalSize)
                : null;
        }

        public void UpdateDriveSizes(IEnumerable<IDriveViewModel> drives)
        {
            Parameter.RequiresNotNull(drives);
            // Max throws on an empty sequence, so at least one drive is required.
            Parameter.Requires(drives.Any());

            // Recomputed from the current view models so that an added network share can change
            // the common scale.
            double largestDriveSize = drives.Max(drive => drive.DriveSize);
            drives.ToList().ForEach(drive => drive.UpdateDriveSizeMeterWidth(largestDriveSize));
        }

        public IEnumerable<CameraToInstall> GetCamerasToInstall(TimeSpan? daysToKeepRecordings)
        {
            var cameras = new List<CameraToInstall>();
            // Returns an empty list when no allocation has been made yet.
            if (diskAllocation == null)
            {
                return cameras;
            }

            // Each allocated camera is paired with the drive it was allocated to, and all cameras
            // share the same retention period.
            foreach (IDriveViewModel drive in diskAllocation.Keys)
            {
                IDriveViewModel driveViewModel = drive;
                cameras.AddRange(diskAllocation[drive].Convert(camera => ToCameraToInstall(camera, driveViewModel, daysToKeepRecordings)));
            }
            return cameras;
        }

        private IDriveViewModel ToViewModel(DriveInfoData driveInfoData, long largestDriveSize)
        {
            return driveViewModelProvider(new DriveViewModelParameters(driveInfoData, largestDriveSize));
        }

        private static CameraToInstall ToCameraToInstall(DiscoveredCamera camera, IDriveViewModel drive, TimeSpan? daysToKeepRecordings)
        {
            return new CameraToInstall(camera, drive.DriveInfoData, daysToKeepRecordings);
        }

        private static void UpdatePreviouslySelectedDrives(IEnumerable<DriveInfoData> selectedDrives, IEnumerable<DriveInfoData> drives)
        {
            // Every flag is cleared first. Then a drive is selected again only if its root path
            // matches a previously selected drive, so matching is by path and not by object. Each
            // flag is set on the DriveInfoData objects themselves, so the change reaches the view
            // models built from them afterwards.
            drives.ToList().ForEach(drive => drive.IsSelected = false);

            foreach (var drive in drives)
            {
                if (selectedDrives.Any(selectedDrive => selectedDrive.RootPath == drive.RootPath))
                {
                    drive.IsSelected = true;
                }
            }
        }
    }
}
