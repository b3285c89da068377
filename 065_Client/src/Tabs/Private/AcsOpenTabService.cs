/*
 * Opens, reuses and places the client's tabs, with a permission check before most of them. Each
 * public Open method either finds an already open tab of the wanted kind in tabService.Tabs and
 * asks for its selection, or builds a new view model from an injected Func provider, seeds it from
 * arguments or from the currently selected tab, and passes it to tabService.AddTab with a tab
 * group id. The action and client-command openers reuse one navigation tab marked by a receiving
 * flag and move it to a new camera, layout item and timeline position. Screen and window placement
 * goes through OpenTabInScreen and OpenTabInNewWindow, which choose or create a monitor window and
 * its tab group.
 */
using Telvonex.Core.DependencyInjection;

using System;
using System.Collections.Generic;
using System.Linq;

using Telvonex.Core.Logging;
using Telvonex.Core.Threading.CrashOnFaulted;
using CA.Core.Extensions.System;
using Client.Common;

namespace Client.Tabs.Private
{
	/// <summary>
	/// Most tabs are made by the Func providers at the moment they are opened, while the export tab
	/// is the single injected exportTabViewModel, so its openers test tabService.Tabs.Contains
	/// against that same object.
	/// </summary>
	[SingleInstance]
	class AcsOpenTabService : IOpenTabService
	{
		/// <summary>
		/// Resolves CameraId values to camera models for the action and client-command openers; ids
		/// with no camera are dropped or rejected.
		/// </summary>
		private readonly Common.Cache.Cameras.ICameraCacheService cameraCacheService;
		/// <summary>
		/// Used only to find a layout item by view frame id under a server's root.
		/// </summary>
		private readonly Common.Cache.Views.IViewCacheService viewCacheService;
		/// <summary>
		/// TotalPermissions is read at the time of each check, so a change in the cache takes
		/// effect on the next call.
		/// </summary>
		private readonly Common.Cache.Permission.IUserPermissionsCacheService permissionsCacheService;
		private readonly Recordings.Export.IExportTabViewModel exportTabViewModel;

		private readonly Func<Configuration.Tab.ConfigurationTabViewModel> configurationTabProvider;
		private readonly Func<Logs.LogTabViewModel> logTabProvider;
		/// <summary>
		/// Called with true from OpenTabInScreen and with false from OpenTabInNewWindow; the new
		/// tab goes into the TabGroupId of the returned model's TabNavigationViewModel.
		/// </summary>
		private readonly Func<Common.UI.Screen, bool, Monitor.TabWindowModel> tabWindowModelProvider;
		private readonly Func<Views.Tab.NavigationTabViewModel> navigationTabViewProvider;
		private readonly Func<Recordings.SmartSearch.SmartSearchTabViewModel> smartSearchProvider;
		private readonly Func<Recordings.ExternalData.Private.ExternalDataTabViewModel> externalDataProvider;
		private readonly Func<Application.Hotkey.HotkeyTab.HotkeyTabViewModel> hotkeyTabViewProvider;
		private readonly Func<DeviceWeb.DeviceWebTabViewModel> deviceWebTabViewProvider;
		/// <summary>
		/// Called with (null, info) when a tab is opened from a TabInfo and with (model, null) from
		/// OpenComponentWebPage.
		/// </summary>
		private readonly Func<Common.Cache.ComponentWebPages.Data.ComponentWebPageModel, Settings.TabInfo, ComponentWebTab.ComponentWebTabViewModel> componentWebTabProvider;
		private readonly Func<string, Client.WebTab.WebTabViewModel> webTabViewProvider;

		/// <summary>
		/// Supplies the open tabs, the selected tab and the main group id, and receives every
		/// AddTab and RequestSelection call made here.
		/// </summary>
		private readonly ITabService tabService;
		private readonly Monitor.IScreenService screenService;
		private readonly Monitor.IMonitorService monitorService;
		/// <summary>
		/// Read for the smart search switch and written with the selected configuration server id.
		/// </summary>
		private readonly Application.Settings.IGeneralUserSettings generalUserSettings;

		/// <summary>
		/// Stores the dependencies only; no argument is checked here.
		/// </summary>
		public AcsOpenTabService(
			Common.Cache.Cameras.ICameraCacheService cameraCacheService,
			Common.Cache.Views.IViewCacheService viewCacheService,
			Common.Cache.Permission.IUserPermissionsCacheService permissionsCacheService,
			Recordings.Export.IExportTabViewModel exportTabViewModel,
			Func<Configuration.Tab.ConfigurationTabViewModel> configurationTabProvider,
			Func<Logs.LogTabViewModel> logTabProvider,
			Func<Views.Tab.NavigationTabViewModel> navigationTabViewProvider,
			Func<Recordings.SmartSearch.SmartSearchTabViewModel> smartSearchProvider,
			Func<Recordings.ExternalData.Private.ExternalDataTabViewModel> externalDataProvider,
			Func<Common.UI.Screen, bool, Monitor.TabWindowModel> tabWindowModelProvider,
			Func<Application.Hotkey.HotkeyTab.HotkeyTabViewModel> hotkeyTabViewProvider,
			Func<DeviceWeb.DeviceWebTabViewModel> deviceWebTabViewProvider,
			Func<Common.Cache.ComponentWebPages.Data.ComponentWebPageModel, Settings.TabInfo, ComponentWebTab.ComponentWebTabViewModel> componentWebTabProvider,
			Func<string, Client.WebTab.WebTabViewModel> webTabViewProvider,
			ITabService tabService,
			Monitor.IScreenService screenService,
			Monitor.IMonitorService monitorService,
			Application.Settings.IGeneralUserSettings generalUserSettings)
		{
			this.cameraCacheService = cameraCacheService;
			this.viewCacheService = viewCacheService;
			this.permissionsCacheService = permissionsCacheService;
			this.exportTabViewModel = exportTabViewModel;
			this.configurationTabProvider = configurationTabProvider;
			this.logTabProvider = logTabProvider;
			this.tabWindowModelProvider = tabWindowModelProvider;
			this.navigationTabViewProvider = navigationTabViewProvider;
			this.smartSearchProvider = smartSearchProvider;
			this.externalDataProvider = externalDataProvider;
			this.hotkeyTabViewProvider = hotkeyTabViewProvider;
			this.deviceWebTabViewProvider = deviceWebTabViewProvider;
			this.componentWebTabProvider = componentWebTabProvider;
			this.webTabViewProvider = webTabViewProvider;
			this.tabService = tabService;
			this.screenService = screenService;
			this.monitorService = monitorService;
			this.generalUserSettings = generalUserSettings;
		}

