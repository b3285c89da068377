/*
 * Keeps the working camera and view navigation hotkeys in step with the camera and view caches.
 * Start subscribes to the cache flush and camera-deletion events, then runs both flush handlers
 * once with null arguments so that current cameras and views get hotkeys at startup; Stop
 * unsubscribes. Each handler changes hotkeySettings under a lock on the static SyncRoot. It adds
 * entries by cloning saved hotkeys or creating empty ones, and it flags or removes stale entries.
 * It mirrors each addition and removal into DefaultHotkeys as a pattern-less copy. The added and
 * deleted events are raised only after the lock is released.
 */
using Client.Common;
using Client.Common.Cache;
using Client.Common.Cameras.Data;
using Client.Application.Hotkey.Private;
using Client.Common.Cache.Cameras;
using Client.Common.Cache.Views;
using Telvonex.Core.DependencyInjection;
using System.Collections.Generic;
using System.Linq;
using Telvonex.ClientCommunication.Servers;
using Client.Views.Data;

namespace Client.Application.Hotkey.Settings
{
    [SingleInstance]
    public class HotkeyCameraViewService : IHotkeyCameraViewService
    {
        /// <summary>
        /// Static, so every instance and all three handlers share one lock and never change the
        /// hotkey lists at the same time.
        /// </summary>
        private static readonly object SyncRoot = new object();
        private readonly IHotkeySettings hotkeySettings;
        private readonly ICameraCacheService cameraCacheService;
        private readonly IViewCacheService viewCacheService;

        public HotkeyCameraViewService(IHotkeySettings hotkeySettings, ICameraCacheService cameraCacheService, IViewCacheService viewCacheService)
        {
            this.hotkeySettings = hotkeySettings;
            this.cameraCacheService = cameraCacheService;
            this.viewCacheService = viewCacheService;
        }

        public void Start()
        {
            cameraCacheService.FlushPerformed += OnCameraCacheFlushed;
            cameraCacheService.CameraDeleted += OnCameraDeleted;
            viewCacheService.FlushPerformed += OnViewCacheFlushed;

            // With null arguments the per-server cleanup is skipped. In the view handler
            // e?.IsServerConnected is not true, so view hotkeys with no matching view are flagged
            // as disconnected instead of removed.
            OnCameraCacheFlushed(null, null);
            OnViewCacheFlushed(null, null);
        }

        public void Stop()
        {
            cameraCacheService.FlushPerformed -= OnCameraCacheFlushed;
            cameraCacheService.CameraDeleted -= OnCameraDeleted;
            viewCacheService.FlushPerformed -= OnViewCacheFlushed;
        }

        private void OnCameraCacheFlushed(object sender, FlushPerformedEventArgs e)
        {
            var addedHotkeys = new List<HotkeyModel>();

            lock (SyncRoot)
            {
                // Only enabled accessible cameras get hotkeys here; a disabled camera's existing
                // entries are left untouched by this handler.
                var allAccessibleCameras = cameraCacheService.AccessibleCameras.Where(c => c.IsEnabled).ToList();
                var camerasWithoutHotkey = new List<CameraModel>();
                foreach (var camera in allAccessibleCameras)
                {
                    var existingWorkingHotkey = hotkeySettings.WorkingHotkeys.FirstOrDefault(h => h.Name == HotkeyName.NavigateToCameraById && h.Id == camera.Id.Value && h.ServerId == camera.ServerId);
                    // The saved hotkey is cloned so the working list never holds the same instance
                    // as Hotkeys; the clone carries the saved key patterns.
                    var defaultHotkey = (HotkeyModel)hotkeySettings.Hotkeys.FirstOrDefault(h => h.Name == HotkeyName.NavigateToCameraById && h.Id == camera.Id.Value && h.ServerId == camera.ServerId)?.Clone();
                    if (existingWorkingHotkey != null)
                    {
                        // An existing entry is reported as added only when it had been flagged
                        // disconnected, so a reconnecting server's camera hotkeys are announced
                        // again and clear the flag.
                        if (existingWorkingHotkey.IsServerDisconnected)
                        {
                            existingWorkingHotkey.IsServerDisconnected = false;
                            addedHotkeys.Add(existingWorkingHotkey);
                        }
                    }
                    else if (defaultHotkey != null)
                    {
                        hotkeySettings.AddWorkingHotkey(defaultHotkey);
                        addedHotkeys.Add(defaultHotkey);
                    }
                    else
                    {
                        // Cameras with neither a working nor a saved entry are collected and get
                        // fresh pattern-less hotkeys in the next loop.
                        camerasWithoutHotkey.Add(camera);
                    }
                }

                foreach (var camera in camerasWithoutHotkey)
                {
                    var newHotkey = new HotkeyModel(HotkeyName.NavigateToCameraById)
                    {
                        ServerId = camera.ServerId,
                        Id = camera.Id.Value
                    };

                    hotkeySettings.AddWorkingHotkey(newHotkey);
                    addedHotkeys.Add(newHotkey);
                }

                if (addedHotkeys.Any())
                {
                    AddToDefault(addedHotkeys);
                }

                // e is null only for the startup call from Start, which has no server to clean up.
                if (e != null)
                {
                    CleanUpDeadCameraHotkeys(e.ServerId);
                }
            }

            // Raised outside the lock, and only when something was added.
            if (addedHotkeys.Any())
            {
                hotkeySettings.SendHotkeysAddedEvent(addedHotkeys);
            }
        }

