/*
 * Carries out the deep-link request that opens the Recordings tab and optionally navigates it to a
 * server, a view, a camera, or a combined split of several cameras and views. Execute checks tab
 * permission first and then resolves the server id. Next it reads an optional timestamp, export
 * markers, playback speed and autoplay from the parameter dictionary, updating the telemetry
 * passed by reference along the way. Finally it hands these values to one of three navigation
 * helpers. Failures that can be reported open a status view with a not-found message, while a few
 * others only log a warning.
 */
using System;
using System.Collections.Generic;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Client.Common.Cache.Cameras;
using Client.Common.Cache.Views;
using Client.Properties;
using Client.Tabs;
using Client.Tabs.Settings;
using Client.Views;
using Client.Views.Data;
using Client.Views.Tab.Navigation;

namespace Client.Application.DeepLinks.Private
{
    /// <summary>
    /// Action to open recordings and navigate to a recording via deeplink.
    /// </summary>
    public class OpenRecordingAction : IDeepLinkAction
    {
        private readonly ITabService tabService;
        private readonly IOpenTabService openTabService;
        /// <summary>
        /// Deep-link query values keyed by name; their presence alone, for keys such as viewId,
        /// cameraId, viewIds and cameraIds, chooses the navigation path.
        /// </summary>
        private readonly IDictionary<string, string> parameters;
        private readonly IServerInformationService serverInformationService;
        private readonly ICameraCacheService cameraCacheService;
        private readonly IViewCacheService viewCacheService;
        private readonly IViewNavigationGroupPlugin viewNavigationGroupPlugin;
        private readonly ICameraNavigationGroupPlugin cameraNavigationGroupPlugin;

        /// <summary>
        /// Initializes a new instance of the <see cref="OpenRecordingAction" /> class.
        /// </summary>
        /// <param name="tabService">The tab service.</param>
        /// <param name="openTabService">The open recording tab service.</param>
        /// <param name="parameters">The parameters.</param>
        /// <param name="serverInformationService">The server information service.</param>
        /// <param name="cameraCacheService">The camera cache service.</param>
        /// <param name="viewCacheService">The view cache service.</param>
        /// <param name="viewNavigationGroupPlugin">The view navigation group plugin used when opening recordings tabs.</param>
        /// <param name="cameraNavigationGroupPlugin">The camera navigation group plugin used when opening live tabs.</param>
        public OpenRecordingAction(ITabService tabService, IOpenTabService openTabService, IDictionary<string, string> parameters, IServerInformationService serverInformationService, ICameraCacheService cameraCacheService, IViewCacheService viewCacheService, IViewNavigationGroupPlugin viewNavigationGroupPlugin, ICameraNavigationGroupPlugin cameraNavigationGroupPlugin)
        {
            this.tabService = tabService;
            this.openTabService = openTabService;
            this.parameters = parameters;
            this.serverInformationService = serverInformationService;
            this.cameraCacheService = cameraCacheService;
            this.viewCacheService = viewCacheService;
            this.viewNavigationGroupPlugin = viewNavigationGroupPlugin;
            this.cameraNavigationGroupPlugin = cameraNavigationGroupPlugin;
        }

