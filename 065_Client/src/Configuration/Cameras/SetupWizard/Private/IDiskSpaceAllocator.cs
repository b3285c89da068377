/*
 * Maps drives to lists of discovered cameras, given the drives, the cameras to place and the
 * cameras already installed.
 */
namespace Client.Configuration.Cameras.SetupWizard.Private
{
    using System.Collections.Generic;
    using WindowsClientApi.Video.Recording;

    public interface IDiskSpaceAllocator
    {
        IDictionary<IDriveViewModel, IList<DiscoveredCamera>> GetDiskAllocation(
            IEnumerable<IDriveViewModel> drives,
            IEnumerable<DiscoveredCamera> cameras,
            IEnumerable<CameraRecordingStorageInfoDto> installedCameras);
    }
}
