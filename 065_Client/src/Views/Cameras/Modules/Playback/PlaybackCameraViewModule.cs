/*
 * Connects one camera tile in a playback tab to the shared playback service. The module registers
 * its camera, and its stream controller under a per-instance id and the tab id, with the service.
 * It listens to service events, keeps only those for its own tab, and turns them into start, close
 * or speed-change requests on the base stream module. Recording changes go through
 * OnCurrentRecordingChanged, which picks the best recording into newRecording;
 * UpdateRecordingStream then promotes it to currentRecording under a reader-writer lock and starts
 * or closes the stream. OnLoaded subscribes to service and settings events and OnUnloaded removes
 * them, so the two calls must be paired.
 */
using Telvonex.Core.Logging;
using Telvonex.MediaEngine.Streaming;
using Telvonex.MediaEngine.Streaming.Data;
using Telvonex.MediaEngine.Streaming.Events;
using Client.Common.Cameras.Data;
using Client.Common.Extensions.System.Threading;
using Client.Common.UI;
using Client.Common.UI.Controls.CameraViewButtons;
using Client.Common.UI.Controls.Streaming.CameraStream;
using Client.Common.UI.Controls.Streaming.CameraStream.Private;
using Client.Common.UI.Controls.Streaming.Playback;
using Client.Common.UI.Controls.TimeLine;
using Client.Common.UI.Customization;
using Client.Views.Cameras.Modules;
using Client.Views.Data;
using Client.Views.Settings;
using Client.Views.Tab.Playback;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Controls;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using EventArgs = System.EventArgs;
using WindowsClientApi.Streaming.MediaStreaming;

namespace Client.Views.Cameras.Modules.Playback;

using ViewFramePlayState = Client.Common.UI.Controls.Streaming.CameraStream.ViewFramePlayState;

internal class PlaybackCameraViewModule : CameraStreamModuleBase, ICameraViewModule
{
    /// <summary>
    /// Identifies this module's stream to the playback service; every stream registration and
    /// stream-starting call passes it together with TabId.
    /// </summary>
    private readonly Guid playbackId = Guid.NewGuid();
    private readonly IRenderingClientSettings renderingClientSettings;
    private readonly IPlaybackService playbackService;
    private readonly ILiveViewUserSettings liveViewUserSettings;
    private readonly IExclusivelyListeningNotificationService exclusivelyListeningNotificationService;
    /// <summary>
    /// Guards currentRecording and newRecording; setters and handlers read through Read, and only
    /// UpdateRecordingStream and SetNewRecording write.
    /// </summary>
    private readonly ReaderWriterLock currentRecordingLock = new ReaderWriterLock();
    /// <summary>
    /// The recording the stream was last started or closed for; null means there is nothing to play
    /// at the current position.
    /// </summary>
    private RecordingModel? currentRecording;
    /// <summary>
    /// Candidate chosen by UpdateNextRecording; it is compared against currentRecording to decide
    /// whether the stream must reconnect.
    /// </summary>
    private RecordingModel? newRecording;
    /// <summary>
    /// True between OnLoaded and OnUnloaded; gates camera registration, recording refreshes and the
    /// stream-starting bookkeeping in RequestStartStream.
    /// </summary>
    private bool isLoaded;
    /// <summary>
    /// Keeps RegisterCamera and UnregisterCamera balanced, so repeated enable and load calls never
    /// register the camera twice.
    /// </summary>
    private bool isRegistered = false;

    public PlaybackCameraViewModule(IRenderingClientSettings renderingClientSettings,
                                    IPlaybackService playbackService,
                                    ILiveViewUserSettings liveViewUserSettings,
                                    ICustomizationClientSettings customizationClientSettings,
                                    Func<ICameraStreamModule, ICameraViewButtonControlViewModel> cameraViewButtonControlViewModelProvider,
                                    IExclusivelyListeningNotificationService exclusivelyListeningNotificationService)
        : base(customizationClientSettings)
    {
        // The provider receives this module before the service fields below are assigned.
        CameraViewButtonControlViewModel = cameraViewButtonControlViewModelProvider(this);

        this.renderingClientSettings = renderingClientSettings;
        this.playbackService = playbackService;
        this.liveViewUserSettings = liveViewUserSettings;
        this.exclusivelyListeningNotificationService = exclusivelyListeningNotificationService;
    }

