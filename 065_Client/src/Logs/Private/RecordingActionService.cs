/*
 * Opens a playback tab for cameras referred to by log entries. Only cameras found in the camera
 * cache whose user has playback access are kept.
 */
namespace Client.Logs.Private;

using System;
using System.Collections.Generic;
using System.Linq;

using Telvonex.Core.DependencyInjection;

using Client.Common;
using Client.Common.Cache.Cameras;
using Client.Tabs;

[SingleInstance]
internal class RecordingActionService : IRecordingActionService
{
    private readonly ICameraCacheService cameraCacheService;
    private readonly IOpenTabService openTabService;

    public RecordingActionService(ICameraCacheService cameraCacheService, IOpenTabService openTabService)
    {
        this.cameraCacheService = cameraCacheService;
        this.openTabService = openTabService;
    }

    /// <summary>
    /// Returns false without opening a tab when no camera qualifies. Otherwise each camera is
    /// passed once, and the tab service's result is returned.
    /// </summary>
    public bool OpenActionTab(IReadOnlyList<Tuple<CameraId, DateTime>> camerasAndPositions)
    {
        var camerasWithPlaybackPrivilege = camerasAndPositions.Where(d => cameraCacheService.FindCamera(d.Item1)?.UserPrivileges.HasPlaybackAccess ?? false).ToList();

        if (!camerasWithPlaybackPrivilege.Any())
        {
            return false;
        }

        var position = RecordingActionService.GetPosition(camerasWithPlaybackPrivilege);
        return this.openTabService.OpenActionTab(camerasWithPlaybackPrivilege.Select(d => d.Item1).Distinct().ToList(), true, position);
    }

    /// <summary>
    /// Picks the earliest time, so entries at 10:05 and 09:50 give 09:50.
    /// </summary>
    private static DateTime? GetPosition(IEnumerable<Tuple<CameraId, DateTime>> alarmDatas)
    {
        return alarmDatas.Select(d => d.Item2).OrderBy(d => d).FirstOrDefault();
    }
}
