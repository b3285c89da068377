/*
 * Backs one playback tile in the recordings workspace. It wraps a layout item's view frame and
 * exposes zoom, pan/tilt commands, dewarp lens data and smart-search overlay state for binding,
 * and it handles cameras dropped onto the tile. Camera name, lens parameters and dewarp support
 * are read from the camera cache when the tile loads. While loaded it listens to the shared volume
 * service, the smart-search view state and server connection events. Only the selected tile writes
 * volume and mute into its PlaybackViewFrame, and navigation commands only set PtzAction when the
 * tile is selected and its recording is visible.
 */
using Telvonex.ClientCommunication.Prism;
using Telvonex.Core.Logging.Private;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.MediaEngine.Dewarp.Data;
using Telvonex.UI.Mvvm;
using Client.Application.ViewNavigation;
using Client.Common;
using Client.Common.Cache.Cameras;
using Client.Common.Cameras.Data;
using Client.LiveView.Ptz;
using Client.LiveView.Settings;
using Client.LiveView.Views.Data;
using Client.LiveView.Views.Process;
using Client.LiveView.Views.UI;
using Client.Recording.WorkspaceRecordings.Searcher;
using Client.Recording.WorkspaceRecordings.SmartSearch;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Media3D;
using Client.Views.Settings;

namespace Client.Recording.WorkspaceRecordings.Playback
{
	public class PlaybackViewFrameViewModel : ViewFrameViewModel, IPlaybackViewFrameViewModel, IViewFrameViewModel, IViewModelBase, INotifyPropertyChanged
	{
		/// <summary>
		/// Shared smart-search state: this tile writes its overlay configuration into it while
		/// selected and enabled, and reacts to its ConfigurationChanged event.
		/// </summary>
		private readonly SmartSearchViewState smartSearchViewState;

		private readonly IServerInformationService serverInformationService;

		private readonly IServerSelectionService serverSelectionService;

		private readonly IPlaybackContextMenuService playbackContextMenuService;

		private readonly IRecordingSearchService recordingSearchService;

		private readonly IViewFrameService viewFrameService;

		private readonly IPlaybackVolumeService playbackVolumeService;

		private readonly ICameraCacheService cameraCacheService;

		/// <summary>
		/// Backing field read directly by OverlayControlVisibility, IsZoomEnabled and the
		/// property-changed handler.
		/// </summary>
		private bool isSmartSearchEnabled;

		public ICommand NavigateBackCommand
		{
			get
			{
				return Get<ICommand>("NavigateBackCommand");
			}
			set
			{
				Set(value, "NavigateBackCommand");
			}
		}

		/// <summary>
		/// Built anew on each read, with this tile passed so the menu service can target it.
		/// </summary>
		public IEnumerable<MenuItemViewModelBase> ContextMenuItems => playbackContextMenuService.CreateMenuItems(this);

		public double ZoomFactor
		{
			get
			{
				return Property(() => ZoomFactor, (DummyParameter)null);
			}
			set
			{
				// Pushes the zoom into the frame when it is a PlaybackViewFrame, then stores it
				// for binding.
				PlaybackViewFrame playbackViewFrame = ViewFrame as PlaybackViewFrame;
				if (playbackViewFrame != null)
				{
					playbackViewFrame.ZoomFactor = value;
				}
				Property(() => ZoomFactor, value);
			}
		}

		public Point ZoomPoint
		{
			get
			{
				return Property(() => ZoomPoint, (DummyParameter)null);
			}
			set
			{
				Property(() => ZoomPoint, value);
			}
		}

		public PtzAction PtzAction
		{
			get
			{
				return Get<PtzAction>("PtzAction");
			}
			set
			{
				Set(value, "PtzAction");
			}
		}

		public TiltOrientation TiltOrientation
		{
			get
			{
				return Get<TiltOrientation>("TiltOrientation");
			}
			private set
			{
				Set(value, "TiltOrientation");
			}
		}

		public override bool IsDewarpSupported
		{
			get
			{
				return Get<bool>("IsDewarpSupported");
			}
			protected set
			{
				Set(value, "IsDewarpSupported");
			}
		}

		public Vector3D RadialDistortionParameters
		{
			get
			{
				return Get<Vector3D>("RadialDistortionParameters");
			}
			set
			{
				Set(value, "RadialDistortionParameters");
			}
		}

		public Vector OpticalCenter
		{
			get
			{
				return Get<Vector>("OpticalCenter");
			}
			set
			{
				Set(value, "OpticalCenter");
			}
		}