		/// <summary>
		/// Maps a tab identifier to a permission flag; Configuration, Hotkeys and ComponentWebPage
		/// always pass, and any identifier without a case is refused.
		/// </summary>
		public bool HasPermissionsToAccess(Settings.TabIdentifier name)
		{
			switch (name)
			{
				case Settings.TabIdentifier.LiveView:
					return permissionsCacheService.TotalPermissions.CanAccessLiveVideo;
				case Settings.TabIdentifier.Recordings:
					return permissionsCacheService.TotalPermissions.CanAccessRecordedVideo;
				case Settings.TabIdentifier.SmartSearch:
					// Smart search needs both the user setting and recorded-video access, so with
					// the setting off it is refused even for a user with full rights.
					return generalUserSettings.IsSmartSearchEnabled && permissionsCacheService.TotalPermissions.CanAccessRecordedVideo;
				case Settings.TabIdentifier.ExternalData:
					return permissionsCacheService.TotalPermissions.CanAccessDataSearch;
				case Settings.TabIdentifier.Logs:
					return permissionsCacheService.TotalPermissions.CanAccessLogs;
				case Settings.TabIdentifier.Configuration:
					return true;
				case Settings.TabIdentifier.Hotkeys:
					return true;
				case Settings.TabIdentifier.ComponentWebPage:
					return true;
				case Settings.TabIdentifier.Export:
					// Either right is enough, so a user who can only create incident reports still
					// gets the export tab.
					return permissionsCacheService.TotalPermissions.CanExportRecordings || permissionsCacheService.TotalPermissions.CanCreateIncidentReport;
				case Settings.TabIdentifier.DeviceWebPage:
					return permissionsCacheService.TotalPermissions.CanManageCameras;
				default:
					return false;
			}
		}

		public bool HasPermissionsToAccess(Application.Hotkey.Settings.HotkeyName name)
		{
			// The hotkey name is turned by Converter.ToHotkeyName into the value checked by the
			// identifier overload.
			return HasPermissionsToAccess(Converter.ToHotkeyName(name));
		}

		/// <summary>
		/// Builds or reuses the tab described by info and places it; a refused permission or a kind
		/// with no tab returns without a log entry.
		/// </summary>
		public void OpenTab(Settings.TabInfo info, bool forceToMain = false)
		{
			if (!HasPermissionsToAccess(info.Identifier))
				return;

			ITabViewModel tab = null;
			switch (info.Identifier)
			{
				// Live view and recordings both use a new navigation tab; ApplyTabInfo below
				// receives the info that tells them apart.
				case Settings.TabIdentifier.LiveView:
				case Settings.TabIdentifier.Recordings:
					tab = navigationTabViewProvider();
					break;
				case Settings.TabIdentifier.SmartSearch:
					tab = smartSearchProvider();
					break;
				case Settings.TabIdentifier.ExternalData:
					tab = externalDataProvider();
					break;
				case Settings.TabIdentifier.Logs:
					tab = logTabProvider();
					break;
				case Settings.TabIdentifier.Hotkeys:
					tab = hotkeyTabViewProvider();
					break;
				case Settings.TabIdentifier.Configuration:
					// An open configuration tab is reused, so the Contains check below finds it,
					// logs and returns after ApplyTabInfo has already applied the info to it.
					tab = tabService.Tabs.FirstOrDefault(t => t is Configuration.Tab.ConfigurationTabViewModel) ?? configurationTabProvider();
					break;
				case Settings.TabIdentifier.ComponentWebPage:
					tab = componentWebTabProvider(null, info);
					break;
				// No tab is built for a device web page here, so the null check below ends the
				// call.
				case Settings.TabIdentifier.DeviceWebPage:
					break;
				default:
					// Reached only by identifiers that pass HasPermissionsToAccess yet have no
					// case in this switch.
					throw new ArgumentOutOfRangeException(nameof(info));
			}

			if (tab == null)
			{
				return;
			}
			// Applied before the Contains check, so a reused tab also takes the saved settings.
			tab.ApplyTabInfo(info);
			if (tabService.Tabs.Contains(tab))
			{
				Log.Info($"{tab.Name} is already open");
				return;
			}

			Common.UI.Screen targetScreen = null;
			// A negative index means no screen; an index that matches no current screen also
			// leaves targetScreen null.
			if (info.ScreenIndex >= 0)
			{
				targetScreen = screenService.Screens.FirstOrDefault((s) => s.Index == info.ScreenIndex);
			}
			// For example ScreenIndex 1 with that screen connected opens on it, but the same info
			// with forceToMain true, or with screen 1 gone, adds the tab to the default group.
			if (targetScreen != null && !forceToMain)
			{
				OpenTabInScreen(targetScreen, tab, info.IsSelected);
			}
			else
			{
				tabService.AddTab(tab, default, info.IsSelected);
			}
		}

		/// <summary>
		/// Handles the four tab-opening hotkeys; each target method makes its own permission check,
		/// and any other hotkey name throws.
		/// </summary>
		public void OpenTab(Guid tabGroupId, Application.Hotkey.Settings.HotkeyName name)
		{
			switch (name)
			{
				case Application.Hotkey.Settings.HotkeyName.OpenViews: OpenViews(tabGroupId); break;
				case Application.Hotkey.Settings.HotkeyName.OpenLogs: OpenLogs(tabGroupId); break;
				case Application.Hotkey.Settings.HotkeyName.OpenConfiguration: OpenConfiguration(tabGroupId); break;
				case Application.Hotkey.Settings.HotkeyName.OpenHotkey: OpenHotkeys(tabGroupId); break;
				default:
					throw new ArgumentOutOfRangeException(nameof(name), name, null);
			}
		}

