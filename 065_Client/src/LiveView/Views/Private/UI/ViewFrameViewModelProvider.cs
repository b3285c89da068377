/*
 * Builds the view model for each layout item of a live-view page, choosing a concrete view model
 * class from the runtime type of the item's view frame. One object holds every service it is given
 * and hands each view model only the ones it needs, passing itself into every view model it
 * builds. Create rejects a missing page, gives an empty slot a plain view model, and sends items
 * whose parent is a map view model to map-item view models. All other items go through
 * CreateViewModel, which also substitutes a no-access view model and sets a forced quality level
 * from user settings or the parent. CanCreate accepts every layout item except folder frames.
 */
using System;
using Telvonex.Core.DependencyInjection;
using Telvonex.DependencyInjection;
using Telvonex.UI.UIDispatcher;
using Client.LiveView.Views.Data;
using Client.LiveView.Views.UI;
using Client.LiveView.OnScreenControl;
using Client.LiveView.Ptz;
using Client.Recording.WorkspaceRecordings.Playback;
using Client.Recording.WorkspaceRecordings.Searcher;
using Client.Recording.WorkspaceRecordings.SmartSearch;
using Client.LiveView.Views.MapItems;
using Client.LiveView.Views.Process;
using Client.LiveView.Settings;
using Client.Common.Cache;
using Client.Common.Cache.Cameras;
using Client.Common.Cache.Devices;
using Client.Configuration.Cameras.ViewSettings;
using Client.Configuration.Rules.ButtonHandling;
using Client.Common.Cameras.Data;
using Client.Common.AuditLogging;
using Client.Common.UI.Controls;
using Client.Common.UI.Controls.CustomToolTip;
using Client.Common.UI.Customization;
using Telvonex.ClientCommunication.Servers;
using Telvonex.ClientCommunication.Prism;
using Client.Views.Cameras;
using ILiveViewUserSettings = Client.Views.Settings.ILiveViewUserSettings;

namespace Client.LiveView.Views.Private.UI
{
	[SingleInstance]
	public class ViewFrameViewModelProvider : IViewFrameViewModelProvider
	{
		private readonly IMapItemContextMenuService mapItemContextMenuService;
		private readonly ICacheService cacheService;
		private readonly ICameraCacheService cameraCacheService;
		private readonly IPtzCommandService ptzCommandService;
		private readonly ICameraContextMenuService cameraContextMenuService;
		private readonly IServerInformationService serverInformationService;
		private readonly ILiveViewAuditLog liveViewAuditLog;
		private readonly IServerSelectionService serverSelectionService;
		private readonly IButtonConfigurationService buttonConfigurationService;
		private readonly IButtonSubscriptionService buttonSubscriptionService;
		private readonly IImageProvider imageProvider;
		private readonly IDispatcherService dispatcherService;
		/// <summary>
		/// Factory that turns one button configuration into its map control view model; it is
		/// handed only to MapViewFrameViewModel.
		/// </summary>
		private readonly Func<ButtonConfiguration, ButtonMapItemControlViewModel> buttonConfigurationProvider;
		private readonly SmartSearchViewState smartSearchViewState;
		private readonly ISmartSearchOverlayService smartSearchOverlayService;
		private readonly IPlaybackContextMenuService playbackContextMenuService;
		private readonly IRecordingSearchService recordingSearchService;
		private readonly IViewFrameService viewFrameService;
		private readonly IPlaybackVolumeService playbackVolumeService;
		private readonly IRenderingClientSettings renderingClientSettings;
		private readonly ILiveViewUserSettings liveViewUserSettings;
		/// <summary>
		/// Factory for camera tooltips, taking the camera and a text callback; only
		/// CameraMapItemViewModel receives it.
		/// </summary>
		private readonly Func<CameraModel, Func<string>, ICameraToolTipViewModel> cameraToolTipViewModelProvider;
		/// <summary>
		/// Kept as factories rather than instances and passed on unchanged; both may be null
		/// according to the constructor annotations.
		/// </summary>
		private readonly Func<IOldOnScreenControlService> onScreenControlServiceProvider;
		private readonly Func<ICameraContextMenuService> cameraContextMenuServiceProvider;
		/// <summary>
		/// The customization settings reach only the camera frame view model.
		/// </summary>
		private readonly ICustomizationClientSettings customizationClientSettings;
		/// <summary>
		/// Used only when building hotspot frame view models.
		/// </summary>
		private readonly IHotspotService hotspotService;
		/// <summary>
		/// Used only when building aux-device map items, and may be null.
		/// </summary>
		private readonly IDeviceCacheService deviceCacheService;