    public event EventHandler<EventArgs<bool>>? SelectionRequested;
    public event EventHandler<EventArgs<IReadOnlyList<MenuItemViewModel>>>? MenuItemsUpdated;

    public override bool IsInitialized
    {
        get => Get<bool>();
        set
        {
            Set(value);
            // Whether the value is true or false, a start request follows whenever a current
            // recording exists; RequestStartStream then applies its own CanStartStream and
            // isLoaded gating.
            var currentRecording = currentRecordingLock.Read(() => this.currentRecording);
            if (currentRecording != null)
            {
                RequestStartStream(new StartStreamEventArgs(
                                       currentRecording,
                                       null,
                                       ShowOverlays, 
                                       true,
                                       playbackService.GetPlaybackRate(TabId),
                                       StreamController?.PtzState,
                                       isEnabled: true,
                                       autoStart: true));
            }
        }
    }

    public override CameraViewFrame CameraViewFrame
    {
        get => Get<CameraViewFrame>();
        set => Set(value);
    }

    public override IStreamController? StreamController
    {
        get => Get<IStreamController>();
        set
        {
            // The old controller is detached from the service and its events before it is
            // replaced, so MediaEnded or GraphError from a stale controller no longer reach this
            // module.
            if (StreamController != null)
            {
                playbackService.UnregisterStream(playbackId, TabId);
                StreamController.MediaEnded -= OnMediaEnded;
                StreamController.GraphError -= OnGraphError;
            }

            var currentRecording = currentRecordingLock.Read(() => this.currentRecording);
            // A new controller is registered only while enabled and with a recording; otherwise it
            // is just stored.
            if (value != null && IsEnabled && currentRecording != null)
            {
                // The video transform is chosen from the camera's capabilities using the
                // recording's StartInPage value, before the stream is registered.
                CameraViewFrame.CurrentTransform = StreamServiceHelper.TryGetVideoTransform(
                    CameraViewFrame.Camera.Capabilities.VideoTransforms,
                    currentRecording.StartInPage);

                playbackService.RegisterStream(playbackId, value, currentRecording, CameraViewFrame.Camera, TabId);
                value.MediaEnded += OnMediaEnded;
                value.GraphError += OnGraphError;
            }

            // Set runs last so that StreamController still returns the old controller during the
            // detach step above.
            Set(value);
        }
    }

    public override ViewFramePlayState PlayState
    {
        get => Get<ViewFramePlayState>();
        set
        {
            Set(value);

            var currentRecording = currentRecordingLock.Read(() => this.currentRecording);
            // Setting Paused with a current recording issues a fresh start request built from the
            // tab's playback rate and the current PTZ state.
            if (value == ViewFramePlayState.Paused && currentRecording != null)
            {
                RequestStartStream(new StartStreamEventArgs(
                                       currentRecording,
                                       null,
                                       ShowOverlays,
                                       true,
                                       playbackService.GetPlaybackRate(TabId),
                                       StreamController?.PtzState,
                                       isEnabled: true,
                                       autoStart: true));
            }
        }
    }

    public override bool IsSelected
    {
        get => Get<bool>();
        set
        {
            // An unchanged value returns early, so the service is not told to select or unselect
            // the same camera again.
            if (value == IsSelected)
            {
                return;
            }

            SetIsSelected(value);

            // Outside a container the local selection still changes; only the service notification
            // is skipped.
            if (!IsInContainer())
            {
                return;
            }

            if (value)
            {
                playbackService.SelectCamera(CameraViewFrame.Camera, TabId);
            }
            else
            {
                playbackService.UnselectCamera(CameraViewFrame.Camera, TabId);
            }
        }
    }

    public override QualityLevel QualityLevel
    {
        get => Get<QualityLevel>();
        set
        {
            if (value == QualityLevel)
            {
                return;
            }

            Set(value);

            // Before load or while disabled only the value is stored, and no recording refresh
            // happens.
            if (!isLoaded || !IsEnabled)
            {
                return;
            }

            // Re-runs recording selection without forcing a reconnect, so the stream restarts only
            // if a different recording is chosen.
            RefreshCurrentRecording();
        }
    }