		/// <summary>
		/// The cast binds before the multiplication, so Y is truncated first: an optical centre Y
		/// of 540.6 gives 540 * 2 = 1080.
		/// </summary>
		public int NativeImageHeight => (int)OpticalCenter.Y * 2;

		public bool IsRecordingVisible
		{
			get
			{
				return Property(() => IsRecordingVisible, (DummyParameter)null);
			}
			set
			{
				// IsSmartSearchEnabled is re-raised here so bindings on it are re-read whenever
				// recording visibility changes.
				Property(() => IsRecordingVisible, value);
				OnPropertiesChanged(() => IsSmartSearchEnabled);
			}
		}

		public string CameraName => ViewFrame.Name;

		public string ServerName
		{
			get
			{
				// Looked up on every read; an unknown server gives an empty name rather than null.
				ServerInformation serverInformation = serverInformationService.TryGetServerInformation(ViewFrame.ServerId);
				return serverInformation?.Name ?? string.Empty;
			}
		}

		public CameraModel Camera
		{
			get
			{
				// Only playback frames have a camera to look up; other frames give null, as does a
				// camera missing from the cache.
				if (ViewFrame is PlaybackViewFrame playbackViewFrame)
				{
					CameraId cameraId = new CameraId(playbackViewFrame.CameraId, ViewFrame.ServerId);
					return cameraCacheService.FindCamera(cameraId);
				}
				return null;
			}
		}

		public bool IsSmartSearchEnabled
		{
			get
			{
				return isSmartSearchEnabled;
			}
			set
			{
				// Enabling reloads the overlay's saved polygon; disabling switches the overlay
				// off. Zoom and overlay visibility both depend on this flag, so their bindings are
				// refreshed.
				isSmartSearchEnabled = value;
				if (value)
				{
					SmartSearchOverlayControlViewModel.ReloadPolygonUserSetting();
				}
				else
				{
					SmartSearchOverlayControlViewModel.IsSmartSearchEnabled = false;
				}
				OnPropertiesChanged(() => IsZoomEnabled);
				OnPropertiesChanged(() => OverlayControlVisibility);
			}
		}

		public override bool CanBeSetToHotspot => false;

		public Visibility OverlayControlVisibility
		{
			get
			{
				// Hidden while smart search is active, or when the tile is not in a grid.
				if (isSmartSearchEnabled)
				{
					return Visibility.Collapsed;
				}
				if (!base.IsInGrid)
				{
					return Visibility.Collapsed;
				}
				return Visibility.Visible;
			}
		}

		public bool IsZoomEnabled
		{
			get
			{
				// Zoom is allowed only when smart search is off and the camera does not support
				// dewarp.
				if (!isSmartSearchEnabled)
				{
					return !IsDewarpSupported;
				}
				return false;
			}
		}

		public SmartSearchConfiguration SmartSearchConfiguration => SmartSearchOverlayControlViewModel.SmartSearchConfiguration;

		public ISmartSearchOverlayControlViewModel SmartSearchOverlayControlViewModel
		{
			get
			{
				return Property(() => SmartSearchOverlayControlViewModel, (DummyParameter)null);
			}
            private set
            {
                Property(() => SmartSearchOverlayControlViewModel, value);
            }
        }

		public object DataObject
		{
			get
			{
				// Requires a PlaybackViewFrame, since the direct cast throws otherwise. The drag
				// payload is a new layout item holding just this tile's camera on its server.
				PlaybackViewFrame playbackViewFrame = (PlaybackViewFrame)ViewFrame;
				ServerId serverId = ViewFrame.ServerId;
				LayoutItem sourceLayoutItem = viewFrameService.CreateLayoutItem(serverId, new CameraId[1]
				{
					new CameraId(playbackViewFrame.CameraId, serverId)
				});
				return new PlaybackViewDropData(sourceLayoutItem);
			}
		}