		/// <summary>
		/// For fake DI resolution support.
		/// </summary>
		public ViewFrameViewModelProvider()
			: this(
				ServiceLocator.Get<IMapItemContextMenuService>(),
				ServiceLocator.Get<ICacheService>(),
				ServiceLocator.Get<ICameraCacheService>(),
				ServiceLocator.Get<IPtzCommandService>(),
				ServiceLocator.Get<ICameraContextMenuService>(),
				ServiceLocator.Get<IServerInformationService>(),
				ServiceLocator.Get<ILiveViewAuditLog>(),
				ServiceLocator.Get<IServerSelectionService>(),
				ServiceLocator.Get<IButtonConfigurationService>(),
				ServiceLocator.Get<IButtonSubscriptionService>(),
				ServiceLocator.Get<IImageProvider>(),
				ServiceLocator.Get<IDispatcherService>(),
				ServiceLocator.Get<Func<ButtonConfiguration, ButtonMapItemControlViewModel>>(),
				ServiceLocator.Get<SmartSearchViewState>(),
				ServiceLocator.Get<ISmartSearchOverlayService>(),
				ServiceLocator.Get<IPlaybackContextMenuService>(),
				ServiceLocator.Get<IRecordingSearchService>(),
				ServiceLocator.Get<IViewFrameService>(),
				ServiceLocator.Get<IPlaybackVolumeService>(),
				ServiceLocator.Get<IRenderingClientSettings>(),
				ServiceLocator.Get<ILiveViewUserSettings>(),
				ServiceLocator.Get<Func<CameraModel, Func<string>, ICameraToolTipViewModel>>(),
				ServiceResolver.Resolve<Func<IOldOnScreenControlService>>(),
				ServiceResolver.Resolve<Func<ICameraContextMenuService>>(),
				ServiceResolver.Resolve<ICustomizationClientSettings>(),
				ServiceResolver.Resolve<IHotspotService>(),
				ServiceResolver.Resolve<IDeviceCacheService>()

				)
		{
		}

