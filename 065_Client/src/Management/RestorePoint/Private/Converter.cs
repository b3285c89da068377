/*
 * Static mappings from restore point DTOs to view models. A group becomes a group view model whose
 * restore points are each paired with their device from the supplied device list. The group's
 * description is chosen by group type. A parameter item is converted by copying the DTO's fields
 * into a RestorePointItemViewModel.
 */
using System.Collections.Generic;
using WindowsClientApi.DeviceHandling.RestorePoint.Dtos;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Client.Management.RestorePoint.RestoreWizard;
using Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList;

namespace Client.Management.RestorePoint.Private
{
    public static class Converter
    {
        public static IEnumerable<RestorePointGroupViewModel> ToViewModels(IEnumerable<RestorePointGroupDto> restorePointGroupDtos, IEnumerable<DeviceViewModel> devices)
        {
            return restorePointGroupDtos.Convert(restorePointGroupDto => ToViewModel(restorePointGroupDto, devices));
        }

        public static IList<RestorePointItemViewModel> ToItemViewModels(IEnumerable<RestorePointItemDto> items)
        {
            // ToList materializes the items, so the returned list holds fixed view model instances
            // rather than a lazy query.
            return items.Select(ToItemViewModel).ToList();
        }

        public static RestorePointItemViewModel ToItemViewModel(RestorePointItemDto dto)
        {
            return new RestorePointItemViewModel(dto.Id, dto.Name, dto.ItemType, dto.Value, dto.CurrentValue, dto.IsRecommended);
        }

        private static RestorePointViewModel ToViewModel(RestorePointDto restorePoint, DeviceViewModel device)
        {
            return new RestorePointViewModel(restorePoint.RestorePointId, restorePoint.FirstGroupId, device);
        }

        private static RestorePointGroupViewModel ToViewModel(RestorePointGroupDto restorePointGroupDto, IEnumerable<DeviceViewModel> devices)
        {
            // Single requires exactly one device with a matching DeviceId for each restore point.
            // A missing device or a duplicate device throws.
            IList<RestorePointViewModel> restorePoints =
                restorePointGroupDto.RestorePointDtos.Select(
                    restorePoint => ToViewModel(restorePoint, devices.Single(device => device.DeviceId == restorePoint.DeviceId)))
                    .ToList();

            // Manual groups keep their stored description. Every other group type shows the shared
            // automatic restore point text instead.
            var description = restorePointGroupDto.RestorePointGroupTypeDto == RestorePointGroupTypeDto.Manual
                                  ? restorePointGroupDto.Description
                                  : Properties.Resources.AutomaticRestorePointDescription;
            return new RestorePointGroupViewModel(restorePointGroupDto.GroupId, description, restorePointGroupDto.Timestamp, restorePointGroupDto.RestorePointGroupTypeDto, restorePoints);
        }
    }
}