    public override bool ShowOverlays
    {
        get => Get<bool>();
        set
        {
            if (value == ShowOverlays)
            {
                return;
            }

            Set(value);

            if (!isLoaded || !IsEnabled)
            {
                return;
            }

            // Forces a reconnect because the overlay flag is carried in the start arguments, while
            // the recording itself may stay the same.
            RefreshCurrentRecording(true);
        }
    }

    /// <summary>
    /// Example: with the setting on and IsSelected false the result is false; with the setting off
    /// it is true whatever the selection.
    /// </summary>
    public bool EnablePtzMovement =>
        // need to select the camera before ptz movements are considered if liveViewUserSettings enabled
        liveViewUserSettings.EnableSelectionBeforeTriggerPtzMovement && IsSelected
        || liveViewUserSettings.EnableSelectionBeforeTriggerPtzMovement == false;

    /// <summary>
    /// Supplied by the host and called without a null check in IsSelected, OnIsEnabled and
    /// OnLoaded, so it must be set before those run.
    /// </summary>
    public Func<bool> IsInContainer { get; set; }

    public override void OnIsEnabled()
    {
        base.OnIsEnabled();

        if (isLoaded)
        {
            // register the camera before starting the stream
            TryRegisterCamera();

            // Re-announces the selection to the service, because disabling unregistered the
            // camera.
            if (IsSelected && IsInContainer())
            {
                playbackService.SelectCamera(CameraViewFrame.Camera, TabId);
            }
        }

        // It's possible that the streaming was delayed by the IsEnabled (disable/enable in order to restart stream).
        // Retry it now by including null check or lock around the OnCurrentRecordingChanged
        var currentRecording = currentRecordingLock.Read(() => this.currentRecording);
        if (currentRecording != null)
        {
            RequestStartStream(new StartStreamEventArgs(
                                   currentRecording, 
                                   null,
                                   ShowOverlays, 
                                   true,
                                   playbackService.GetPlaybackRate(TabId),
                                   StreamController?.PtzState, 
                                   isEnabled: true, 
                                   autoStart: true));
        }
    }

    public override void OnIsDisabled()
    {
        base.OnIsDisabled();

        if (isLoaded)
        {
            // Unregisters the camera only when loaded; the stream is closed in every case.
            TryUnregisterCamera();
        }

        RequestCloseStream();
    }

    public override void OnLoaded()
    {
        base.OnLoaded();

        // isLoaded is set before registration and the refresh, so that RequestStartStream, reached
        // through RefreshCurrentRecording, records the stream start with the service.
        isLoaded = true;
        TryRegisterCamera();

        // The service is shared across tabs, so each handler subscribed here first filters by
        // TabId.
        playbackService.CurrentRecordingChanged += OnCurrentRecordingChanged;
        playbackService.CameraSelectionChanged += OnCameraSelectionChanged;
        playbackService.SpeedRatioChanged += OnSpeedRatioChanged;
        playbackService.PlayStarted += OnPlayStarted;

        liveViewUserSettings.PropertyChanged += LiveViewUserSettingsOnPropertyChanged;
        renderingClientSettings.PropertyChanged += RenderingClientSettingsOnPropertyChanged;

        if (IsSelected && IsInContainer())
        {
            playbackService.SelectCamera(CameraViewFrame.Camera, TabId);
        }

        RefreshCurrentRecording(); // invokes OnCurrentRecordingChanged

        // Sends an empty menu list, so listeners replace any earlier items.
        TriggerMenuItemsUpdated();
    }

    public override void OnUnloaded()
    {
        base.OnUnloaded();

        // Cleared first, so QualityLevel, ShowOverlays and RequestStartStream stop refreshing or
        // registering stream starts from here on.
        isLoaded = false;

        liveViewUserSettings.PropertyChanged -= LiveViewUserSettingsOnPropertyChanged;
        renderingClientSettings.PropertyChanged -= RenderingClientSettingsOnPropertyChanged;

        TryUnregisterCamera();

        // Both the active stream and any pending stream-starting entry are removed under
        // playbackId.
        playbackService.UnregisterStream(playbackId, TabId);
        playbackService.UnregisterStreamStarting(playbackId, TabId);

        playbackService.CurrentRecordingChanged -= OnCurrentRecordingChanged;
        playbackService.CameraSelectionChanged -= OnCameraSelectionChanged;
        playbackService.SpeedRatioChanged -= OnSpeedRatioChanged;
        playbackService.PlayStarted -= OnPlayStarted;
    }