		/// <summary>
		/// Stores every dependency as given, with no null checks. The last five parameters are
		/// marked as possibly null, so any view model that receives them must cope with a missing
		/// service.
		/// </summary>
		public ViewFrameViewModelProvider(
			IMapItemContextMenuService mapItemContextMenuService,
			ICacheService cacheService,
			ICameraCacheService cameraCacheService,
			IPtzCommandService ptzCommandService,
			ICameraContextMenuService cameraContextMenuService,
			IServerInformationService serverInformationService,
			ILiveViewAuditLog liveViewAuditLog,
			IServerSelectionService serverSelectionService,
			IButtonConfigurationService buttonConfigurationService,
			IButtonSubscriptionService buttonSubscriptionService,
			IImageProvider imageProvider,
			IDispatcherService dispatcherService,
			Func<ButtonConfiguration, ButtonMapItemControlViewModel> buttonConfigurationProvider,
			SmartSearchViewState smartSearchViewState,
			ISmartSearchOverlayService smartSearchOverlayService,
			IPlaybackContextMenuService playbackContextMenuService,
			IRecordingSearchService recordingSearchService,
			IViewFrameService viewFrameService,
			IPlaybackVolumeService playbackVolumeService,
			IRenderingClientSettings renderingClientSettings,
			ILiveViewUserSettings liveViewUserSettings,
			Func<CameraModel, Func<string>, ICameraToolTipViewModel> cameraToolTipViewModelProvider,
		[JetBrains.Annotations.CanBeNull]
			Func<IOldOnScreenControlService> onScreenControlServiceProvider,
			[JetBrains.Annotations.CanBeNull]
			Func<ICameraContextMenuService> cameraContextMenuServiceProvider,
		[JetBrains.Annotations.CanBeNull]
			ICustomizationClientSettings customizationClientSettings,
		[JetBrains.Annotations.CanBeNull]
			IHotspotService hotspotService,
		[JetBrains.Annotations.CanBeNull]
			IDeviceCacheService deviceCacheService)
		{
			this.mapItemContextMenuService = mapItemContextMenuService;
			this.cacheService = cacheService;
			this.cameraCacheService = cameraCacheService;
			this.ptzCommandService = ptzCommandService;
			this.cameraContextMenuService = cameraContextMenuService;
			this.serverInformationService = serverInformationService;
			this.liveViewAuditLog = liveViewAuditLog;
			this.serverSelectionService = serverSelectionService;
			this.buttonConfigurationService = buttonConfigurationService;
			this.buttonSubscriptionService = buttonSubscriptionService;
			this.imageProvider = imageProvider;
			this.dispatcherService = dispatcherService;
			this.buttonConfigurationProvider = buttonConfigurationProvider;
			this.smartSearchViewState = smartSearchViewState;
			this.smartSearchOverlayService = smartSearchOverlayService;
			this.playbackContextMenuService = playbackContextMenuService;
			this.recordingSearchService = recordingSearchService;
			this.viewFrameService = viewFrameService;
			this.playbackVolumeService = playbackVolumeService;
			this.renderingClientSettings = renderingClientSettings;
			this.liveViewUserSettings = liveViewUserSettings;
			this.cameraToolTipViewModelProvider = cameraToolTipViewModelProvider;
			this.onScreenControlServiceProvider = onScreenControlServiceProvider;
			this.cameraContextMenuServiceProvider = cameraContextMenuServiceProvider;
			this.customizationClientSettings = customizationClientSettings;
			this.hotspotService = hotspotService;
			this.deviceCacheService = deviceCacheService;
		}

		/// <summary>
		/// The page view model is required in every case and is checked before anything else, so
		/// even an empty slot with a null page view model throws.
		/// </summary>
		public IViewFrameViewModel Create(LayoutItem layoutItem, IViewFrameViewModel parentViewModel, IViewPageViewModel viewPageViewModel)
		{
			if (viewPageViewModel == null)
			{
				throw new ArgumentNullException(nameof(viewPageViewModel));
			}

			if (layoutItem == null)
			{
				// A null layout item is an empty slot. It gets the base view model with no layout
				// item and skips the access and forced-quality logic in CreateViewModel.
				return new ViewFrameViewModel(null, parentViewModel, viewPageViewModel, this, liveViewUserSettings);
			}

			// Only a direct parent of type MapViewFrameViewModel sends the item to the map-item
			// path; the same frame types under any other parent become ordinary frame view models.
			if (parentViewModel is MapViewFrameViewModel)
			{
				return CreateMapItemViewModel(layoutItem, parentViewModel, viewPageViewModel);
			}

			return CreateViewModel(layoutItem, parentViewModel, viewPageViewModel);
		}

		/// <summary>
		/// Only a folder frame is refused. A null layout item, a layout item with no frame, and
		/// every other frame type all return true.
		/// </summary>
		public bool CanCreate(LayoutItem layoutItem)
		{
			if (layoutItem == null)
			{
				return true;
			}

			var folderViewFrame = layoutItem.ViewFrame as FolderViewFrame;
			if (folderViewFrame != null)
			{
				return false;
			}

			return true;
		}

