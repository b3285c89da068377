using System.Runtime.CompilerServices;

using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;

using Client.Common.Cache.ComponentWebPages.Data;
using Client.Common.Cameras.Data;
using Client.Common.UI.Controls.TimeLine;
using Client.ComponentWebTab;
using Client.Configuration.Tab;
using Client.DeviceWeb;
using Client.Management.Common.Devices;
using Client.Tabs;
using Client.Views.Cameras;
using Client.Views.Data;
using Client.Views.Tab;

namespace Client.Application.DeepLinks;

/// <summary>
/// Provides helper methods for searching for tabs and adjusting the user interface state based on deep link parameters.
/// </summary>
[SingleInstance]
internal class DeepLinkTabHelper
{
    /// <summary>
    /// Tries to find an existing component tab.
    /// </summary>
    /// <param name="componentPage">The component to search for.</param>
    /// <param name="existingTab">If found, returns the component tab. Otherwise, null.</param>
    /// <returns>True if the tab was found in the application tab service.</returns>
    public static bool TryFindExistingComponentTab(ITabService tabService, ComponentWebPageModel componentPage, out ComponentWebTabViewModel? existingTab)
    {
        // The tab search always considers the selected tab before the tab list. A null
        // componentPage returns false without searching.
        existingTab = null;

        if (componentPage != null && Match(tabService, tab => tab?.ComponentWebPageViewModel?.ComponentWebPageModel == componentPage, out existingTab))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Tries to find an existing configuration tab.
    /// </summary>
    /// <param name="configurationPageId">The Id of the configuration page to search for.</param>
    /// <param name="existingTab">If found, returns the configuration tab. Otherwise, null.</param>
    /// <returns>True if the tab was found in the application tab service.</returns>
    public static bool TryFindExistingConfigurationTab(ITabService tabService, ConfigureItemId configurationPageId, out ConfigurationTabViewModel? existingTab)
    {
        existingTab = null;

        if (Match(tabService, tab => tab?.SelectedItem?.NavigationId == configurationPageId, out existingTab))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Tries to find an existing device tab.
    /// </summary>
    /// <param name="device">The device to search for.</param>
    /// <param name="existingTab">If found, returns the device tab. Otherwise, null.</param>
    /// <returns>True if the tab was found in the application tab service.</returns>
    public static bool TryFindExistingDeviceTab(ITabService tabService, DeviceModel? device, out DeviceWebTabViewModel? existingTab)
    {
        existingTab = null;

        // A device that is null or has a null Id never matches, so tabs without a DeviceId cannot
        // be matched by a null id.
        if (device?.Id is not null && Match(tabService, tab => tab?.DeviceId is not null && tab.DeviceId == device.Id, out existingTab))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Tries to find an existing tab for view (or camera) in live.
    /// </summary>
    /// <param name="view">The view to search for.</param>
    /// <param name="camera">The camera to search for.</param>
    /// <param name="existingTab">If found, returns the view or camera tab. Otherwise, null.</param>
    /// <returns>True if the tab was found in the application tab service.</returns>
    public static bool TryFindExistingLiveViewTab(ITabService tabService, LayoutItem? view, CameraModel? camera, out NavigationTabViewModel? existingTab)
    {
        // Live lookup matches only tabs that are not in playback mode. The recording lookup
        // matches only playback tabs, so a view can have a separate tab in each.
        return TryFindExistingNavigationTab(tabService, view, camera, out existingTab);
    }

    /// <summary>
    /// Tries to find an existing tab for live view dashboard.
    /// </summary>
    /// <param name="webPageId">The view to search for.</param>
    /// <param name="existingTab">If found, returns the live dashboard tab. Otherwise, null.</param>
    /// <returns>True if the tab was found in the application tab service.</returns>
    public static bool TryFindExistingLiveViewDashboardTab(ITabService tabService, int webPageId, out NavigationTabViewModel? existingTab)
    {
        existingTab = null;

        // Only live tabs whose layout frame is a webpage frame with the same WebPageId match.
        return Match(tabService, tab => !tab.IsPlaybackMode && tab.NavigatedView?.LayoutItem?.ViewFrame is WebpageViewFrame webpageView && webpageView.WebPageId == webPageId, out existingTab);
    }

    /// <summary>
    /// Tries to find an existing tab for view (or camera) in recording.
    /// </summary>
    /// <param name="view">The view to search for.</param>
    /// <param name="camera">The camera to search for.</param>
    /// <param name="existingTab">If found, returns the view or camera tab. Otherwise, null.</param>
    /// <returns>True if the tab was found in the application tab service.</returns>
    public static bool TryFindExistingRecordingTab(ITabService tabService, LayoutItem? view, CameraModel? camera, out NavigationTabViewModel? existingTab)
    {
        return TryFindExistingNavigationTab(tabService, view, camera, out existingTab, true);
    }

    /// <summary>
    /// Tries to set timestamp and export markers in the tab's timeline.
    /// </summary>
    /// <param name="time">The point in time to set the timeline to.</param>
    /// <param name="exportMarkerStart">The point in time to set the first timeline marker to (export start).</param>
    /// <param name="exportMarkerStop">The point in time to set the second timeline marker to (export end).</param>
    public static void TrySetTimestampAndExportMarkers(TabViewModelBase tab, DateTime? time, DateTime? exportMarkerStart, DateTime? exportMarkerStop)
    {
        // All three setters apply only to a NavigationTabViewModel in playback mode. Any other tab
        // is logged and left unchanged.
        if (tab is not NavigationTabViewModel navigationTab || !navigationTab.IsPlaybackMode)
        {
            Log.Debug("Tab sent was not a recording tab or in playback mode");
            return;
        }

        // Markers are set only when both ends are given; one end on its own is ignored. The zoom
        // span is stop minus start, so 10:00 to 10:15 zooms to 15 minutes.
        if (exportMarkerStart != null && exportMarkerStop != null)
        {
            if (navigationTab.AggregatedTimelineViewModel?.TimelineViewModel is ITimelineViewModel tabTimeline)
            {
                Log.Debug($"Trying to set export markers through deep link");
                tabTimeline.IsShowingMarkers = true;
                tabTimeline.FirstMarkerPosition = exportMarkerStart;
                tabTimeline.SecondMarkerPosition = exportMarkerStop;
                tabTimeline.ZoomToSize(exportMarkerStop.Value - exportMarkerStart.Value);
            }
        }

        // Position is independent of the markers: it can be set without them and is applied after
        // the marker zoom.
        if (time is not null)
        {
            Log.Debug($"Trying to set timeline position through deep link");

            // We jump "forward" one milliseconds to make sure the timeline hits the recordings.
            navigationTab.AggregatedTimelineViewModel?.GoToPosition(time.Value.AddMilliseconds(1));
        }
    }

    /// <summary>
    /// Tries to set playback speed.
    /// </summary>
    public static void TrySetPlaybackSpeed(TabViewModelBase tab, double? playbackSpeed)
    {
        if (tab is not NavigationTabViewModel navigationTab || !navigationTab.IsPlaybackMode)
        {
            Log.Debug("Tab sent was not a recording tab or in playback mode");
            return;
        }

        // A null speed leaves the current playback rate unchanged.
        if (playbackSpeed is null)
        {
            return;
        }

        Log.Debug($"Trying to set a playback speed of {playbackSpeed:F1}X through deep link");
        navigationTab.AggregatedTimelineViewModel?.SetPlaybackRate(playbackSpeed.Value);
    }

    /// <summary>
    /// Tries to set autoplay video playback on or off.
    /// </summary>
    public static void TrySetAutoPlay(TabViewModelBase tab, bool autoPlay)
    {
        if (tab is not NavigationTabViewModel navigationTab || !navigationTab.IsPlaybackMode)
        {
            Log.Debug("Tab sent was not a recording tab or in playback mode");
            return;
        }

        Log.Debug($"Trying to set automatic video playback to '{autoPlay}' through deep link auto-play");
        if (navigationTab.AggregatedTimelineViewModel != null)
        {
            navigationTab.AggregatedTimelineViewModel.AutoPlay = autoPlay;
        }
    }

    /// <summary>
    /// A view match takes priority over a camera match. The playback flag must equal the tab's mode
    /// exactly.
    /// </summary>
    private static bool TryFindExistingNavigationTab(ITabService tabService, LayoutItem? view, CameraModel? camera, out NavigationTabViewModel? existingTab, bool playback = false)
    {
        existingTab = null;

        if (view is not null && Match(tabService, tab => tab is not null && tab.IsPlaybackMode == playback && tab?.NavigatedView?.LayoutItem == view, out existingTab))
        {
            return true;
        }

        if (camera is not null && Match(tabService, tab => tab is not null && tab.IsPlaybackMode == playback && tab?.NavigatedView is CameraViewModel cameraView && cameraView?.ViewFrame?.Camera == camera, out existingTab))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// The selected tab is prepended, so it wins over any other matching tab. A null selected tab
    /// is dropped by OfType, and a duplicate entry is harmless because FirstOrDefault stops at the
    /// first hit.
    /// </summary>
    private static bool Match<T>(ITabService tabService, Func<T, bool> predicate, out T? match)
    {
        match = tabService.Tabs
            .Prepend(tabService.SelectedTab)
            .OfType<T>()
            .FirstOrDefault(predicate);

        return match != null;
    }
}