		/// <summary>
		/// Keeps one configuration tab: an open one is selected again, otherwise a new one is added
		/// and selected in the given group.
		/// </summary>
		public void OpenConfiguration(Guid tabGroupId = default, Common.Cache.ComponentWebPages.Data.ComponentWebPageModel componentConfigurationPage = null, string queryString = null)
		{
			if (!HasPermissionsToAccess(Settings.TabIdentifier.Configuration))
				return;

			var tab = tabService.Tabs.FirstOrDefault(t => t is Configuration.Tab.ConfigurationTabViewModel);
			if (tab != null)
			{
				// The component page is chosen before RequestSelection, so the tab already shows
				// that item when it comes to the front.
				if (componentConfigurationPage != null)
					TrySetSelectedComponentInConfiguration(tab, componentConfigurationPage, queryString);
				tabService.RequestSelection(tab);
				return;
			}

			tab = configurationTabProvider();
			// The same selection is made on the new tab before AddTab, while it is not yet in
			// tabService.Tabs.
			if (componentConfigurationPage != null)
				TrySetSelectedComponentInConfiguration(tab, componentConfigurationPage, queryString);
			tabService.AddTab(tab, tabGroupId, true);
		}

		/// <summary>
		/// Keeps one log tab: an open one is selected, otherwise a new one is added and selected.
		/// </summary>
		public void OpenLogs(Guid tabGroupId = default)
		{
			if (!HasPermissionsToAccess(Settings.TabIdentifier.Logs))
				return;

			var tab = tabService.Tabs.FirstOrDefault(t => t is Logs.LogTabViewModel);
			if (tab != null)
			{
				tabService.RequestSelection(tab);
				return;
			}

			tab = logTabProvider();
			tabService.AddTab(tab, tabGroupId, true);
		}

		/// <summary>
		/// Open the Export tab
		/// </summary>
		/// <param name="tabGroupId">The tab group that the Export tab will be added on</param>
		public void OpenExportTab(Guid tabGroupId = default)
		{
			if (!HasPermissionsToAccess(Settings.TabIdentifier.Export))
			{
				Log.Warn("Failed to open the export tab, missing permissions");
				return;
			}

			// When the export tab is already open nothing happens, not even a selection; AddTab
			// gets no selection argument here.
			if (!tabService.Tabs.Contains(exportTabViewModel))
				tabService.AddTab(exportTabViewModel, tabGroupId);
		}

		/// <summary>
		/// Open the Export tab
		/// </summary>
		/// <param name="autoNavigate">Control whether it should be navigated to when it's being added.</param>
		/// <param name="tabGroupId">The tab group that the Export tab will be added on.</param>
		public void OpenExportTab(bool autoNavigate, Guid tabGroupId = default)
		{
			if (!HasPermissionsToAccess(Settings.TabIdentifier.Export))
			{
				Log.Warn("Failed to open the export tab, missing permissions");
				return;
			}

			// Unlike the overload above, an open export tab is selected when autoNavigate is true,
			// and a new one is added with selection set by autoNavigate.
			if (tabService.Tabs.Contains(exportTabViewModel))
			{
				if (autoNavigate)
					tabService.RequestSelection(exportTabViewModel);
				return;
			}

			tabService.AddTab(exportTabViewModel, tabGroupId, autoNavigate);
		}

		/// <summary>
		/// Returns false, with a debug log, when the camera is unknown or not accessible in the
		/// chosen mode; otherwise GoToActionTab decides.
		/// </summary>
		public bool OpenActionTab(Common.CameraId cameraId, bool isPlaybackMode = false, DateTime? pos = null, Guid tabGroupId = default)
		{
			var camera = cameraCacheService.FindCamera(cameraId);
			if (camera == null)
			{
				Log.Debug("Action tab: Camera does not exist on client: {0}", cameraId);
				return false;
			}

			if (!IsAccessible(isPlaybackMode, camera))
			{
				Log.Debug("Action tab: No access to camera: {0}", camera.Name);
				return false;
			}

			// The first lambda seeds a newly created tab, the second moves an already open action
			// tab to the camera.
			return GoToActionTab(tabGroupId, isPlaybackMode, pos,
				tab => tab.NavigationConfiguration.InitialCamera = camera,
				tab => tab.NavigationViewModel.SelectCamera(camera));
		}

		public bool OpenActionTab(IReadOnlyList<Common.CameraId> cameraIds, bool isPlaybackMode = false, DateTime? pos = null, Guid tabGroupId = default)
		{
			// Input order is kept and unknown or inaccessible ids are dropped; for example three
			// ids of which one is unknown and one lacks playback access, in playback mode, leave
			// one camera and take the single-camera path below.
			var cameras = cameraIds.Select(id => cameraCacheService.FindCamera(id)).Where(c => c != null && IsAccessible(isPlaybackMode, c)).ToList();
			if (!cameras.Any())
			{
				Log.Debug("Action tab: No access for any of the {0} cameras", cameraIds.Count);
				return false;
			}

			if (cameras.Count == 1)
			{
				var camera = cameras.First();
				return GoToActionTab(tabGroupId, isPlaybackMode, pos,
					tab => tab.NavigationConfiguration.InitialCamera = camera,
					tab => tab.NavigationViewModel.SelectCamera(camera));
			}

			// Two or more cameras become one generated layout item, which takes the server id of
			// the first remaining camera.
			var cameraViewFolderItem = Views.ViewFrameCreator.CreateLayoutItem(cameras.First().ServerId, cameras);
			// The layout item overload returns false if the generated item has no view frame.
			return OpenActionTab(cameraViewFolderItem, isPlaybackMode, pos, tabGroupId);
		}