		private IViewFrameViewModel CreateViewModel(LayoutItem layoutItem, IViewFrameViewModel parentViewModel, IViewPageViewModel viewPageViewModel)
		{
			// A frame that is present but not accessible gets the no-access view model, except a
			// camera frame, which is never redirected here. A null frame passes through. Returning
			// early also skips the forced-quality setup at the end.
			if (layoutItem.ViewFrame != null && !(layoutItem.ViewFrame is CameraViewFrame) && !layoutItem.ViewFrame.HasAccess)
			{
				return new NoAccessViewFrameViewModel(layoutItem, parentViewModel, viewPageViewModel, this, liveViewUserSettings);
			}

			// All casts are done up front, and the order of the if-chain below decides which view
			// model is built.
			var gridViewFrame = layoutItem.ViewFrame as GridViewFrame;
			var hotspotViewFrame = layoutItem.ViewFrame as HotspotViewFrame;
			var webpageViewFrame = layoutItem.ViewFrame as WebpageViewFrame;
			var additionalViewFrame = layoutItem.ViewFrame as SequenceViewFrame;
			var playbackViewFrame = layoutItem.ViewFrame as PlaybackViewFrame;
			var cameraViewFrame = layoutItem.ViewFrame as CameraViewFrame;
			var mapViewFrame = layoutItem.ViewFrame as MapViewFrame;

			ViewFrameViewModel viewFrameViewModel = null;
			if (gridViewFrame != null)
			{
				viewFrameViewModel = new GridViewFrameViewModel(layoutItem, parentViewModel, viewPageViewModel, this, liveViewUserSettings);
			}
			else if (hotspotViewFrame != null)
			{
				viewFrameViewModel = new HotspotViewFrameViewModel(layoutItem, parentViewModel, viewPageViewModel, this, liveViewUserSettings, hotspotService);
			}
			else if (webpageViewFrame != null)
			{
				viewFrameViewModel = new WebpageViewFrameViewModel(layoutItem, parentViewModel, viewPageViewModel, this, liveViewUserSettings);
			}
			else if (additionalViewFrame != null)
			{
				// Sequence frames need the PTZ command service and the dispatcher in addition to
				// the common arguments.
				viewFrameViewModel = new Client.LiveView.Views.Private.UI.Sequence.SequenceViewFrameViewModel(layoutItem, parentViewModel, viewPageViewModel, this, liveViewUserSettings,
					ptzCommandService, dispatcherService);
			}
			else if (playbackViewFrame != null)
			{
				viewFrameViewModel = CreatePlaybackViewFrameViewModel(layoutItem, parentViewModel, viewPageViewModel);
			}
			else if (layoutItem.ViewFrame == null && viewPageViewModel.ViewPageContainer is PlaybackControl)
			{
				viewFrameViewModel = CreatePlaybackViewFrameViewModel(layoutItem, parentViewModel, viewPageViewModel);
			}
			else if (cameraViewFrame != null)
			{
				viewFrameViewModel = new CameraViewFrameViewModel(layoutItem, parentViewModel, viewPageViewModel, this, renderingClientSettings, liveViewUserSettings, ptzCommandService, serverInformationService, liveViewAuditLog, dispatcherService,
					onScreenControlServiceProvider, cameraContextMenuServiceProvider, customizationClientSettings);
			}
			else if (mapViewFrame != null)
			{
				viewFrameViewModel = new MapViewFrameViewModel(layoutItem, parentViewModel, viewPageViewModel, this, serverSelectionService, buttonConfigurationService, buttonSubscriptionService, imageProvider, dispatcherService,
					buttonConfigurationProvider, liveViewUserSettings);
			}
			else
			{
				// Fallback for a null frame outside playback, and for any frame type not matched
				// above.
				viewFrameViewModel = new ViewFrameViewModel(layoutItem, parentViewModel, viewPageViewModel, this, liveViewUserSettings);
			}

			// The user-settings quality is applied unless the parent is in a hotspot. With no
			// parent, the ?? turns the null into false, so the setting is applied.
			if (!(parentViewModel?.IsInHotspot ?? false))
			{
				viewFrameViewModel.ForcedQualityLevel = liveViewUserSettings.GetForcedQuality(CachedViewFrames.Find(layoutItem.ViewFrame));
			}

			// A parent's non-zero level overrides the setting, so zero means no forced level is
			// set. For example, if the settings give 2 and the parent has 3, the child gets 3. If
			// the parent has 0, the child keeps 2. Inside a hotspot with a parent at 0, neither
			// assignment runs, so the child keeps the default from its constructor.
			if (parentViewModel != null && parentViewModel.ForcedQualityLevel != 0)
			{
				viewFrameViewModel.ForcedQualityLevel = parentViewModel.ForcedQualityLevel;
			}

			return viewFrameViewModel;
		}