		public PlaybackViewFrameViewModel(LayoutItem layoutItem, SmartSearchViewState smartSearchViewState, IViewFrameViewModel parentViewModel, IViewPageViewModel viewPageViewModel, IViewFrameViewModelProvider viewFrameViewModelProvider, ISmartSearchOverlayService smartSearchOverlayService, IServerSelectionService serverSelectionService, IServerInformationService serverInformationService, IPlaybackContextMenuService playbackContextMenuService, IRecordingSearchService recordingSearchService, IViewFrameService viewFrameService, IPlaybackVolumeService playbackVolumeService, ICameraCacheService cameraCacheService, ILiveViewUserSettings liveViewUserSettings)
			: base(layoutItem, parentViewModel, viewPageViewModel, viewFrameViewModelProvider, liveViewUserSettings)
		{
			// RestoreZoom uses none of the injected services, so it can run before they are
			// assigned.
			Telvonex.Core.Contracts.Parameter.RequiresNotNull(layoutItem);
			Telvonex.Core.Contracts.Parameter.RequiresNotNull(smartSearchViewState);
			Telvonex.Core.Contracts.Parameter.RequiresNotNull(serverInformationService);
			RestoreZoom();
			this.smartSearchViewState = smartSearchViewState;
			this.serverSelectionService = serverSelectionService;
			this.serverInformationService = serverInformationService;
			this.playbackContextMenuService = playbackContextMenuService;
			this.recordingSearchService = recordingSearchService;
			this.viewFrameService = viewFrameService;
			this.playbackVolumeService = playbackVolumeService;
			this.cameraCacheService = cameraCacheService;
			// The overlay must exist before any smart-search member is read.
			InitializeSmartSearchOverlayControlViewModel(smartSearchOverlayService);
			NavigateBackCommand = new RelayCommand(NavigateBack);
			PlaybackViewFrame playbackViewFrame = base.LayoutItem.ViewFrame as PlaybackViewFrame;
			// Tilt orientation is fixed at construction from the frame; non-playback frames get
			// NotApplicable.
			TiltOrientation = ((playbackViewFrame != null) ? ConvertTiltOrientation(playbackViewFrame.TiltOrientation) : TiltOrientation.NotApplicable);
		}

		protected override void OnIsSelectedChanged(bool value)
		{
			base.OnIsSelectedChanged(value);
			// A newly selected tile reports its own volume and mute to the volume service, so the
			// shared control reflects this tile.
			if (value)
			{
				NotifyPlaybackVolumeAndMute();
			}
			// Bindings are refreshed on both selection and deselection.
			NotifyAllPropertiesChanged();
		}

		public override void OnLoaded()
		{
			base.OnLoaded();
			// Every subscription made here is removed in OnUnloaded, so an unloaded tile stops
			// reacting to the shared services.
			playbackVolumeService.VolumeControlVolumeChanged += OnVolumeControlVolumeChanged;
			playbackVolumeService.VolumeControlMuteChanged += OnVolumeControlMuteChanged;
			base.PropertyChanged += OnPropertyChanged;
			smartSearchViewState.ConfigurationChanged += OnConfigurationChanged;
			serverInformationService.ServerConnectionStateChanged += OnServerConnectionStateChanged;
			if (base.IsSelected)
			{
				NotifyPlaybackVolumeAndMute();
			}
			// Fills name, lens data and dewarp support from the cache each time the tile loads.
			UpdateCameraParameters();
		}

		public override void OnUnloaded()
		{
			base.OnUnloaded();
			base.PropertyChanged -= OnPropertyChanged;
			smartSearchViewState.ConfigurationChanged -= OnConfigurationChanged;
			serverInformationService.ServerConnectionStateChanged -= OnServerConnectionStateChanged;
			playbackVolumeService.VolumeControlVolumeChanged -= OnVolumeControlVolumeChanged;
			playbackVolumeService.VolumeControlMuteChanged -= OnVolumeControlMuteChanged;
		}

		public override void ViewDropped(IViewFrameViewModel dragSource, IViewFrameViewModel dropTarget, bool isCopyAction)
		{
			ViewDropped(dragSource.LayoutItem, dropTarget, isCopyAction);
		}

		public override void ViewDropped(LayoutItem dragSource, IViewFrameViewModel dropTarget, bool isCopyAction)
		{
			// An empty ServerId on the dragged item falls back to its view frame's server.
			ServerId serverId = (dragSource.ServerId != ServerId.Empty) ? dragSource.ServerId : dragSource.ViewFrame.ServerId;
			// When this flag is off, a drop whose server differs from the target frame's server is
			// ignored.
			if (!CA.Core.FeatureToggling.DevelopmentFeatures.IsSystemServer)
			{
				ViewFrame dropTargetViewFrame = dropTarget.ViewFrame;
				if (dropTargetViewFrame != null && serverId != dropTargetViewFrame.ServerId)
				{
					return;
				}
			}
			LayoutItem layoutItem = dragSource;
			// Items whose frame is not a camera frame are opened through navigation instead of
			// being placed in this tile.
			if (!(layoutItem.ViewFrame is CameraViewFrame cameraViewFrame))
			{
				ServiceLocator.Get<IViewNavigationService>().Navigate(layoutItem);
				return;
			}
			// Drops of a missing or removed camera are ignored.
			if (cameraViewFrame.Camera == null || cameraViewFrame.Camera.IsRemoved)
			{
				return;
			}
			// Started without awaiting, so the drop handler returns at once.
			AddOrReplaceSingleCameraDropAsync(isCopyAction, cameraViewFrame).FailOnFaulted();
		}