        /// <summary>
        /// Executes the action.
        /// </summary>
        /// <param name="telemetry">The ref telemetry object.</param>
        public void Execute(ref DeepLinkTelemetry telemetry)
        {
            // Without access to the Recordings tab nothing is opened at all; only a warning is
            // logged.
            if (!openTabService.HasPermissionsToAccess(TabIdentifier.Recordings))
            {
                Log.Warn("Unable to navigate to recording tab via deep link, missing permissions");
                return;
            }

            // A link with no navigation parameter just opens and selects the Recordings tab.
            if (!DeepLinkActionHelper.HasNavigationParameter(parameters))
            {
                openTabService.OpenTab(new TabInfo { Identifier = TabIdentifier.Recordings, IsSelected = true }, false);
                return;
            }

            // The server id must be one of the servers known to the information service; otherwise
            // a server-not-found status view is shown.
            if (!DeepLinkActionHelper.TryValidateAndGetServerId(parameters, serverInformationService.GetAllServerIds(), ref telemetry, out var serverId))
            {
                Log.Warn("Unable to navigate to recording tab via deep link, displaying error message");
                openTabService.OpenStatusViewInNavigationTab(Resources.ServerNotFound, true, null, null);
                return;
            }

            var timeSpecified = DeepLinkActionHelper.TryValidateAndGetTimestamp(parameters, ref telemetry, out var time);

            // An explicit timestamp wins over the markers; the midpoint is computed only when the
            // markers are valid and no timestamp was given. Example: markers 10:00:00 and 10:00:10
            // give a span of 10000 ms, half is 5000 ms, so playback starts at 10:00:05.
            if (DeepLinkActionHelper.TryValidateAndGetExportMarkerStartAndStop(parameters, ref telemetry, out var startTime, out var stopTime) && !timeSpecified)
            {
                // Use the middle of the export markers when no timestamp is specified
                time = startTime.Value.AddMilliseconds(stopTime.Value.Subtract(startTime.Value).TotalMilliseconds / 2);
            }

            // The return values are ignored; whatever the out parameters hold is passed on to
            // navigation either way.
            DeepLinkActionHelper.TryValidateAndGetPlaybackSpeed(parameters, ref telemetry, out var playbackSpeed);
            DeepLinkActionHelper.TryGetAutoPlay(parameters, ref telemetry, out var autoPlay);

            // The plural keys take precedence: if either is present the split view is built, even
            // when viewId or cameraId are also present.
            if (parameters.ContainsKey("cameraIds") || parameters.ContainsKey("viewIds"))
            {
                NavigateToRecordingSplitView(serverId, time, startTime, stopTime, playbackSpeed, autoPlay, ref telemetry);
            }
            else
            {
                // Tab reuse is read only on the single-item paths; the split view always opens a
                // new tab.
                DeepLinkActionHelper.TryGetReuseTab(parameters, ref telemetry, out var reuseTab);

                // When both viewId and cameraId are present, the view is chosen.
                if (parameters.ContainsKey("viewId"))
                {
                    NavigateToViewInRecordings(serverId, time, startTime, stopTime, playbackSpeed, autoPlay, reuseTab, ref telemetry);
                }
                else if (parameters.ContainsKey("cameraId"))
                {
                    NavigateToCameraInRecordings(serverId, time, startTime, stopTime, playbackSpeed, autoPlay, reuseTab, ref telemetry);
                }
                else
                {
                    // A server id with neither a view nor a camera opens that server's root folder
                    // in the navigation tab.
                    openTabService.OpenServerFolderInNavigationTab(viewCacheService.GetServerRoot(serverId), viewNavigationGroupPlugin, true);
                }
            }
        }

        /// <summary>
        /// Opens one view in Recordings. If the id matches the server root, it shows the root
        /// folder. If the id names a layout item, it reuses or opens a tab. A missing or unknown id
        /// falls through to the view-not-found status view.
        /// </summary>
        private void NavigateToViewInRecordings(ServerId serverId, DateTime? time, DateTime? startTime, DateTime? stopTime, double? playbackSpeed, bool autoPlay, bool reuseTab, ref DeepLinkTelemetry telemetry)
        {
            var rootViewFrame = viewCacheService.GetServerRoot(serverId);
            // A missing server root only logs a warning; unlike the other failures here, no status
            // view is shown.
            if (rootViewFrame == null)
            {
                Log.Warn("Failed to navigate to requested recordings tab from deep link");
                return;
            }

            if (DeepLinkActionHelper.TryGetId(parameters, "viewId", ref telemetry, out var viewId))
            {
                if (viewId.Value == rootViewFrame.Id)
                {
                    openTabService.OpenServerFolderInNavigationTab(rootViewFrame, viewNavigationGroupPlugin, true);
                    return;
                }

                if (DeepLinkActionHelper.TryValidateAndGetLayoutItem(viewId.Value, rootViewFrame, ref telemetry, out var layoutItem))
                {
                    // Reuse applies only when requested and when an open recordings tab already
                    // shows this layout item; that tab receives the new time, markers, speed and
                    // autoplay, and is then selected.
                    if (reuseTab && DeepLinkTabHelper.TryFindExistingRecordingTab(tabService, layoutItem, null, out var existingTab))
                    {
                        DeepLinkTabHelper.TrySetTimestampAndExportMarkers(existingTab, time, startTime, stopTime);
                        DeepLinkTabHelper.TrySetPlaybackSpeed(existingTab, playbackSpeed);
                        DeepLinkTabHelper.TrySetAutoPlay(existingTab, autoPlay);
                        tabService.RequestSelection(existingTab);
                        Log.Debug("Triggered deep link reused an existing recordings tab");
                    }
                    else
                    {
                        openTabService.OpenView(layoutItem, true, time, startTime, stopTime, playbackSpeed, autoPlay);
                        Log.Debug("Opened and navigated to a recordings tab triggered by a deep link");
                    }

                    return;
                }
            }

            // Reached when the viewId cannot be read or does not resolve to a layout item under
            // the server root.
            openTabService.OpenStatusViewInNavigationTab(Resources.ViewNotFound, true, serverId, viewNavigationGroupPlugin);
            Log.Warn("Failed to navigate to requested recordings tab from deep link, opened error screen");
        }

