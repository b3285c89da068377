/*
 * Drives one video-redaction tab by confining a playback module to the recording's time range and
 * keeping the stream, timeline icons and redaction masks in step with the redaction configuration.
 * The constructor sets timeline limits and selection and adds a remove-key-frame menu item.
 * OnTabAdded builds the camera stream once and subscribes to configuration, recording, stream,
 * bounding-box and timeline events; OnTabRemoved detaches the same handlers. When the selected
 * bounding box changes, the key-frame subscription moves to it and the timeline icons are rebuilt.
 * Positions outside the limits are snapped back to the recording's start or end.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Telvonex.MediaEngine.Streaming.Data;
using Telvonex.UI;
using Telvonex.UI.Mvvm;
using Client.Common.Telemetering;
using Client.Common.UI;
using Client.Common.UI.Controls.Streaming.CameraStream;
using Client.Common.UI.Controls.Streaming.Playback.General;
using Client.Common.UI.Controls.TimeLine;
using Client.Recordings.Data;
using Client.Recordings.VideoRedaction.Private.Modules;
using Client.Recordings.VideoRedaction.Private.Overlay;
using Client.Recordings.VideoRedaction.Private.Toolbar;
using Client.Tabs;
using Client.Tabs.Settings;
using Client.Themes;
using Client.Themes.StyleKeys;
using Client.Themes.Svg;
using Client.Views.Data;
using WindowsClientApi.Video.Recording;
using WindowsClientApi.Video.Cameras;
using WindowsClientApi.Video.Bookmarks;
using Telvonex.UI.UIDispatcher;

namespace Client.Recordings.VideoRedaction.Private;

using Resources = Properties.Resources;
using ISmoothVideoViewModel = Client.Common.UI.Controls.Streaming.ISmoothVideoViewModel;

internal class VideoRedactionTabViewModel : TabViewModelBase, IVideoRedactionTabViewModel
{
	/// <summary>
	/// Called once, in OnTabAdded, with a redaction-flagged frame and the current TabId.
	/// </summary>
	private readonly Func<CameraViewFrame, Guid, ICameraStreamViewModel>  streamProvider;
	private readonly IVideoRedactionTimelineModule  videoRedactionTimelineModule;
	private readonly IDispatcherService  dispatcherService;
	private readonly RedactionControllerService redactionControllerService;
	private readonly IThemeImageCache  themeImageCache;
	/// <summary>
	/// Box whose KeyFrames collection currently has OnKeyFramesChanged attached, kept so the
	/// handler can be detached when selection moves.
	/// </summary>
	private BoundingBoxModel lastSelectedBoundingBox;
	
	public VideoRedactionTabViewModel(
		IVideoRedactionTimelineModule videoRedactionTimelineModule,
		IDispatcherService dispatcherService,
		RedactionControllerService redactionControllerService,
		IThemeImageCache themeImageCache,
		GeneralPlaybackModule playbackModule,
		ExportRequestModel recording,
		Func<CameraViewFrame, Guid,  ICameraStreamViewModel> streamProvider,
		Func<GeneralPlaybackModule, IPlaybackControlViewModel> provider,
		Func<GeneralPlaybackModule, ExportRequestModel, VideoRedactionToolbarViewModel> toolbarProvider,
		Func<GeneralPlaybackModule, VideoRedactionConfiguration, VideoRedactionOverlayViewModel> overlayProvider)
	{
		this.videoRedactionTimelineModule = videoRedactionTimelineModule;
		this.dispatcherService = dispatcherService;
		this.redactionControllerService = redactionControllerService;
		this.themeImageCache = themeImageCache;
		this.streamProvider = streamProvider;
		
		Recording = recording;
		VideoRedactionConfiguration = recording.VideoRedactionConfiguration;
		PlaybackModule = playbackModule;
		// This flag is also passed into every playback rate request made by this class.
		PlaybackModule.IsStreamStartingPaused = true;
		// With automatic updates off, pages are refreshed explicitly through RefreshTimelinePages
		// when the tab activates, when the stream is created and when the recording's range
		// changes.
		PlaybackModule.TimelineViewModel.IsAutomaticUpdateEnabled = false;
		PlaybackModule.TimelineViewModel.StaticRecordings.Add(recording.ToExtendedRecording());
		PlaybackModule.TimelineViewModel.LimitStart = recording.Start;
		// Precondition: the recording must have an End, otherwise Nullable.Value throws here and
		// at every other End!.Value in this class.
		PlaybackModule.TimelineViewModel.LimitEnd = recording.End!.Value;
		SetTimelineSelection();
		// The menu item accepts either a single KeyFrame or a sequence; see CanDeleteKeyFrame and
		// DeleteKeyFrame.
		videoRedactionTimelineModule.MenuItems.Add(new(Resources.VideoRedaction_RemoveKeyFrame, UserInteractionTelemetryResources.RemoveKeyFrame, o => DeleteKeyFrame(o), o => CanDeleteKeyFrame(o)));
		PlaybackModule.TimelineViewModel.RegisterModule(videoRedactionTimelineModule);

		PlaybackControlViewModel = provider(playbackModule);
		Name = VideoRedactionConfiguration.Camera.Name;
		IconTemplateKey = IconKeys.VideoRedactionIconTemplate;
		VideoRedactionToolbarViewModel = toolbarProvider(PlaybackModule, recording);
		VideoRedactionOverlayViewModel = overlayProvider(PlaybackModule, recording.VideoRedactionConfiguration);
		// Any argument that is not a BoundingBoxModel sets the selection to null.
		GoToBoundingBoxCommand = new RelayCommand(o => VideoRedactionConfiguration.SelectedBoundingBox = o as BoundingBoxModel);
		DeleteBoundingBoxCommand = new RelayCommand(o => DeleteBoundingBox(o as BoundingBoxModel));
	}

	public override string HelpTopic => "edit-recordings-before-exporting";

	public override TabIdentifier Identifier => TabIdentifier.Ignore;

	public override string TelemetryName => UserInteractionTelemetryResources.VideoRedaction;
	public override string AutomationId => "video_redaction";

	public override Guid TabId
	{
		get => base.TabId;
		// Overlay and toolbar view models are created in the constructor, so both exist before any
		// TabId assignment.
		set
		{
			VideoRedactionOverlayViewModel.TabId = value;
			VideoRedactionToolbarViewModel.TabId = value;
			base.TabId = value;
		}
	}
	
	public GeneralPlaybackModule PlaybackModule { get; }
	public ExportRequestModel Recording { get; }

	public VideoRedactionConfiguration VideoRedactionConfiguration { get; }

	public ICommand GoToBoundingBoxCommand { get; }

	public ICommand DeleteBoundingBoxCommand { get; }

	public VideoRedactionToolbarViewModel VideoRedactionToolbarViewModel
	{
		get => Get<VideoRedactionToolbarViewModel>();
		set => Set(value);
	}

	public VideoRedactionOverlayViewModel VideoRedactionOverlayViewModel
	{
		get => Get<VideoRedactionOverlayViewModel>();
		set => Set(value);
	}
	public IPlaybackControlViewModel PlaybackControlViewModel { get; }
	public ICameraStreamViewModel StreamViewModel
	{
		get => Get<ICameraStreamViewModel>();
		set => Set(value);
	}
	
	public override bool IsActive
	{
		set
		{
			base.IsActive = value;
			
			// StreamViewModel stays null until OnTabAdded creates it.
			if (StreamViewModel is { })
				StreamViewModel.IsActive = value;
			if (PlaybackControlViewModel is not null)
				PlaybackControlViewModel.IsActive = value;
			
			//Update the media bars if needed
			if (IsActive)
				dispatcherService.BeginDispatchOnUIThread(() => PlaybackModule.TimelineViewModel.RefreshTimelinePages(true));
		}
	}

	public override void OnNavigatedTo()
	{
		base.OnNavigatedTo();
	
		StreamViewModel?.OnNavigatedTo();
		// Overlay position syncing runs only between navigation to and from this tab.
		VideoRedactionOverlayViewModel.StartSyncBoundingBoxPosition();
	}

	public override void OnNavigatedFrom()
	{
		base.OnNavigatedFrom();
	
		StreamViewModel?.OnNavigatedFrom();
		VideoRedactionOverlayViewModel.StopSyncBoundingBoxPosition();
	}

	public override void OnTabAdded()
	{
		base.OnTabAdded();

		// Once a stream exists, later calls return here, before any event subscription.
		if (StreamViewModel is not null)
			return;

		var cameraViewFrame = new CameraViewFrame 
		{ 
			Camera = VideoRedactionConfiguration.Camera, 
			Name = VideoRedactionConfiguration.Camera.Name, 
			IsVideoRedacting = true 
		};
		var streamViewModel = streamProvider(cameraViewFrame, TabId);
		streamViewModel.RegisterModule(PlaybackModule);
		streamViewModel.ChangeModule(PlaybackModule);
		streamViewModel.IsInteractionDisabled = true;
		streamViewModel.IsSelected = true;
		streamViewModel.IsActive = IsActive;
		streamViewModel.FillMode = FillMode.Uniform;
		streamViewModel.IsPlaybackMode = true;
		// The new stream's navigation state matches the tab's: navigated to if the tab is shown,
		// otherwise explicitly navigated from.
		if (IsNavigatedTo)
		{
			StreamViewModel?.OnNavigatedFrom(true);
			streamViewModel.OnNavigatedTo(true);
		}
		else
		{
			streamViewModel.OnNavigatedFrom(true);
		}

		// Assigned only after it is fully configured.
		StreamViewModel = streamViewModel;
		// Refresh and the initial seek to Recording.Start are queued on the UI thread rather than
		// run inline.
		dispatcherService.BeginDispatchOnUIThread(() =>
		{
			PlaybackModule.TimelineViewModel.RefreshTimelinePages(true);
			PlaybackModule.GoToPosition(Recording.Start);
		});

		PlaybackControlViewModel.PropertyChanged += OnPlaybackControlPropertyChanged;
		VideoRedactionConfiguration.Subscribe();
		VideoRedactionConfiguration.PropertyChanged += OnVideoRedactionConfigurationPropertyChanged;
		// Called by hand so that a box already selected gets its key-frame handler and the icons
		// are built once at start.
		OnVideoRedactionConfigurationPropertyChanged(this, new(nameof(VideoRedactionConfiguration.SelectedBoundingBox)));
		Recording.PropertyChanged += OnExportRequestModelChanged;
		// Must follow the StreamViewModel assignment, since it dereferences it.
		StreamViewModel.SmoothVideoViewModel.PropertyChanged += SmoothVideoViewModelOnPropertyChanged;
		VideoRedactionConfiguration.BoundingBoxes.CollectionChanged += OnBoundingBoxesChanged;
		PlaybackModule.TimelineViewModel.PropertyChanged += TimelineViewModelOnPropertyChanged;
	}

	public override void OnTabRemoved()
	{
		base.OnTabRemoved();
	
		PlaybackControlViewModel.PropertyChanged -= OnPlaybackControlPropertyChanged;
		VideoRedactionConfiguration.UnSubscribe();
		VideoRedactionConfiguration.PropertyChanged -= OnVideoRedactionConfigurationPropertyChanged;
		Recording.PropertyChanged -= OnExportRequestModelChanged;
		if (VideoRedactionConfiguration.SelectedBoundingBox is { } selectedBoundingBox)
			selectedBoundingBox.KeyFrames.CollectionChanged -= OnKeyFramesChanged;
		// Cleared so a later selection change does not detach from a box that no longer holds the
		// handler.
		lastSelectedBoundingBox = null;
		StreamViewModel.SmoothVideoViewModel.PropertyChanged -= SmoothVideoViewModelOnPropertyChanged;
		VideoRedactionConfiguration.BoundingBoxes.CollectionChanged -= OnBoundingBoxesChanged;
		PlaybackModule.TimelineViewModel.PropertyChanged -= TimelineViewModelOnPropertyChanged;
	}

	/// <summary>
	/// Attaching the new box before detaching the old one keeps exactly one subscription when the
	/// same box is reported again: += adds a second handler and -= removes one.
	/// </summary>
	private void OnVideoRedactionConfigurationPropertyChanged(object sender, PropertyChangedEventArgs e)
	{
		if (e.PropertyName != nameof(VideoRedactionConfiguration.SelectedBoundingBox))
			return;

		if (VideoRedactionConfiguration.SelectedBoundingBox is { } selectedBoundingBox)
			selectedBoundingBox.KeyFrames.CollectionChanged += OnKeyFramesChanged;
		if (lastSelectedBoundingBox is { } lastSelectedBox)
			lastSelectedBox.KeyFrames.CollectionChanged -= OnKeyFramesChanged;
		lastSelectedBoundingBox = VideoRedactionConfiguration.SelectedBoundingBox;

		// Null event args are fine here because OnKeyFramesChanged never reads them.
		OnKeyFramesChanged(this, null);
	}

	private void SmoothVideoViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
	{
		// A new stream controller has no masks yet, so all boxes are reapplied to its redaction
		// controller. The playback speed is resynced and the selected box's translucency and
		// interpolation follow its IsDragging state.
		if (e.PropertyName is nameof(ISmoothVideoViewModel.StreamController))
		{
			redactionControllerService.ApplyAllBoundingBoxes(StreamViewModel?.SmoothVideoViewModel?.StreamController?.RedactionController, VideoRedactionConfiguration);

			// A missing controller counts as rate 0. For example, a controller at 1.0 with the
			// control at 2.0 differs by 1.0 > 0.01 and triggers a speed request.
			if (Math.Abs((StreamViewModel?.SmoothVideoViewModel?.StreamController?.PlaybackRate ?? 0) - PlaybackControlViewModel.PlaybackRate) > 0.01)
			{
				StreamViewModel?.ActiveModule?.RequestChangeSpeedRatio(
					new PlaybackRateEventArgs(PlaybackModule.IsStreamStartingPaused, PlaybackControlViewModel.PlaybackRate)
					{Position = PlaybackModule.TimelineViewModel.Position});
			}
			
			if (VideoRedactionConfiguration.SelectedBoundingBox is { } selectedBoundingBox)
			{
				redactionControllerService.SetTranslucentMaskingEffect(StreamViewModel?.SmoothVideoViewModel?.StreamController?.RedactionController, selectedBoundingBox.IsDragging);
				redactionControllerService.UpdateBoundingBoxInterpolation(StreamViewModel?.SmoothVideoViewModel?.StreamController?.RedactionController, selectedBoundingBox, !selectedBoundingBox.IsDragging);
			}
		}
	}

	private void OnBoundingBoxesChanged(object sender, NotifyCollectionChangedEventArgs e)
	{
		switch (e.Action)
		{
			// After removal or reset, selection goes to the last visible box, else the last box,
			// else null when the list is empty.
			case NotifyCollectionChangedAction.Remove:
			case NotifyCollectionChangedAction.Reset:
				VideoRedactionConfiguration.SelectedBoundingBox = VideoRedactionConfiguration.BoundingBoxes.LastOrDefault(m => m.IsVisible) 
				                                                  ?? VideoRedactionConfiguration.BoundingBoxes.LastOrDefault();
				break;
			
			case NotifyCollectionChangedAction.Add:
			{
				// While the toolbar is searching metadata, added boxes leave the selection
				// unchanged.
				if (VideoRedactionToolbarViewModel.IsSearchingMetadata)
					return;
				VideoRedactionConfiguration.SelectedBoundingBox = e.NewItems!.OfType<BoundingBoxModel>().FirstOrDefault();
				break;
			}
		}

	}

	/// <summary>
	/// Rebuilds every timeline icon from scratch. Frames of non-selected boxes get the plain icon
	/// and IsSelected false. The selected box's frames get the selected icon and are added last.
	/// </summary>
	private void OnKeyFramesChanged(object sender, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
	{
		videoRedactionTimelineModule.Icons.Clear();

		var keyFrameIcons = new List<KeyFrame>();
		//Change Icon of non-selected keyFrames 
		foreach (var boundingBox in VideoRedactionConfiguration.BoundingBoxes)
		{
			if (boundingBox == VideoRedactionConfiguration.SelectedBoundingBox)
				continue;
			
			foreach (var keyFrame in boundingBox.KeyFrames)
			{
				keyFrame.Image = themeImageCache.GetCachedImage(AcsImageKeys.KeyFrameIcon);
				keyFrame.IsSelected = false;
				keyFrameIcons.Add(keyFrame);
			}
		}

		//Add key frames to timeline icons
		if (VideoRedactionConfiguration.SelectedBoundingBox is { } selectedBoundingBox)
		{
			foreach (var keyFrame in VideoRedactionConfiguration.SelectedBoundingBox.KeyFrames)
			{
				keyFrame.Image = themeImageCache.GetCachedImage(AcsImageKeys.SelectedKeyFrameIcon);
				keyFrame.IsSelected = true;
				keyFrameIcons.Add(keyFrame);
			}
		}
		videoRedactionTimelineModule.Icons.AddRange(keyFrameIcons);
	}

	private void DeleteBoundingBox(BoundingBoxModel boundingBox)
	{
		// Removal goes through the redaction service, which receives the stream controller's
		// redaction controller; that controller may be null.
		redactionControllerService.RemoveBoundingBoxes(this, PlaybackModule.StreamController?.RedactionController,
					new List<BoundingBoxModel> {boundingBox}, VideoRedactionConfiguration);
	}

	/// <summary>
	/// Recursive: a sequence enables the command if any element, at any nesting depth, is a
	/// KeyFrame. For example, [text, KeyFrame] gives true.
	/// </summary>
	private bool CanDeleteKeyFrame(object parameter = null) => parameter switch
	{
		KeyFrame => true,

		IEnumerable<object> keyFrames => keyFrames.Any(CanDeleteKeyFrame),

		_ => false
	};

	private void DeleteKeyFrame(object parameter = null)
	{
		if (parameter is KeyFrame keyFrame)
		{
			DeleteKeyFrame(keyFrame);
		}
		else if (parameter is IEnumerable<object> keyFrames)
		{
			// The frames are copied into a list before the deletions start, so the loop does not
			// enumerate the caller's sequence while it is being changed.
			keyFrames.OfType<KeyFrame>().ToList()
						.ForEach(x => DeleteKeyFrame(x));
		}
	}

	private void DeleteKeyFrame(KeyFrame keyFrame)
	{
		if (keyFrame is null)
			return;
				
		// Frames whose BoundingBoxId matches no configured box are ignored.
		var boundingBox = VideoRedactionConfiguration.BoundingBoxes.FirstOrDefault(m => m.Id == keyFrame.BoundingBoxId);
		if (boundingBox is null)
			return;
		
		redactionControllerService.RemoveKeyFrame(this, PlaybackModule.StreamController?.RedactionController,
					boundingBox, VideoRedactionConfiguration, keyFrame);
	}

	private void OnPlaybackControlPropertyChanged(object sender, PropertyChangedEventArgs e)
	{
		if(e.PropertyName is nameof(PlaybackControlViewModel.PlaybackRate))
		{
			// Rate changes are sent with the current timeline position, so playback resumes from
			// where it is.
			StreamViewModel?.ActiveModule?.RequestChangeSpeedRatio(
				new PlaybackRateEventArgs(PlaybackModule.IsStreamStartingPaused, PlaybackControlViewModel.PlaybackRate){Position = PlaybackModule.TimelineViewModel.Position});
		}
	}
	private void TimelineViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
	{
		// Limits that are inverted, with end before start, disable the clamp.
		if (e.PropertyName != nameof(ITimelineViewModel.Position) || PlaybackModule.TimelineViewModel.LimitEnd < PlaybackModule.TimelineViewModel.LimitStart)
			return;
		
		// Going past the end pauses playback and seeks to Recording.End. Going before the start
		// only seeks to Recording.Start. Limits and Recording agree because
		// OnExportRequestModelChanged copies them across.
		if (PlaybackModule.TimelineViewModel.Position > PlaybackModule.TimelineViewModel.LimitEnd)
		{
			PlaybackModule.StreamController?.Pause(false);
			PlaybackModule.GoToPosition(Recording.End!.Value);
		}
		else if (PlaybackModule.TimelineViewModel.Position < PlaybackModule.TimelineViewModel.LimitStart)
			PlaybackModule.GoToPosition(Recording.Start);
	}

	private void OnExportRequestModelChanged(object sender, PropertyChangedEventArgs e)
	{
		if (e.PropertyName is not (nameof(Recording.Start) or nameof(Recording.End)))
			return;

		// Only Start and End changes reach this point. They update the limits and the highlighted
		// selection, and refresh pages when the tab is active.
		PlaybackModule.TimelineViewModel.LimitEnd = Recording.End!.Value;
		PlaybackModule.TimelineViewModel.LimitStart = Recording.Start;
		SetTimelineSelection();
		
		//Update the media bars if needed
		if (IsActive)
			dispatcherService.BeginDispatchOnUIThread(() => PlaybackModule.TimelineViewModel.RefreshTimelinePages(true));
	}
	
	private void SetTimelineSelection()
	{
		// Clearing first keeps exactly one selection, covering the current range.
		PlaybackModule.TimelineViewModel.ClearSelections();
		PlaybackModule.TimelineViewModel.AddSelection(Recording.Camera, Recording.EventType, Recording.Start, Recording.End!.Value);
		// Redraw is queued on the UI thread after the selection change.
		dispatcherService.BeginDispatchOnUIThread(PlaybackModule.TimelineViewModel.InvalidateVisual);
	}
}