    public override void OnStreamFailedToStart()
    {
        base.OnStreamFailedToStart();
        // Drops the pending entry that HandleStartingStream registered for this start attempt.
        playbackService.UnregisterStreamStarting(playbackId, TabId);
    }

    public override void OnNavigatedFrom()
    {
        base.OnNavigatedFrom();

        // Exclusive listening is released on every navigation away, before the keep-open setting
        // is checked.
        exclusivelyListeningNotificationService.Unregister(CameraViewButtonControlViewModel);

        // With keep-open enabled, the stream keeps running on the inactive tab.
        if (renderingClientSettings.IsKeepingStreamsOpenOnInactiveTabs)
        {
            return;
        }

        RequestCloseStream();
    }

    public override void OnNavigatedTo()
    {
        base.OnNavigatedTo();

        var currentRecording = currentRecordingLock.Read(() => this.currentRecording);
        if (currentRecording != null)
        {
            // A controller whose graph is in any state other than Destroyed is kept, so returning
            // to a tab that stayed open does not restart the stream.
            if (StreamController != null && StreamController.GraphState is not FilterGraphState.Destroyed)
            {
                return;
            }

            // The PTZ state is passed as null here, unlike the other start requests.
            RequestStartStream(new StartStreamEventArgs(
                                   currentRecording, 
                                   null,
                                   ShowOverlays, 
                                   true,
                                   playbackService.GetPlaybackRate(TabId),
                                   null, 
                                   isEnabled: true, 
                                   autoStart: true) {IsSmooth = true});
        }
        else
        {
            // Without a current recording, a full refresh asks the service for the recordings at
            // the current position.
            RefreshCurrentRecording();
        }
    }