		public bool OpenActionTab(int viewId, Telvonex.ClientCommunication.Servers.ServerId serverId, bool isPlaybackMode = false, DateTime? pos = null, Guid tabGroupId = default)
		{
			// An unknown server gives a null root, and the null-conditional turns that into the
			// same warning as a missing view.
			var layoutItem = viewCacheService.GetServerRoot(serverId)?.FindFolderLayoutItemByViewFrameId(viewId);
			if (layoutItem == null)
			{
				Log.Warn("Action tab: View does not exist on client: {0} - {1}", viewId, serverId);
				return false;
			}

			return OpenActionTab(layoutItem, isPlaybackMode, pos, tabGroupId);
		}

		public bool OpenActionTab(Views.Data.LayoutItem layoutItem, bool isPlaybackMode = false, DateTime? pos = null, Guid tabGroupId = default)
		{
			// A null item and an item without a view frame are both rejected.
			if (layoutItem?.ViewFrame == null)
			{
				Log.Debug("Action tab: No access to view for layout item: {0}", layoutItem);
				return false;
			}

			return GoToActionTab(tabGroupId, isPlaybackMode, pos,
				tab => tab.NavigationConfiguration.InitialLayoutItem = layoutItem,
				tab => tab.NavigationViewModel.SelectLayoutItem(layoutItem));
		}

		/// <summary>
		/// Open an action tab with the current navigated camera or layout item as Initial camera or layout item for the Navigation Tab
		/// </summary>
		public bool OpenActionTab(bool isPlaybackMode = false, DateTime? position = null, Guid tabGroupId = default)
		{
			// Only a navigation tab has a navigated item; any other selected tab ends the call
			// with false.
			var navigated = TryGetNavigationItem(tabService.SelectedTab);
			if (navigated == null)
			{
				return false;
			}

			// A camera frame without a view frame id is a camera shown on its own, so it goes
			// through the camera-id path with its access checks; everything else reopens the
			// navigated layout item.
			if (!navigated.LayoutItem.ViewFrameId.HasValue && navigated.ViewFrame is Views.Data.CameraViewFrame cameraFrame)
			{
				var cameraId = new Common.CameraId(cameraFrame.CameraId, cameraFrame.ServerId);
				OpenActionTab(new List<Common.CameraId> { cameraId }, isPlaybackMode, position, tabGroupId);
			}
			else
			{
				OpenActionTab(navigated.LayoutItem, isPlaybackMode, position, tabGroupId);
			}
			return true;
		}

		/// <summary>
		/// Like the action tab, but it uses its own navigation tab marked IsReceivingClientCommands
		/// and always shows the cameras as a generated layout item, even when only one camera
		/// remains.
		/// </summary>
		public bool OpenClientCommandTab(IReadOnlyList<Common.CameraId> cameraIds, bool isPlaybackMode = false, DateTime? pos = null, Guid tabGroupId = default)
		{
			var cameras = cameraIds.Select(id => cameraCacheService.FindCamera(id)).Where(c => c != null && IsAccessible(isPlaybackMode, c)).ToList();
			if (!cameras.Any())
			{
				Log.Debug("Command tab: No access for any of the {0} cameras", cameraIds.Count);
				return false;
			}

			// The mode permission is checked after the camera filter, so a request with no usable
			// camera logs that case instead.
			if (isPlaybackMode
					? !permissionsCacheService.TotalPermissions.CanAccessRecordedVideo
					: !permissionsCacheService.TotalPermissions.CanAccessLiveVideo)
			{
				Log.Debug("Command tab: No permission. Mode (playback): {0}", isPlaybackMode);
				return false;
			}

			var cameraViewFolderItem = Views.ViewFrameCreator.CreateLayoutItem(cameras.First().ServerId, cameras);
			if (cameraViewFolderItem?.ViewFrame == null)
			{
				Log.Debug("Command tab: No access to view for layout item: {0}", cameraViewFolderItem);
				return false;
			}

			// A time without a DateTimeKind is read as UTC; local and UTC values keep their kind.
			if (pos != null && !pos.Value.IsKindSpecified())
			{
				pos = DateTime.SpecifyKind(pos.Value, DateTimeKind.Utc);
			}

			// The first open tab marked for client commands is reused.
			var existingTab = tabService.Tabs.FirstOrDefault(t =>
				t is Views.Tab.NavigationTabViewModel navigationTab && navigationTab.IsReceivingClientCommands) as Views.Tab.NavigationTabViewModel;
			if (existingTab != null)
			{
				existingTab.IsPlaybackMode = isPlaybackMode;
				existingTab.AggregatedTimelineViewModel.GoToPosition(pos);
				// The navigation task is not awaited; CrashOnFaulted is attached to its result.
				existingTab.NavigateAsync(cameraViewFolderItem, false).CrashOnFaulted();
				tabService.RequestSelection(existingTab);
			}
			else
			{
				// A new tab gets the marker so the next command finds and reuses it, and it starts
				// on the layout item through its configuration instead of a navigation call.
				existingTab = navigationTabViewProvider();
				existingTab.IsPlaybackMode = isPlaybackMode;
				existingTab.IsReceivingClientCommands = true;
				existingTab.AggregatedTimelineViewModel.GoToPosition(pos);
				existingTab.NavigationConfiguration.InitialLayoutItem = cameraViewFolderItem;
				tabService.AddTab(existingTab, tabGroupId);
			}

			return true;
		}

		/// <summary>
		/// The mode chooses between the Recordings and LiveView checks, and each call adds a new
		/// navigation tab seeded from the selected tab.
		/// </summary>
		public void OpenViews(Guid tabGroupId = default, bool isPlaybackMode = false)
		{
			if (!HasPermissionsToAccess(isPlaybackMode ? Settings.TabIdentifier.Recordings : Settings.TabIdentifier.LiveView))
				return;

			var tab = navigationTabViewProvider();
			SetInitialViewNavigation(tab);
			tab.IsPlaybackMode = isPlaybackMode;
			tabService.AddTab(tab, tabGroupId);
		}