        /// <summary>
        /// Same flow as the view case, but the item is a camera looked up in the camera cache for
        /// this server, and failure shows the camera-not-found status view through the camera
        /// navigation plugin.
        /// </summary>
        private void NavigateToCameraInRecordings(ServerId serverId, DateTime? time, DateTime? startTime, DateTime? stopTime, double? playbackSpeed, bool autoPlay, bool reuseTab, ref DeepLinkTelemetry telemetry)
        {
            if (DeepLinkActionHelper.TryValidateAndGetCameraModel(parameters, serverId, cameraCacheService.CameraList, ref telemetry, out var cameraModel))
            {
                // A null layout item is passed, so the existing-tab search matches on the camera
                // model instead.
                if (reuseTab && DeepLinkTabHelper.TryFindExistingRecordingTab(tabService, null, cameraModel, out var existingTab))
                {
                    DeepLinkTabHelper.TrySetTimestampAndExportMarkers(existingTab, time, startTime, stopTime);
                    DeepLinkTabHelper.TrySetPlaybackSpeed(existingTab, playbackSpeed);
                    DeepLinkTabHelper.TrySetAutoPlay(existingTab, autoPlay);
                    tabService.RequestSelection(existingTab);
                    Log.Debug("Triggered deep link reused an existing recordings tab");
                }
                else
                {
                    openTabService.OpenCameraInRecordings(cameraModel, time, startTime, stopTime, playbackSpeed, autoPlay);
                    Log.Debug("Opened and navigated to recording tab via deep link");
                }
            }
            else
            {
                openTabService.OpenStatusViewInNavigationTab(Resources.CameraNotFound, true, serverId, cameraNavigationGroupPlugin);
                Log.Warn("Unable to navigate to recording tab via deep link, displaying error message");
            }
        }

        /// <summary>
        /// Builds one layout from every camera and view referenced by the plural keys. Camera
        /// frames are added before view frames. The combined list then goes to ViewFrameCreator,
        /// and the resulting layout opens in a new Recordings tab.
        /// </summary>
        private void NavigateToRecordingSplitView(ServerId primaryServerId, DateTime? time, DateTime? startTime, DateTime? stopTime, double? playbackSpeed, bool autoPlay, ref DeepLinkTelemetry telemetry)
        {
            var viewFrames = new List<ViewFrame>();

            // Get camera view frames directly from cameras
            if (DeepLinkActionHelper.TryGetCameraViewFrames(parameters, primaryServerId, serverInformationService, cameraCacheService, out var cameraFrames, ref telemetry))
            {
                viewFrames.AddRange(cameraFrames);
            }

            // Get view frames from view IDs
            if (DeepLinkActionHelper.TryGetViewFramesFromViewIds(parameters, primaryServerId, serverInformationService, viewCacheService, out var viewIdFrames, ref telemetry))
            {
                viewFrames.AddRange(viewIdFrames);
            }

            if (viewFrames.Count == 0)
            {
                Log.Warn("Failed to navigate to recording split view via deep link, no valid cameras or views found");

                // When nothing resolved, the message depends on the keys and not on which lookup
                // failed: any viewIds key gives view-not-found, even if cameraIds was also
                // present.
                if (parameters.ContainsKey("viewIds"))
                {
                    openTabService.OpenStatusViewInNavigationTab(Resources.ViewNotFound, true, primaryServerId, viewNavigationGroupPlugin);
                }
                else
                {
                    openTabService.OpenStatusViewInNavigationTab(Resources.CameraNotFound, true, primaryServerId, cameraNavigationGroupPlugin);
                }

                return;
            }

            // Create a dynamic view with the view frames
            var dynamicView = ViewFrameCreator.CreateLayoutItem(primaryServerId, viewFrames);
            // If no layout item could be created, nothing is opened and nothing is logged.
            if (dynamicView != null)
            {
                openTabService.OpenView(dynamicView, true, time, startTime, stopTime, playbackSpeed, autoPlay);
                Log.Debug($"Opened dynamic recording split view with {viewFrames.Count} items via deep link");
            }
        }
    }
}
