/*
 * Turns restore point group data into view models and merges them for display.
 * ConvertAndRemoveEmptyGroups drops DTO groups without restore points and converts the rest
 * against the given devices. Merge first combines groups sharing an id, then clusters event groups
 * from other servers within five minutes of a cluster's first group, and finally keeps manual
 * groups plus groups with changes, newest first. Merging builds new group view models but rewrites
 * FirstGroupId on the moved restore points in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Contracts;
using Client.Management.RestorePoint.RestoreWizard;
using Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList;
using WindowsClientApi.DeviceHandling.RestorePoint.Dtos;

namespace Client.Management.RestorePoint.Private
{
    public class RestorePointGroupFilterService : IRestorePointGroupFilterService
    {
        /// <summary>
        /// Inclusive window: groups exactly five minutes apart still count as close.
        /// </summary>
        private readonly TimeSpan closeInTimeThreshold = TimeSpan.FromMinutes(5);

        public IEnumerable<RestorePointGroupViewModel> Merge(IEnumerable<RestorePointGroupViewModel> restorePointGroups)
        {
            Parameter.RequiresNotNull(restorePointGroups);

            // Copied to a list once, so the input sequence is enumerated a single time.
            IEnumerable<RestorePointGroupViewModel> viewModelGroups = restorePointGroups.ToList();
            viewModelGroups = MergeRestorePointGroupsWithSameId(viewModelGroups);
            viewModelGroups = MergeRestorePointGroupsCloseInTime(viewModelGroups);

            // Manual groups are always kept; other types survive only when HasChanges returns
            // true.
            return viewModelGroups
                .Where(group => group.RestorePointGroupType == RestorePointGroupTypeDto.Manual
                                || group.HasChanges())
                .OrderByDescending(group => group.LocalTimestamp)
                .ToList();
        }

        public IEnumerable<RestorePointGroupViewModel> ConvertAndRemoveEmptyGroups(
            IEnumerable<RestorePointGroupDto> restorePointGroupDtos,
            IEnumerable<DeviceViewModel> devices)
        {
            Parameter.RequiresNotNull(restorePointGroupDtos);

            Parameter.RequiresNotNull(devices);

            // Groups whose RestorePointDtos is empty are filtered out before conversion.
            var nonEmptyRestorePointGroups = restorePointGroupDtos.Where(group => group.RestorePointDtos.Any());

            return Converter.ToViewModels(nonEmptyRestorePointGroups, devices).ToList();
        }

        private bool IsCloseInTime(RestorePointGroupViewModel restorePointGroup,
            RestorePointGroupViewModel selectedRestorePointGroup)
        {
            // Duration gives the absolute difference, so the order of the two arguments does not
            // matter.
            return (selectedRestorePointGroup.LocalTimestamp - restorePointGroup.LocalTimestamp).Duration() <=
                   closeInTimeThreshold;
        }

        private IEnumerable<RestorePointGroupViewModel> MergeRestorePointGroupsCloseInTime(
            IEnumerable<RestorePointGroupViewModel> restorePointGroups)
        {
            // Sorted oldest first, so each cluster starts at its earliest event group.
            var eventGroups =
                restorePointGroups.Where(rp => rp.RestorePointGroupType == RestorePointGroupTypeDto.Event)
                    .OrderBy(restorePoint => restorePoint.LocalTimestamp).ToList();
            if (!eventGroups.Any())
            {
                return restorePointGroups;
            }

            // Non-event groups pass through untouched; event groups are re-added below, either
            // merged or on their own.
            IList<RestorePointGroupViewModel> resultGroups = restorePointGroups.Except(eventGroups).ToList();
            var currentGroup = eventGroups.First();
            var restPointGroups = eventGroups.Skip(1).ToList();
            foreach (var restorePointGroup in restPointGroups)
            {
                // Distance is measured from the cluster's first group, since a merged group keeps
                // that group's timestamp. E.g. with event groups at minutes 0 (server A), 3 (B), 4
                // (A) and 7 (B): 3B merges into 0A, 4A is kept separately, and 7B, seven minutes
                // from 0, starts a new cluster.
                if (!IsCloseInTime(restorePointGroup, currentGroup))
                {
                    resultGroups.Add(currentGroup);
                    currentGroup = restorePointGroup;
                    continue;
                }

                // Within the window, only a group from a different server than the cluster's first
                // group is merged into it.
                if (restorePointGroup.GroupId.ServerId != currentGroup.GroupId.ServerId)
                {
                    currentGroup = MergeRestorePointGroups(currentGroup, new[] {restorePointGroup});
                    continue;
                }

                // A close group on the same server stays a separate entry and leaves the current
                // cluster unchanged.
                resultGroups.Add(restorePointGroup);
            }

            // The last open cluster is never added inside the loop, so it is added here.
            resultGroups.Add(currentGroup);
            return resultGroups;
        }

        private static IEnumerable<RestorePointGroupViewModel> MergeRestorePointGroupsWithSameId(
            IEnumerable<RestorePointGroupViewModel> restorePointGroups)
        {
            // Groups with equal GroupId.Id are combined regardless of server id. The first group
            // in input order is the target, and a lone group comes back as the same instance.
            return restorePointGroups.GroupBy(group => group.GroupId.Id).Select(grouping =>
                MergeRestorePointGroups(grouping.First(), grouping.Skip(1).ToList())).ToList();
        }

        private static RestorePointGroupViewModel MergeRestorePointGroups(RestorePointGroupViewModel mergeToGroup,
            IEnumerable<RestorePointGroupViewModel> mergeFromGroups)
        {
            // With nothing to merge, the target instance is returned as is rather than rebuilt.
            if (!mergeFromGroups.Any())
            {
                return mergeToGroup;
            }

            IList<RestorePointViewModel> restorePoints = mergeToGroup.RestorePoints.ToList();
            foreach (var restorePointGroup in mergeFromGroups)
            {
                foreach (var restorePoint in restorePointGroup.RestorePoints)
                {
                    // Restore points that pointed at the group being absorbed are repointed to the
                    // target group; these view models are modified in place.
                    if (restorePointGroup.GroupId == restorePoint.FirstGroupId)
                    {
                        restorePoint.FirstGroupId = mergeToGroup.GroupId;
                    }

                    restorePoints.Add(restorePoint);
                }
            }

            // The merged group takes the target's id, description, timestamp and type, with the
            // target's restore points first and the absorbed ones after.
            return new RestorePointGroupViewModel(
                mergeToGroup.GroupId,
                mergeToGroup.Description,
                mergeToGroup.LocalTimestamp,
                mergeToGroup.RestorePointGroupType,
                restorePoints);
        }
    }
}