		/// <summary>
		/// Opens a layout item in a new navigation tab in the main group; a folder opens its first
		/// item, and an empty folder opens itself with an empty-folder status.
		/// </summary>
		public void OpenView(Views.Data.LayoutItem layoutItem, bool isPlaybackMode = false, DateTime? time = null, DateTime? exportMarkerStart = null, DateTime? exportMarkerStop = null, double? playbackSpeed = null, bool autoPlay = false)
		{
			if (!HasPermissionsToAccess(isPlaybackMode ? Settings.TabIdentifier.Recordings : Settings.TabIdentifier.LiveView))
				return;

			if (layoutItem == null)
				return;

			var tab = navigationTabViewProvider();
			if (layoutItem.ViewFrame is Views.Data.FolderViewFrame folderViewFrame)
			{
				if (folderViewFrame.LayoutItems.Any())
				{
					tab.NavigationConfiguration.InitialLayoutItem = folderViewFrame.LayoutItems.First();
				}
				else
				{
					tab.NavigationConfiguration.InitialLayoutItem = layoutItem;
					// The status view is shown at once, since an empty folder has no item to start
					// on.
					tab.Navigate(new Views.Status.StatusViewModel(layoutItem, null, tab.TabId) { Status = Client.Properties.Resources.EmptyFolder }, false);
				}
			}
			else
			{
				tab.NavigationConfiguration.InitialLayoutItem = layoutItem;
			}

			// Time, export markers, playback speed and autoplay are used only in playback mode and
			// are ignored in live mode.
			if (isPlaybackMode)
			{
				tab.IsPlaybackMode = true;
				Application.DeepLinks.DeepLinkTabHelper.TrySetTimestampAndExportMarkers(tab, time, exportMarkerStart, exportMarkerStop);
				Application.DeepLinks.DeepLinkTabHelper.TrySetPlaybackSpeed(tab, playbackSpeed);
				Application.DeepLinks.DeepLinkTabHelper.TrySetAutoPlay(tab, autoPlay);
			}

			tabService.AddTab(tab, tabService.MainTabGroupId);
		}

		public void OpenSmartSearch(Guid tabGroupId = default)
		{
			if (!HasPermissionsToAccess(Settings.TabIdentifier.SmartSearch))
				return;

			// Seeded with a camera, unlike the view-based openers.
			var tab = smartSearchProvider();
			SetInitialCameraNavigation(tab);
			tabService.AddTab(tab, tabGroupId);
		}

		public void OpenExternalData(Guid tabGroupId = default)
		{
			if (!HasPermissionsToAccess(Settings.TabIdentifier.ExternalData))
				return;

			var tab = externalDataProvider();
			SetInitialViewNavigation(tab);
			tabService.AddTab(tab, tabGroupId);
		}

		public void OpenHotkeys(Guid tabGroupId = default)
		{
			if (!HasPermissionsToAccess(Settings.TabIdentifier.Hotkeys)) return;

			var tab = tabService.Tabs.FirstOrDefault((t) => t is Application.Hotkey.HotkeyTab.HotkeyTabViewModel);
			if (tab != null)
			{
				tabService.RequestSelection(tab);
				return;
			}

			tab = hotkeyTabViewProvider();
			tabService.AddTab(tab, tabGroupId);
		}

		/// <summary>
		/// No permission check is made; the name is assigned as given, null included.
		/// </summary>
		public void OpenWebPage(string address, string name = null, Guid tabGroupId = default)
		{
			var tab = webTabViewProvider(address);
			tab.Name = name;
			tabService.AddTab(tab, tabGroupId);
		}

		/// <summary>
		/// Builds a device web tab and adds it only if an endpoint can be set up; on failure the
		/// tab is dropped after a warning.
		/// </summary>
		public void OpenDeviceWebPage(Telvonex.ClientCommunication.Servers.ServerId serverId, string name, int? deviceId, string model, WindowsClientApi.DeviceHandling.Devices.ApiModeDto apiMode, string discoveryId, Guid tabGroupId = default)
		{
			var tab = deviceWebTabViewProvider();
			tab.Name = name;
			tab.TelemetryMetaInfo = $"Model: {model}";

			bool isEndpointSetUp = false;
			// The web page setting is on for every API mode except ApiModeNone and
			// ApiModeNoHttpGwServer.
			bool isWebPageInDeviceConfigurationEnabled = apiMode != WindowsClientApi.DeviceHandling.Devices.ApiModeDto.ApiModeNone && apiMode != WindowsClientApi.DeviceHandling.Devices.ApiModeDto.ApiModeNoHttpGwServer;
			// A device id is preferred over a discovery id, and both paths need a non-empty server
			// id; with neither, the endpoint stays unset and the call fails.
			if (serverId != Telvonex.ClientCommunication.Servers.ServerId.Empty && deviceId.HasValue)
			{
				isEndpointSetUp = tab.SetupWebBrowserEndpoint(serverId, deviceId, isWebPageInDeviceConfigurationEnabled);
			}
			else if (serverId != Telvonex.ClientCommunication.Servers.ServerId.Empty && !string.IsNullOrEmpty(discoveryId))
			{
				isEndpointSetUp = tab.SetupWebBrowserEndpoint(serverId, discoveryId, isWebPageInDeviceConfigurationEnabled);
			}

			if (!isEndpointSetUp)
			{
				Log.Warn("Failed to open device web tab.");
				return;
			}

			tabService.AddTab(tab, tabGroupId);
		}

		/// <summary>
		/// Same as the overload below with no query string.
		/// </summary>
		public void OpenComponentWebPage(Common.Cache.ComponentWebPages.Data.ComponentWebPageModel componentWebPageModel, Guid tabGroupId = default)
		{
			OpenComponentWebPage(componentWebPageModel, null, tabGroupId);
		}