        private void OnCameraDeleted(object sender, CamerasDeletedEventArgs e)
        {
            var cameraHotkeys = new List<HotkeyModel>();

            lock (SyncRoot)
            {
                // Looks up the first working hotkey for each deleted camera by id and server id;
                // cameras without one simply drop out.
                cameraHotkeys = e.Cameras
                    .Select(camera => hotkeySettings.WorkingHotkeys
                        .FirstOrDefault(h => h.Name == HotkeyName.NavigateToCameraById &&
                        h.Id == camera.Id && h.ServerId == camera.ServerId))
                    .Where(foundHotkey => foundHotkey != null)
                    .ToList();

                foreach (var removedHotkey in cameraHotkeys)
                {
                    // On a connected server the working hotkey is removed; on a disconnected one
                    // it is only flagged, so a later camera flush can restore it through the
                    // IsServerDisconnected branch.
                    if (e.IsServerConnected)
                    {
                        hotkeySettings.RemoveWorkingHotkey(removedHotkey);
                    }
                    else
                    {
                        removedHotkey.IsServerDisconnected = true;
                    }
                }

                // The default copies are removed in both cases.
                DeleteFromDefault(cameraHotkeys);
            }

            if (cameraHotkeys.Any())
            {
                hotkeySettings.SendHotkeysDeletedEvent(cameraHotkeys);
            }
        }

        /// <summary>
        /// Works like the camera flush, but it also detects view hotkeys whose views are gone,
        /// because view removals come only through flushes.
        /// </summary>
        private void OnViewCacheFlushed(object sender, FlushPerformedEventArgs e)
        {
            var addedHotkeys = new List<HotkeyModel>();
            var removedHotkeys = new List<HotkeyModel>();

            lock (SyncRoot)
            {
                var allViews = new List<ViewFrame>();

                foreach (var root in viewCacheService.Roots)
                {
                    foreach (var layoutItem in root.AccessibleNonCameraAndGroupViewFrameLayoutItems)
                    {
                        // Frames without an id get no hotkey and are not added to allViews.
                        if (layoutItem.ViewFrame?.Id != null)
                        {
                            var existingWorkingHotkey = hotkeySettings.WorkingHotkeys
                                                               .FirstOrDefault(h => h.Name == HotkeyName.NavigateToViewById &&
                                                                                h.Id == layoutItem.ViewFrame.Id.Value &&
                                                                                h.ServerId == root.ServerId);
                            var defaultHotkey = (HotkeyModel)hotkeySettings.Hotkeys
                                                             .FirstOrDefault(h => h.Name == HotkeyName.NavigateToViewById &&
                                                                     h.Id == layoutItem.ViewFrame.Id.Value &&
                                                                     h.ServerId == root.ServerId)?
                                                             .Clone();
                            if (existingWorkingHotkey != null)
                            {
                                if (existingWorkingHotkey.IsServerDisconnected)
                                {
                                    existingWorkingHotkey.IsServerDisconnected = false;
                                    addedHotkeys.Add(existingWorkingHotkey);
                                }
                            }
                            else if (defaultHotkey != null)
                            {
                                hotkeySettings.AddWorkingHotkey(defaultHotkey);
                                addedHotkeys.Add(defaultHotkey);
                            }
                            else
                            {
                                var newHotkey = new HotkeyModel(HotkeyName.NavigateToViewById)
                                {
                                    ServerId = root.ServerId,
                                    Id = layoutItem.ViewFrame.Id.Value
                                };

                                hotkeySettings.AddWorkingHotkey(newHotkey);
                                addedHotkeys.Add(newHotkey);
                            }

                            // Every frame that was seen is recorded here; this list decides which
                            // view hotkeys count as stale below.
                            allViews.Add(layoutItem.ViewFrame);
                        }
                    }
                }

                AddToDefault(addedHotkeys);

                // Picks every view hotkey whose id and server pair matches no seen frame,
                // including entries already flagged disconnected. Example: view 5 on server A
                // disappears from the cache, so hotkey (NavigateToViewById, 5, A) is selected.
                removedHotkeys = hotkeySettings.WorkingHotkeys
                    .Where(h => h.Name == HotkeyName.NavigateToViewById)
                    .Where(workingHotkey => !allViews.Any(v => v.Id == workingHotkey.Id && v.ServerId == workingHotkey.ServerId))
                    .ToList();

                foreach (var viewHotkey in removedHotkeys)
                {
                    // Removed only when the flush reports a connected server; a disconnected
                    // server or the null startup call only flags the entry.
                    if (e?.IsServerConnected == true)
                    {
                        hotkeySettings.RemoveWorkingHotkey(viewHotkey);
                    }
                    else
                    {
                        viewHotkey.IsServerDisconnected = true;
                    }
                }

                DeleteFromDefault(removedHotkeys);

                if (e != null)
                {
                    CleanUpDeadViewHotkeys(e.ServerId);
                }
            }

            // Raised outside the lock and sent even when the lists are empty.
            hotkeySettings.SendHotkeysAddedEvent(addedHotkeys);
            hotkeySettings.SendHotkeysDeletedEvent(removedHotkeys);
        }

