using System.Collections.Generic;
using Client.Management.RestorePoint.RestoreWizard;
using Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList;
using WindowsClientApi.DeviceHandling.RestorePoint.Dtos;

namespace Client.Management.RestorePoint.Private
{
    /// <summary>
    /// Prepares restore point groups for display.
    /// </summary>
    public interface IRestorePointGroupFilterService
    {
        /// <summary>
        /// Groups restore point items across restore points, displaying each item once, 
        /// the latest version, and including all restore points for each item.
        /// </summary>
        /// <remarks>Assumes that restore point list is sorted in descending date order.</remarks>
        IEnumerable<RestorePointGroupViewModel> Merge(IEnumerable<RestorePointGroupViewModel> restorePointGroups);

        /// <summary>
        /// Converts DTOs to view models with the device list given, and drops groups that end up
        /// empty.
        /// </summary>
        IEnumerable<RestorePointGroupViewModel> ConvertAndRemoveEmptyGroups(
            IEnumerable<RestorePointGroupDto> restorePointGroupDtos,
            IEnumerable<DeviceViewModel> devices);
    }
}