		public void OpenComponentWebPage(Common.Cache.ComponentWebPages.Data.ComponentWebPageModel componentWebPageModel, string? queryString, Guid tabGroupId = default)
		{
			// HasPermissionsToAccess always passes for ComponentWebPage, so this check never stops
			// the call.
			if (!HasPermissionsToAccess(Settings.TabIdentifier.ComponentWebPage))
				return;

			// componentWebPageModel is dereferenced here and below without a null check, so null
			// throws.
			Log.Info($"Opening web tab for webpage (Key:{componentWebPageModel.WebPageKey})");
			var tab = componentWebTabProvider(componentWebPageModel, null);

			// A null or empty query string leaves the tab's QueryString as created.
			if (!string.IsNullOrEmpty(queryString))
			{
				tab.QueryString = queryString;
			}

			// Written only when no group is given and the page has a server; the ServerId is cast
			// to Guid for the setting.
			if (tabGroupId == default && componentWebPageModel.ServerId != Telvonex.ClientCommunication.Servers.ServerId.Empty)
			{
				// If this webpage is associated with a server we set that as selected server if config page is opened. (RequestSelection from open config)
				// Or the configuration was forced to Item 0
				generalUserSettings.SelectedConfigurationServerId = (Guid)componentWebPageModel.ServerId;
			}

			tabService.AddTab(tab, tabGroupId);
		}

		/// <summary>
		/// Checks arguments but not permissions, and always selects the new tab on the screen.
		/// </summary>
		public void OpenViewInScreen(Common.UI.Screen screen, Views.Data.LayoutItem item)
		{
			Telvonex.Core.Contracts.Parameter.RequiresNotNull(screen);
			Telvonex.Core.Contracts.Parameter.RequiresNotNull(item);

			var tab = navigationTabViewProvider();
			tab.NavigationConfiguration.InitialLayoutItem = item;
			OpenTabInScreen(screen, tab, true);
		}

		public void OpenCameraInScreen(Common.UI.Screen screen, Common.Cameras.Data.CameraModel camera)
		{
			Telvonex.Core.Contracts.Parameter.RequiresNotNull(screen);
			Telvonex.Core.Contracts.Parameter.RequiresNotNull(camera);

			var tab = navigationTabViewProvider();
			tab.NavigationConfiguration.InitialCamera = camera;
			OpenTabInScreen(screen, tab, true);
		}

		/// <summary>
		/// Same seeding as OpenViewInScreen, but the tab goes into a newly created window.
		/// </summary>
		public void OpenViewInNewWindow(Views.Data.LayoutItem item)
		{
			Telvonex.Core.Contracts.Parameter.RequiresNotNull(item);

			var tab = navigationTabViewProvider();
			tab.NavigationConfiguration.InitialLayoutItem = item;
			OpenTabInNewWindow(tab, true);
		}

		public void OpenCameraInNewWindow(Common.Cameras.Data.CameraModel camera)
		{
			Telvonex.Core.Contracts.Parameter.RequiresNotNull(camera);

			var tab = navigationTabViewProvider();
			tab.NavigationConfiguration.InitialCamera = camera;
			OpenTabInNewWindow(tab, true);
		}

		/// <summary>
		/// The only screen-free camera opener that returns the tab, so the caller can keep working
		/// with it.
		/// </summary>
		public ITabViewModel OpenCameraInNewTab(Common.Cameras.Data.CameraModel camera)
		{
			Telvonex.Core.Contracts.Parameter.RequiresNotNull(camera);

			var tab = navigationTabViewProvider();
			tab.NavigationConfiguration.InitialCamera = camera;
			tabService.AddTab(tab, tabService.MainTabGroupId);
			return tab;
		}

		/// <summary>
		/// Always playback mode in the main group; camera is not null-checked here.
		/// </summary>
		public void OpenCameraInRecordings(Common.Cameras.Data.CameraModel camera, DateTime? time, DateTime? exportMarkerStart, DateTime? exportMarkerStop, double? playbackSpeed = null, bool autoPlay = false)
		{
			if (!HasPermissionsToAccess(Settings.TabIdentifier.Recordings))
			{
				Log.Warn("Failed to open the recording tab, missing permissions");
				return;
			}
				

			var tab = navigationTabViewProvider();
			tab.NavigationConfiguration.InitialCamera = camera;
			tab.IsPlaybackMode = true;
			Application.DeepLinks.DeepLinkTabHelper.TrySetTimestampAndExportMarkers(tab, time, exportMarkerStart, exportMarkerStop);
			Application.DeepLinks.DeepLinkTabHelper.TrySetPlaybackSpeed(tab, playbackSpeed);
			Application.DeepLinks.DeepLinkTabHelper.TrySetAutoPlay(tab, autoPlay);

			tabService.AddTab(tab, tabService.MainTabGroupId);
		}

		/// <summary>
		/// Picks the target group by screen DeviceName: a monitor window already on that screen,
		/// else the main group when it is the application window's screen, else a new monitor
		/// window.
		/// </summary>
		public void OpenTabInScreen(Common.UI.Screen screen, ITabViewModel newTab, bool autoNavigate = true)
		{
			var existingMonitor = monitorService.Monitors.FirstOrDefault(m => m.Screen.DeviceName == screen.DeviceName);
			var applicationScreen = screenService.FromApplicationWindow();

			if (existingMonitor != null)
			{
				tabService.AddTab(newTab, existingMonitor.TabNavigationViewModel.TabGroupId, autoNavigate);
			}
			else if (screen.DeviceName == applicationScreen.DeviceName)
			{
				tabService.AddTab(newTab, tabService.MainTabGroupId, autoNavigate);
			}
			else
			{
				// The tab is added to the new window's group before the window is shown.
				var monitor = tabWindowModelProvider(screen, true);
				tabService.AddTab(newTab, monitor.TabNavigationViewModel.TabGroupId, autoNavigate);
				monitorService.ShowMonitor(monitor);
			}
		}