        /// <summary>
        /// Removes saved hotkeys for one server whose camera is no longer in CameraList. This
        /// checks the full camera list, not the enabled accessible subset used when adding.
        /// </summary>
        private void CleanUpDeadCameraHotkeys(ServerId serverId)
        {
            var deadCameraHotkeys = hotkeySettings.Hotkeys
                .Where(h => h.ServerId == serverId && h.Name == HotkeyName.NavigateToCameraById)
                .Where(cameraHotkey => !cameraCacheService.CameraList.Any(c => c.ServerId == cameraHotkey.ServerId && c.Id.Value == cameraHotkey.Id))
                .ToList();
            foreach (var deadCameraHotkey in deadCameraHotkeys)
            {
                hotkeySettings.Hotkeys.Remove(deadCameraHotkey);
            }
        }

        private void CleanUpDeadViewHotkeys(ServerId serverId)
        {
            var deadViewHotkeys = hotkeySettings.Hotkeys
                .Where(h => h.ServerId == serverId && h.Name == HotkeyName.NavigateToViewById)
                .Where(viewHotkey => viewCacheService.FindView(new ViewId(viewHotkey.Id, viewHotkey.ServerId.Value)) == null)
                .ToList();
            foreach (var deadViewHotkey in deadViewHotkeys)
            {
                hotkeySettings.Hotkeys.Remove(deadViewHotkey);
            }
        }

        /// <summary>
        /// The default entries hold only name, server id and id, with no patterns.
        /// </summary>
        private void AddToDefault(IEnumerable<HotkeyModel> hotkeys)
        {
            foreach (var modifiedHotkey in hotkeys)
            {
                var hotkey = new HotkeyModel(modifiedHotkey.Name) { ServerId = modifiedHotkey.ServerId, Id = modifiedHotkey.Id };
                hotkeySettings.DefaultHotkeys.Add(hotkey);
            }
        }

        /// <summary>
        /// For each hotkey, removes the first default entry that IsSame matches; hotkeys with no
        /// default entry are ignored.
        /// </summary>
        private void DeleteFromDefault(IEnumerable<HotkeyModel> hotkeys)
        {
            var removedHotkeys = hotkeys.Select(hotkey => hotkeySettings.DefaultHotkeys.FirstOrDefault(h => h.IsSame(hotkey)))
                        .Where(foundHotkey => foundHotkey != null)
                        .ToList();
            foreach (var removedHotkey in removedHotkeys)
            {
                hotkeySettings.DefaultHotkeys.Remove(removedHotkey);
            }
        }
    }
}