		public override bool ZoomIn()
		{
			return TryUpdatePtzAction(PtzAction.ZoomIn);
		}

		public override bool ZoomOut()
		{
			return TryUpdatePtzAction(PtzAction.ZoomOut);
		}

		public sealed override bool RestoreZoom()
		{
			return TryUpdatePtzAction(PtzAction.RestoreZoom);
		}

		public override bool PanLeft()
		{
			return TryUpdatePtzAction(PtzAction.PanLeft);
		}

		public override bool PanRight()
		{
			return TryUpdatePtzAction(PtzAction.PanRight);
		}

		public override bool TiltUp()
		{
			return TryUpdatePtzAction(PtzAction.TiltUp);
		}

		public override bool TiltDown()
		{
			return TryUpdatePtzAction(PtzAction.TiltDown);
		}

		private bool TryUpdatePtzAction(PtzAction action)
		{
			// Leaves PtzAction unchanged and returns false unless the tile is selected and its
			// recording visible; the bool reports whether the action was set.
			if (!base.IsSelected || !IsRecordingVisible)
			{
				return false;
			}
			PtzAction = action;
			return true;
		}

		private void UpdateCameraParameters()
		{
			// Nothing changes when the frame is not a playback frame or the camera is not in the
			// cache.
			if (ViewFrame is PlaybackViewFrame playbackViewFrame)
			{
				CameraId cameraId = new CameraId(playbackViewFrame.CameraId, ViewFrame.ServerId);
				CameraModel cameraModel = cameraCacheService.FindCamera(cameraId);
				if (cameraModel != null)
				{
					ViewFrame.Name = cameraModel.Name;
					// Lens data is copied only when present, so earlier values stay otherwise,
					// while dewarp support is set from the capabilities every time.
					if (cameraModel.Capabilities.LensParameters != null)
					{
						SetLensParameters(cameraModel);
					}
					IsDewarpSupported = cameraModel.Capabilities.SupportsDewarp;
					// Refreshes every binding, since the name, the camera and dewarp-dependent
					// values such as IsZoomEnabled may have changed.
					NotifyAllPropertiesChanged();
				}
			}
		}

		private void SetLensParameters(CameraModel cameraModel)
		{
			RadialDistortionParameters = new Vector3D(cameraModel.Capabilities.LensParameters.RadialDistortionX, cameraModel.Capabilities.LensParameters.RadialDistortionY, cameraModel.Capabilities.LensParameters.RadialDistortionZ);
			OpticalCenter = new Vector(cameraModel.Capabilities.LensParameters.OpticalCenterX, cameraModel.Capabilities.LensParameters.OpticalCenterY);
		}

		private void NotifyPlaybackVolumeAndMute()
		{
			if (base.LayoutItem.ViewFrame is PlaybackViewFrame playbackViewFrame)
			{
				playbackVolumeService.NotifyNewPlaybackSelected(playbackViewFrame.Volume, playbackViewFrame.IsMuted);
			}
		}

		private void OnVolumeControlVolumeChanged(object sender, PlaybackVolumeChangedEventArgs args)
		{
			// Only the selected tile takes its volume from the shared control.
			if (base.IsSelected && base.LayoutItem.ViewFrame is PlaybackViewFrame playbackViewFrame)
			{
				playbackViewFrame.Volume = args.Volume;
			}
		}

		private void OnVolumeControlMuteChanged(object sender, PlaybackMuteChangedEventArgs args)
		{
			if (base.LayoutItem.ViewFrame is PlaybackViewFrame playbackViewFrame && base.IsSelected)
			{
				// A toggle request flips the current state; otherwise the explicit value is
				// applied.
				if (args.ToggleMute)
				{
					playbackViewFrame.IsMuted = !playbackViewFrame.IsMuted;
				}
				else
				{
					playbackViewFrame.IsMuted = args.IsMuted;
				}
			}
		}