		/// <summary>
		/// Always makes a new window model on the application's screen, passing false where
		/// OpenTabInScreen passes true.
		/// </summary>
		public void OpenTabInNewWindow(ITabViewModel newTab, bool autoNavigate = true)
		{
			var applicationScreen = screenService.FromApplicationWindow();

			var monitor = tabWindowModelProvider(applicationScreen, false);
			tabService.AddTab(newTab, monitor.TabNavigationViewModel.TabGroupId, autoNavigate);

			monitorService.ShowMonitor(monitor);
		}

		/// <summary>
		/// Opens a navigation tab in the main group that shows only a status message.
		/// </summary>
		public void OpenStatusViewInNavigationTab(string statusMessage, bool isPlayBack = false, Telvonex.ClientCommunication.Servers.ServerId? serverId = null, Views.Tab.Navigation.INavigationGroupPlugin? navigationGroupPlugin = null)
		{
			var navigationTab = navigationTabViewProvider();
			navigationTab.IsPlaybackMode = isPlayBack;

			// With both a server and a group plugin the tab starts by expanding that group;
			// otherwise its initial camera is a model built from nulls and an empty server id.
			if (serverId != null && navigationGroupPlugin != null)
			{
				navigationTab.NavigationConfiguration.InitialGroupToExpand = new Tuple<Telvonex.ClientCommunication.Servers.ServerId, Views.Tab.Navigation.INavigationGroupPlugin>(serverId.Value, navigationGroupPlugin);
			}
			else
			{
				navigationTab.NavigationConfiguration.InitialCamera = new Common.Cameras.Data.CameraModel(null, null, new Telvonex.ClientCommunication.Servers.ServerId(Guid.Empty));
			}

			tabService.AddTab(navigationTab, tabService.MainTabGroupId);
			// Navigation to the status view happens after AddTab, on a layout item with null
			// values and an empty server id.
			navigationTab.Navigate(new Views.Status.StatusViewModel(new Views.Data.ViewGroupLayoutItem(null, null, Telvonex.ClientCommunication.Servers.ServerId.Empty), null, navigationTab.TabId) { Status = statusMessage }, false);
		}

		/// <summary>
		/// Opens a server's root folder: its first item through OpenView, or a status tab that
		/// expands the server's group when the root is empty.
		/// </summary>
		public void OpenServerFolderInNavigationTab(Views.Data.RootViewFrame rootViewFrame, Views.Tab.Navigation.IViewNavigationGroupPlugin viewNavigationGroupPlugin, bool isPlayback = false)
		{
			if (rootViewFrame == null)
			{
				Log.Warn("Failed to navigate to server folder");
				return;
			}

			if (rootViewFrame.LayoutItems.Any())
			{
				OpenView(rootViewFrame.LayoutItems.First(), isPlayback);
			}
			else
			{
				OpenStatusViewInNavigationTab(string.Empty, isPlayback, rootViewFrame.ServerId, viewNavigationGroupPlugin);
			}

			// Logged even when OpenView returned early on a refused permission.
			Log.Debug("Opened and navigated to a server folder");
		}

		/// <summary>
		/// Does nothing for a tab that is not a configuration tab, and warns when no item matches
		/// the page's WebPageKey.
		/// </summary>
		private static void TrySetSelectedComponentInConfiguration(ITabViewModel tabViewModel, Common.Cache.ComponentWebPages.Data.ComponentWebPageModel componentConfigurationPage, string? queryString = null)
		{
			if (tabViewModel is Configuration.Tab.ConfigurationTabViewModel configurationTab)
			{
				var configurationItem = configurationTab.ConfigurationItems.FirstOrDefault(i => i is Configuration.WebPage.ComponentWebPageConfigurationViewModel config && config.WebPageKey == componentConfigurationPage.WebPageKey);
				if (configurationItem == null)
				{
					Log.Warn($"Failed to find configuration item with web page key: {componentConfigurationPage.WebPageKey}");
					return;
				}

				// The query string is applied to the item's web page before the item is selected.
				if (!string.IsNullOrEmpty(queryString))
				{
					if (configurationItem is Configuration.WebPage.ComponentWebPageConfigurationViewModel componentWebPageConfigurationViewModel)
					{
						componentWebPageConfigurationViewModel.WebPageViewModel.NavigateWithQueryString(queryString);
					}
				}

				configurationTab.SelectedItem = configurationItem;
				// The server is set after selection, using the page's ServerId.
				TrySetSelectedServer(configurationItem, componentConfigurationPage.ServerId);
			}
		}

		/// <summary>
		/// Try to set the selected <see cref="Server"/> within the <see cref="Common.UI.Controls.WebPage.WebpageControlViewModel"/>.
		/// This is only possible if the <see cref="Configuration.Tab.IConfigurationItem"/> is a <see cref="Configuration.WebPage.ComponentWebPageConfigurationViewModel"/>.
		/// </summary>
		/// <param name="item">The configuration item.</param>
		/// <param name="serverId">The <see cref="Telvonex.ClientCommunication.Servers.ServerId"/> of the <see cref="Server"/> to choose.</param>
		private static void TrySetSelectedServer(Configuration.Tab.IConfigurationItem item, Telvonex.ClientCommunication.Servers.ServerId serverId)
		{
			// Only a component web page item whose server selector is a
			// ServerSelectionControlViewModel can have its server set.
			if (item is not (Configuration.WebPage.ComponentWebPageConfigurationViewModel { WebPageViewModel.ServerSelectionViewModel: Common.UI.Controls.ServerSelection.ServerSelectionControlViewModel viewModel } ))
			{
				Log.Warn($"Unable to select server for configuration item: {item.Title}");
				return;
			}

			// Refresh is called before ServerViewModels is searched, so the lookup sees whatever
			// that call changes.
			viewModel.RefreshControlVisibilityAndUpdateServerSelection();
			var serverViewModel = viewModel.ServerViewModels.FirstOrDefault(s => s.ServerId.Equals(serverId));

			if (serverViewModel == null)
			{
				Log.Warn($"Failed to select server with server ID: {serverId}");
				return;
			}

			viewModel.SelectedServerViewModel = serverViewModel;
			Log.Debug($"Selected server with server ID: {serverId}");
		}