    public override void SetIsSelected(bool isSelected)
    {
        if (isSelected == IsSelected)
        {
            return;
        }

        Set(isSelected, nameof(IsSelected));

        // The delayed path is taken only when selecting with the setting on; unselecting, or
        // having the setting off, notifies at once.
        if (isSelected && liveViewUserSettings.EnableSelectionBeforeTriggerPtzMovement)
        {
            Task.Run(async () =>
            {
                await Task.Delay(400);

                // This is done to avoid using consumer code to do it a higher level
                // It doesn't accept any delay so the player can't start playing, do it asynchronously
                // after the click triggering the selection has been completed.
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(EnablePtzMovement)));
            }).CrashOnFaulted();
        }
        else
        {
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(EnablePtzMovement)));
        }
    }

    public override void RequestChangeSpeedRatio(PlaybackRateEventArgs args)
    {
        // Only with a loaded module and an existing controller is the stream marked as starting
        // and given the tab's position; otherwise the base receives the args unchanged.
        if (CanStartStream
         && StreamController is not null
         && isLoaded)
        {
            // When change ratio is requested (but it might not succeed), always ensure that we are not trying
            // to start this already from OnCurrentRecordingChanged to avoid the player requesting recordings
            // that may no longer be relevant, especially when stepping.
            HandleStartingStream();

            args.Position = playbackService.GetPosition(TabId);
        }

        base.RequestChangeSpeedRatio(args);
    }

    protected override void RequestCloseStream()
    {
        // Service unregistration happens only while enabled; the base close runs in every case.
        if (IsEnabled)
        {
            playbackService?.UnregisterStream(playbackId, TabId);
            if (StreamController != null)
            {
                StreamController.MediaEnded -= OnMediaEnded;
            }
        }

        base.RequestCloseStream();
    }

    protected override void RequestStartStream(StartStreamEventArgs args)
    {
        // Uses the same gating as the speed-change path; any Position the caller set is replaced
        // by the tab's shared position.
        if (CanStartStream && isLoaded)
        {
            HandleStartingStream();
            args.Position = playbackService.GetPosition(TabId);
        }

        base.RequestStartStream(args);
    }

    protected void RequestSelection(bool isSelected)
    {
        // A disabled module never raises SelectionRequested.
        if (!IsEnabled)
        {
            return;
        }

        SelectionRequested?.Invoke(this, new EventArgs<bool>(isSelected));
    }

    private void TryRegisterCamera()
    {
        if (isRegistered)
        {
            Log.Debug("Camera ({0}) is already registered to tab ({1})", CameraViewFrame.Camera, TabId);
            return;
        }

        isRegistered = true;
        playbackService.RegisterCamera(CameraViewFrame.Camera, TabId);
    }

    private void TryUnregisterCamera()
    {
        if (!isRegistered)
        {
            Log.Debug("Camera ({0}) is already not registered to tab ({1})", CameraViewFrame.Camera, TabId);
            return;
        }

        isRegistered = false;
        playbackService.UnregisterCamera(CameraViewFrame.Camera, TabId);
    }

    /// <summary>
    /// Builds timeline args from the service's current recordings, events and position for this tab
    /// and camera, and feeds them through the same handler the service event uses.
    /// </summary>
    private void RefreshCurrentRecording(bool forceReconnect = false)
    {
        Log.Debug("Refreshing current recording for {0}", CameraViewFrame);

        OnCurrentRecordingChanged(this,
            new AggregatedTimelineEventArgs(TabId, 
                new TimelineEventArgs(
                CameraViewFrame.Camera,
                playbackService.GetCurrentRecordings(TabId, CameraViewFrame.Camera),
                playbackService.GetCurrentEvents(TabId, CameraViewFrame.Camera),
                playbackService.GetPosition(TabId)),
                forceReconnect));
    }

    private void HandleStartingStream()
    {
        // The stream is marked as starting first, then the registered stream and its MediaEnded
        // hook are dropped.
        playbackService.RegisterStreamStarting(playbackId, TabId);
        playbackService.UnregisterStream(playbackId, TabId);
        if (StreamController is not null)
        {
            StreamController.MediaEnded -= OnMediaEnded;
        }
    }

    private void UpdateRecordingStream(bool forceReconnection = false)
    {
        RecordingModel? recording;
        try
        {
            // The comparison and the assignment happen under a single writer lock.
            currentRecordingLock.AcquireWriterLock(Timeout.Infinite);

            // Without forceReconnection, an equal recording returns early and the stream is left
            // as it is; the finally block still releases the lock.
            if (!forceReconnection && newRecording == currentRecording)
            {
                return;
            }

            this.currentRecording = newRecording;
            recording = newRecording;
        }
        finally
        {
            currentRecordingLock.ReleaseWriterLock();
        }

        // The stream request runs after the lock is released, using the local copy of the
        // recording.
        if (recording != null)
        {
            RequestStartStream(new StartStreamEventArgs(
                                   recording,
                                   null,
                                   ShowOverlays, 
                                   true,
                                   playbackService.GetPlaybackRate(TabId),
                                   isEnabled: true,
                                   autoStart: true) { IsSmooth = true});
        }
        else
        {
            RequestCloseStream();
        }
    }

    private void SetNewRecording(RecordingModel? ev)
    {
        currentRecordingLock.Write(() => { newRecording = ev; });
    }

    private void OnGraphError(object sender, GraphErrorEventArgs e)
    {
        // A graph error only drops the service registration; the controller's event hooks stay in
        // place.
        playbackService.UnregisterStream(playbackId, TabId);
    }

    private void OnPlayStarted(object? _, EventArgs<Guid>? e)
    {
        var currentRecording = currentRecordingLock.Read(() => this.currentRecording);
        // Restarts only for this tab, while enabled, with a recording, and when the graph is
        // neither Paused nor Stopped; a null controller passes the graph check.
        if (IsEnabled
           && e.Data == TabId 
           && currentRecording != null
           && !(StreamController?.GraphState == FilterGraphState.Paused
               || StreamController?.GraphState == FilterGraphState.Stopped))
        {
            RequestStartStream(new StartStreamEventArgs(
                                   currentRecording,
                                   null,
                                   ShowOverlays, 
                                   true,
                                   playbackService.GetPlaybackRate(TabId),
                                   StreamController?.PtzState,
                                   isEnabled: true, 
                                   autoStart: true) {IsSmooth = true});
        }
    }

    private void OnCurrentRecordingChanged(object? sender, AggregatedTimelineEventArgs e)
    {
        // Ignores events for other tabs or other cameras.
        if (e.TabId != TabId || e.Camera != CameraViewFrame.Camera)
        {
            return;
        }

        // Example: denied before and allowed after gives isNewAccessDenied true and forces a
        // reconnect; allowed both times leaves only ForceReconnection or a changed recording to
        // restart the stream.
        var isPreviouslyAccessDenied = IsPositionAccessDenied;

        // Update the next recording to play while keeping the position
        UpdateNextRecording(e);

        // Update buttons that exist
        TriggerMenuItemsUpdated();

        bool isNewAccessDenied = isPreviouslyAccessDenied != IsPositionAccessDenied;

        // Reconnect only if the selected recording are different than the one playing (e.g. SetNewRecording is different) 
        UpdateRecordingStream(e.ForceReconnection || isPreviouslyAccessDenied || isNewAccessDenied);
    }

    private void UpdateNextRecording(AggregatedTimelineEventArgs e)
    {
        // With no recordings, the access-denied flag is cleared and the candidate becomes null;
        // UpdateRecordingStream then closes the stream unless the current recording is already
        // null.
        if (e.Recordings.Any() == false)
        {
            Log.Debug("0 events at {0} for {1}, setting next recording to null", e.TriggerPosition.LogFormat(), CameraViewFrame);
            IsPositionAccessDenied = false;
            SetNewRecording(null);
            return;
        }

        // If any recording is hidden, the whole position counts as access denied and the selector
        // receives an empty list.
        bool isAccessDenied = e.Recordings.Any(r => r.IsHidden);
        IsPositionAccessDenied = isAccessDenied;

        var bestRecording = RecordingHelper.GetBestRecordingOrDefault(
            isAccessDenied ? [] : e.Recordings.ToList(),
            GetQuality());

        if (bestRecording is null)
        {
            // Any events with availability = false are of the same type as the one before or after and
            // do not have a recording registered.
            Log.Warn("{0} events, 0 recordings at {1} for {2}, setting next recording to null", e.Events.Count, e.TriggerPosition.LogFormat(), CameraViewFrame);
        }
        else
        {
            Log.Debug("New current events and recordings available at {0} for {1}, setting next recording to {2}", e.TriggerPosition.LogFormat(), CameraViewFrame, bestRecording);
        }

        // The result becomes the candidate whether or not it is null.
        SetNewRecording(bestRecording);
    }

    private void OnCameraSelectionChanged(object? sender, CameraSelectionEventArgs e)
    {
        if (e.TabId != TabId)
        {
            return;
        }

        // An empty selection also triggers a refresh; the selection request below still runs.
        if (!e.Cameras.Any())
        {
            // Show buttons just to be sure they are up-to-date
            RefreshCurrentRecording();
        }

        // Whether this camera is in the service's selection list decides the requested selection
        // state.
        RequestSelection(e.Cameras.Contains(CameraViewFrame.Camera));
    }

    private void OnMediaEnded(object? sender, MediaEndedEventArgs? e)
    {
        // Ignores events from a controller other than the current one, and all events while
        // disabled.
        if (StreamController is null || StreamController != sender || IsEnabled == false)
        {
            return;
        }

        // If we ended with a snapshot, stop the stream, the user is in pause
        // mode and it might no longer work (e.g. audio loop, pause and audio on backward playback)
        RequestSnapshot();
        RequestCloseStream();
    }

    private void OnSpeedRatioChanged(object? sender, SpeedRatioEventArgs e)
    {
        if (e.TabId != TabId)
        {
            return;
        }

        // The service's new ratio is wrapped with a true flag and routed through this module's own
        // speed-change path.
        RequestChangeSpeedRatio(new PlaybackRateEventArgs(true, e.Ratio));
    }

    private void LiveViewUserSettingsOnPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(ILiveViewUserSettings.EnableSelectionBeforeTriggerPtzMovement))
        {
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(EnablePtzMovement)));
        }
    }
    private void RenderingClientSettingsOnPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        // Closes the stream when keep-open is turned off while this tab is not navigated to, as
        // OnNavigatedFrom would have done.
        if (e.PropertyName == nameof(IRenderingClientSettings.IsKeepingStreamsOpenOnInactiveTabs)
         && renderingClientSettings.IsKeepingStreamsOpenOnInactiveTabs == false
         && IsNavigatedTo == false)
        {
            RequestCloseStream();
        }
    }

    private void TriggerMenuItemsUpdated()
    {
        // The list passed is always empty.
        MenuItemsUpdated?.Invoke(this, new EventArgs<IReadOnlyList<MenuItemViewModel>>(new List<MenuItemViewModel>()));
    }
}