		/// <summary>
		/// Shared by the explicit playback-frame branch and the empty-slot-in-playback-container
		/// branch, so both get identical wiring.
		/// </summary>
		private PlaybackViewFrameViewModel CreatePlaybackViewFrameViewModel(LayoutItem layoutItem, IViewFrameViewModel parentViewModel, IViewPageViewModel viewPageViewModel)
		{
			return new PlaybackViewFrameViewModel(
				layoutItem,
				smartSearchViewState,
				parentViewModel,
				viewPageViewModel,
				this,
				smartSearchOverlayService,
				serverSelectionService,
				serverInformationService,
				playbackContextMenuService,
				recordingSearchService,
				viewFrameService,
				playbackVolumeService,
				cameraCacheService,
				liveViewUserSettings);
		}

		/// <summary>
		/// Map items skip the access check and the forced-quality setup that CreateViewModel
		/// performs. Hotspot and playback frames have no branch here and fall through to the base
		/// map item.
		/// </summary>
		private IViewFrameViewModel CreateMapItemViewModel(LayoutItem layoutItem, IViewFrameViewModel parentViewModel, IViewPageViewModel viewPageViewModel)
		{
			var gridViewFrame = layoutItem.ViewFrame as GridViewFrame;
			var webpageViewFrame = layoutItem.ViewFrame as WebpageViewFrame;
			var additionalViewFrame = layoutItem.ViewFrame as SequenceViewFrame;
			var cameraViewFrame = layoutItem.ViewFrame as CameraViewFrame;
			var mapViewFrame = layoutItem.ViewFrame as MapViewFrame;
			var auxDeviceViewFrame = layoutItem.ViewFrame as AuxDeviceViewFrame;

			ViewFrameViewModel viewFrameViewModel = null;
			if (gridViewFrame != null)
			{
				viewFrameViewModel = new GridMapItemViewModel(layoutItem, parentViewModel, viewPageViewModel, this, mapItemContextMenuService, liveViewUserSettings, onScreenControlServiceProvider);
			}
			else if (webpageViewFrame != null)
			{
				viewFrameViewModel = new WebpageMapItemViewModel(layoutItem, parentViewModel, viewPageViewModel, this, mapItemContextMenuService, liveViewUserSettings, onScreenControlServiceProvider);
			}
			else if (auxDeviceViewFrame != null)
			{
				// Checked before sequence and camera frames; this is the only place the device
				// cache service is used.
				viewFrameViewModel = new AuxDeviceMapItemViewModel(layoutItem, parentViewModel, viewPageViewModel, this, mapItemContextMenuService, liveViewUserSettings, onScreenControlServiceProvider,
					serverInformationService, deviceCacheService);
			}
			else if (additionalViewFrame != null)
			{
				// Sequence frames inside a map are shown as salvo map items.
				viewFrameViewModel = new SalvoMapItemViewModel(layoutItem, parentViewModel, viewPageViewModel, this, mapItemContextMenuService, liveViewUserSettings, onScreenControlServiceProvider);
			}
			else if (cameraViewFrame != null)
			{
				viewFrameViewModel = new CameraMapItemViewModel(layoutItem, parentViewModel, viewPageViewModel, this, mapItemContextMenuService, serverInformationService, cacheService, liveViewUserSettings,
					cameraToolTipViewModelProvider, onScreenControlServiceProvider);
			}
			else if (mapViewFrame != null)
			{
				viewFrameViewModel = new MapMapItemViewModel(layoutItem, parentViewModel, viewPageViewModel, this, mapItemContextMenuService, dispatcherService, liveViewUserSettings, onScreenControlServiceProvider);
			}
			else
			{
				// Fallback for any unmatched frame type, including a layout item whose frame is
				// null.
				viewFrameViewModel = new MapItemViewModelBase(layoutItem, parentViewModel, viewPageViewModel, this, mapItemContextMenuService, liveViewUserSettings, onScreenControlServiceProvider);
			}

			return viewFrameViewModel;
		}
	}
}