		/// <summary>
		/// Seeds a new tab's initial camera from the selected tab; nothing is set when the selected
		/// tab has no navigated item.
		/// </summary>
		private void SetInitialCameraNavigation(Views.Tab.NavigationTabViewModelBase navigationTab)
		{
			var navigated = TryGetNavigationItem(tabService.SelectedTab);
			if (navigated != null)
			{
				// A camera shown on its own is used directly.
				if (!navigated.LayoutItem.ViewFrameId.HasValue && navigated.ViewFrame is Views.Data.CameraViewFrame cameraFrame)
				{
					navigationTab.NavigationConfiguration.InitialCamera = cameraFrame.Camera;
					return;
				}

				if (tabService.SelectedTab is Views.Tab.NavigationTabViewModelBase selectedTab)
				{
					// Otherwise the selected camera inside the navigated view is searched; a null
					// result is also assigned.
					var selectedCamera = TryGetSelectedCameraModel(selectedTab.NavigatedView);
					navigationTab.NavigationConfiguration.InitialCamera = selectedCamera;
				}
			}
		}

		/// <summary>
		/// Seeds a new tab from the selected tab, using a camera shown on its own as the initial
		/// camera and anything else as the initial layout item.
		/// </summary>
		private void SetInitialViewNavigation(Views.Tab.NavigationTabViewModelBase navigationTab)
		{
			var navigated = TryGetNavigationItem(tabService.SelectedTab);
			if (navigated != null)
			{
				if (!navigated.LayoutItem.ViewFrameId.HasValue && navigated.ViewFrame is Views.Data.CameraViewFrame cameraFrame)
				{
					navigationTab.NavigationConfiguration.InitialCamera = cameraFrame.Camera;
					return;
				}

				navigationTab.NavigationConfiguration.InitialLayoutItem = navigated.LayoutItem;
			}
		}

		/// <summary>
		/// Depth-first search: a selected camera frame is returned at once, and containers search
		/// their children in order and return the first hit; for example a grid whose second child
		/// is a selected camera returns that camera, and nothing selected gives null.
		/// </summary>
		private static Common.Cameras.Data.CameraModel TryGetSelectedCameraModel(Views.ViewBase viewBase)
		{
			if (viewBase.IsSelected && viewBase.ViewFrame is Views.Data.CameraViewFrame cameraViewModel)
				return cameraViewModel.Camera;

			if (viewBase is Views.ContainerViewBase cont)
			{
				return cont.Children.Select(TryGetSelectedCameraModel).FirstOrDefault(layoutItem => layoutItem != null);
			}

			return null;
		}

		/// <summary>
		/// Returns null for any tab that is not a navigation tab.
		/// </summary>
		private static Views.Tab.Navigation.NavigationItem TryGetNavigationItem(ITabViewModel tabViewModel)
		{
			if (tabViewModel is not Views.Tab.NavigationTabViewModelBase viewTab)
				return null;
			return viewTab.NavigationViewModel.NavigatedItem;
		}

		/// <summary>
		/// Reuses one navigation tab per mode, marked for live-view or recording actions; the
		/// existing tab is moved with navigateAction and selected, while a new one is marked, set
		/// up with initialAction and added.
		/// </summary>
		private bool GoToActionTab(Guid tabGroupId, bool isPlaybackMode, DateTime? pos, Action<Views.Tab.NavigationTabViewModel> initialAction, Action<Views.Tab.NavigationTabViewModel> navigateAction)
		{
			if (isPlaybackMode
				? !permissionsCacheService.TotalPermissions.CanAccessRecordedVideo
				: !permissionsCacheService.TotalPermissions.CanAccessLiveVideo)
			{
				Log.Debug("Action tab: No permission. Mode (playback): {0}", isPlaybackMode);
				return false;
			}

			// UTC is assumed for an unspecified kind so the timeline gets a defined instant.
			if (pos != null && !pos.Value.IsKindSpecified())
			{
				// UI just assumed it is in UTC time, fix that without knowing what instant in time it may have come from otherwise.
				pos = DateTime.SpecifyKind(pos.Value, DateTimeKind.Utc);
			}

			// For example a playback request reuses only a tab with IsReceivingRecordingActions,
			// even when a live-action tab is open.
			var existingTab = tabService.Tabs.FirstOrDefault(t =>
				t is Views.Tab.NavigationTabViewModel navigationTab && ((!isPlaybackMode && navigationTab.IsReceivingLiveViewActions) || (isPlaybackMode && navigationTab.IsReceivingRecordingActions))) as Views.Tab.NavigationTabViewModel;

			if (existingTab != null)
			{
				// An existing tab is switched to the requested mode before it is moved to the new
				// position and target.
				existingTab.IsPlaybackMode = isPlaybackMode;
				existingTab.AggregatedTimelineViewModel.GoToPosition(pos);
				navigateAction(existingTab);
				tabService.RequestSelection(existingTab);
			}
			else
			{
				existingTab = navigationTabViewProvider();
				existingTab.IsPlaybackMode = isPlaybackMode;

				// The marker lets later action requests of the same mode find and reuse this tab.
				if (isPlaybackMode)
				{
					existingTab.IsReceivingRecordingActions = true;
				}
				else
				{
					existingTab.IsReceivingLiveViewActions = true;
				}

				existingTab.AggregatedTimelineViewModel.GoToPosition(pos);
				initialAction(existingTab);
				tabService.AddTab(existingTab, tabGroupId);
			}

			return true;
		}

		/// <summary>
		/// Needs general access plus live access in live mode or playback access in playback mode.
		/// </summary>
		private static bool IsAccessible(bool isPlaybackMode, Common.Cameras.Data.CameraModel camera)
		{
			return camera.UserPrivileges.HasAccess && ((isPlaybackMode && camera.UserPrivileges.HasPlaybackAccess) || (!isPlaybackMode && camera.UserPrivileges.HasLiveAccess));
		}
	}
}