		private async Task AddOrReplaceSingleCameraDropAsync(bool isCopyAction, CameraViewFrame cameraViewFrame)
		{
			// Frames with no camera id are ignored.
			if (!cameraViewFrame.CameraId.HasValue)
			{
				return;
			}
			// Unless the flag is on, only cameras from the currently selected server can be
			// dropped.
			if (!CA.Core.FeatureToggling.DevelopmentFeatures.IsSystemServer && cameraViewFrame.CameraServerId != serverSelectionService.SelectedServerId)
			{
				return;
			}
			CameraId newCameraId = new CameraId(cameraViewFrame.CameraId.Value, cameraViewFrame.CameraServerId);
			CameraId oldCameraId = null;
			if (ViewFrame is PlaybackViewFrame playbackViewFrame)
			{
				oldCameraId = new CameraId(playbackViewFrame.CameraId, playbackViewFrame.ServerId);
			}
			// Copy drops, or a target with no current camera, add the camera to the search.
			// Otherwise the two cameras swap places if the last search already contains the
			// dropped one. If it does not, the dropped camera replaces this tile's camera.
			if (isCopyAction || oldCameraId == null)
			{
				await recordingSearchService.AddCameraAsync(newCameraId);
			}
			else if (recordingSearchService.LastRecordingSearchCriteria.ContainsCameraId(newCameraId))
			{
				await recordingSearchService.SwapCamerasAsync(oldCameraId, newCameraId);
			}
			else
			{
				await recordingSearchService.ReplaceCameraAsync(oldCameraId, newCameraId);
			}
		}

		private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Any property change on this tile, while it is selected with smart search on, copies
			// its overlay configuration into the shared state.
			if (IsSmartSearchEnabled && base.IsSelected)
			{
				smartSearchViewState.Configuration = SmartSearchConfiguration;
			}
		}

		private void InitializeSmartSearchOverlayControlViewModel(ISmartSearchOverlayService smartSearchOverlayService)
		{
			// Each tile gets its own overlay, tied to the camera and server of its recordings; for
			// non-playback frames the ids are not set here.
			SmartSearchOverlayControlViewModel = smartSearchOverlayService.GetNewOverlay();
			if (base.LayoutItem.ViewFrame is PlaybackViewFrame playbackViewFrame)
			{
				MinimalCameraViewModel cameraModel = playbackViewFrame.CameraRecordings.Camera;
				SmartSearchOverlayControlViewModel.CameraId = cameraModel.Id.Value;
				SmartSearchOverlayControlViewModel.ServerId = cameraModel.ServerId;
			}
		}

		private void OnConfigurationChanged(object sender, EventArgs e)
		{
			// The overlay is switched on only when the shared configuration targets this tile's
			// camera and smart search is enabled here; in every other case it is switched off.
			if (SmartSearchOverlayControlViewModel.CameraId == smartSearchViewState.Configuration.CameraId && IsSmartSearchEnabled)
			{
				SmartSearchOverlayControlViewModel.IsSmartSearchEnabled = true;
			}
			else
			{
				SmartSearchOverlayControlViewModel.IsSmartSearchEnabled = false;
			}
		}

		private void NavigateBack()
		{
			// Toggles the page between split view and single view.
			base.ViewPageViewModel.ToggleSplitViewSingleView();
		}

		private static TiltOrientation ConvertTiltOrientation(WindowsClientApi.Video.Cameras.TiltOrientationType tiltOrientation)
		{
			// Any value other than Ceiling, Desk or Wall maps to NotApplicable.
			switch (tiltOrientation)
			{
			case WindowsClientApi.Video.Cameras.TiltOrientationType.Ceiling:
				return TiltOrientation.Ceiling;
			case WindowsClientApi.Video.Cameras.TiltOrientationType.Desk:
				return TiltOrientation.Desk;
			case WindowsClientApi.Video.Cameras.TiltOrientationType.Wall:
				return TiltOrientation.Wall;
			default:
				return TiltOrientation.NotApplicable;
			}
		}

		private void OnServerConnectionStateChanged(object sender, ServerConnectionStateChangedEventArgs args)
		{
			// Reacts only to a change into Connected, and only for this tile's server; a null
			// frame gives a null id that never matches. The rebind makes ServerName and other
			// server-dependent values be read again.
			if (args.CurrentState == ServerConnectionState.Connected && args.PreviousState != ServerConnectionState.Connected)
			{
				ServerId serverId = args.ServerId;
				ServerId? viewFrameServerId = ViewFrame?.ServerId;
				if (serverId == viewFrameServerId)
				{
					NotifyAllPropertiesChanged();
				}
			}
		}
	}
}
