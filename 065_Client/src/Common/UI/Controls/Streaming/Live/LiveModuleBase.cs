/*
 * Drives a camera's live stream from the view lifecycle: property setters, load and unload, tab
 * navigation and enabling each decide whether to ask the base module to start or close the stream.
 * Start arguments are built from the current quality, the overlay flag and
 * LiveVideoFrameConfiguration. An optional System.Timers timer re-requests a start at a period
 * taken from rendering settings and hands the work to the UI thread. The timer is armed on
 * navigation-to and enabling, and torn down on unload, navigation-from and disabling. Handlers
 * attached in OnLoaded are detached in OnUnloaded, so the two calls must come in pairs. Digital
 * PTZ calls put either a dewarp or a plain digital PTZ state on the stream controller.
 */
using Client.Common.AuditLogging;
using System;
using System.ComponentModel;
using Telvonex.DependencyInjection;
using Telvonex.MediaEngine.Streaming.Data;
using Telvonex.MediaStreaming;
using Client.Common.Cameras.Data;
using Client.Common.UI.Customization;
using Client.Common.UI.Controls.Streaming.CameraStream;
using Client.Common.UI.Controls.Streaming.CameraStream.Private;
using Client.Views.Settings;
using WindowsClientApi.Streaming.MediaStreaming;
using JetBrains.Annotations;
using System.Windows;
using Telvonex.Core.Logging;
using Telvonex.UI.UIDispatcher;
using WindowsClientApi.DeviceHandling.Devices;
using WindowsClientApi.VideoSourceHandling.LiveViewStreaming;

namespace Client.Common.UI.Controls.Streaming.Live
{
    /// <summary>
    /// Live module base.
    /// </summary>
    public class LiveModuleBase : CameraStreamModuleBase
    {
        /// <summary>
        /// Whether audio and video transformations are allowed for the live stream.
        /// </summary>
        public virtual LiveVideoFrameConfiguration LiveVideoFrameConfiguration { get; } = new LiveVideoFrameConfiguration();

        /// <summary>
        /// The PTZ autotracking overlay of the live stream; the module builds it from its provider.
        /// </summary>
        public PtzAutotracking.IPtzAutotrackingControlViewModel PtzAutotrackingControlViewModel { get; protected set; }

        /// <summary>
        /// Read for the keep-streams-open flag and the restart period; its PropertyChanged is
        /// observed only between OnLoaded and OnUnloaded.
        /// </summary>
        internal readonly IRenderingClientSettings RenderingClientSettings;

        private readonly ILiveViewAuditLog liveViewAuditLog;
        private readonly IZoomNotificationService zoomNotificationService;
        private readonly IDispatcherService dispatcherService;

        /// <summary>
        /// Null whenever no periodic restart is armed. StartRestartTimer creates a timer only while
        /// this is null and EndRestartTimer sets it back to null, so a module holds at most one
        /// timer.
        /// </summary>
        [CanBeNull]
        private System.Timers.Timer restartLiveStreamTimer;

        public LiveModuleBase(IRenderingClientSettings renderingClientSettings,
            ILiveViewAuditLog liveViewAuditLog,
            ICustomizationClientSettings customizationClientSettings,
            IZoomNotificationService zoomNotificationService,
            IDispatcherService dispatcherService) :
            base(customizationClientSettings)
        {
            this.RenderingClientSettings = renderingClientSettings;
            this.liveViewAuditLog = liveViewAuditLog;
            this.zoomNotificationService = zoomNotificationService;
            this.dispatcherService = dispatcherService;
        }

        public override QualityLevel QualityLevel
        {
            get { return Get<QualityLevel>(); }
            set
            {
                // Assigning the same quality returns early, so no restart is requested; a real
                // change stores it and asks for a smooth restart at the new level.
                if (value == QualityLevel)
                {
                    return;
                }
                Set(value);
                RequestStartStream(BuildStreamArgs(true, value == QualityLevel.Full ? QualityLevel : value));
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
                // Only the overlay flag changes here; the restart keeps the current QualityLevel
                // and is marked smooth.
                RequestStartStream(BuildStreamArgs(true, value));
            }
        }

        public override bool IsInitialized
        {
            get { return Get<bool>(); }
            set
            {
                // The value is stored even when unchanged. Every assignment of true requests a
                // start, and false only stores the value.
                Set(value);
                if (!value) return;
                RequestStartStream(BuildStreamArgs());
            }
        }

        public override ViewFramePlayState PlayState
        {
            get { return Get<ViewFramePlayState>(); }
            set
            {
                // Any assignment of Playing requests a start, a repeated one included; other
                // states are stored without closing the stream.
                Set(value);
                if (value != ViewFramePlayState.Playing) return;
                RequestStartStream(BuildStreamArgs());
            }
        }

        public override void SetDigitalPtzState(double pan, double tilt, double zoom)
        {
            try
            {
                StreamController?.CenterZoom(1);
                double? fieldOfView = StreamController?.PtzState?.DewarpPtzState?.FieldOfView;
                double? effectLevel = StreamController?.PtzState?.DewarpPtzState?.EffectLevel;
                // Both values are present only when the controller already holds a dewarp PTZ
                // state. The new pan, tilt and zoom then replace the old ones, while the existing
                // field of view and effect level are kept.
                if (fieldOfView != null && effectLevel != null)
                {
                    double fovVal = fieldOfView.GetValueOrDefault();
                    double effectLevelVal = effectLevel.GetValueOrDefault();
                    StreamController.PtzState = new PtzState(new Telvonex.MediaEngine.Dewarp.Data.DewarpPtzState(pan, tilt, zoom, fovVal, effectLevelVal, false));
                    StreamController?.DewarpController?.Zoom(0);
                    return;
                }

                // Reached when there is no dewarp state: pan and tilt become a point, and only
                // this path notifies zoom listeners.
                if (StreamController == null) return;
                StreamController.PtzState = new PtzState(new DigitalPtzState(new Point(pan, tilt), zoom));
                zoomNotificationService.Notify(StreamController?.SurfaceId, zoom);
            }
            catch (Exception ex)
            {
                // Every exception is logged and swallowed, so a failed PTZ update never reaches
                // the caller.
                Log.Error($"Failed to set digital PTZ state, {ex}");
            }
        }

        public override void ResetDigitalPtzState()
        {
            try
            {
                // Taken into a local so the null check and the later calls all see the same
                // controller.
                var controller = StreamController;
                if (controller == null) return;
                controller.PtzState = null;
                // A dewarp view is zoomed out through its controller; otherwise listeners are told
                // the zoom is back to the digital default level.
                if (controller.DewarpController != null)
                {
                    controller.DewarpController.Zoom(0);
                }
                else
                {
                    zoomNotificationService.Notify(controller.SurfaceId, DigitalPtzState.DefaultState.ZoomLevel);
                }
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Error($"Failed to reset digital PTZ state, {ex}");
            }
        }

        public override void OnLoaded()
        {
            base.OnLoaded();

            // The transform and the removable-overlay flag are evaluated against the current UTC
            // time, which is why OnNavigatedTo evaluates them again.
            CameraViewFrame.CurrentTransform =
                StreamServiceHelper.TryGetVideoTransform(CameraViewFrame.Camera.Capabilities.VideoTransforms, DateTime.UtcNow);
            CameraViewFrame.HasRemovableOverlays =
                StreamServiceHelper.IsRemovableOverlayEnabled(CameraViewFrame.Camera.Capabilities.RemovableOverlayEnabledDtos, DateTime.UtcNow);

            // Each subscription here is undone in OnUnloaded; a second OnLoaded without an unload
            // would attach every handler twice.
            RenderingClientSettings.PropertyChanged += RenderingClientSettingsOnPropertyChanged;
            if (CameraViewFrame?.Camera != null)
            {
                CameraViewFrame.Camera.Device.NetworkStatusUpdated += OnNetworkStatusUpdated;
                CameraViewFrame.Camera.PropertyChanged += CameraOnPropertyChanged;
            }
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();

            RenderingClientSettings.PropertyChanged -= RenderingClientSettingsOnPropertyChanged;
            // Stopping the timer on unload means no periodic restart is requested for a view that
            // is gone.
            EndRestartTimer();
            if (CameraViewFrame?.Camera != null)
            {
                CameraViewFrame.Camera.Device.NetworkStatusUpdated -= OnNetworkStatusUpdated;
                CameraViewFrame.Camera.PropertyChanged -= CameraOnPropertyChanged;
            }
        }

        public override void OnNavigatedFrom()
        {
            base.OnNavigatedFrom();
            // With keep-open enabled, a hidden tab keeps both its stream and its restart timer
            // running.
            if (RenderingClientSettings.IsKeepingStreamsOpenOnInactiveTabs)
            {
                return;
            }

            EndRestartTimer();
            // close the live stream when the tab goes out of view
            RequestCloseStream();
        }

        public override void OnNavigatedTo()
        {
            base.OnNavigatedTo();
			
            // ensure the live stream is started when the tab goes back into view
            if (StreamController == null || StreamController.GraphState != FilterGraphState.Running)
			{
				// A start is requested only when there is no controller or its graph is not
				// running, so a stream kept open while the tab was hidden is not reopened.
				RequestStartStream(BuildStreamArgs());
			}

            // StartRestartTimer returns at once if a timer exists, so coming back to a tab that
            // kept its timer adds no second one.
            StartRestartTimer();

            CameraViewFrame.CurrentTransform =
                    StreamServiceHelper.TryGetVideoTransform(CameraViewFrame.Camera.Capabilities.VideoTransforms, DateTime.UtcNow);
            CameraViewFrame.HasRemovableOverlays =
                    StreamServiceHelper.IsRemovableOverlayEnabled(CameraViewFrame.Camera.Capabilities.RemovableOverlayEnabledDtos, DateTime.UtcNow);
        }

        public override void OnIsEnabled()
        {
            base.OnIsEnabled();

            // A missing camera, or one whose live view is unavailable, gets no audit entry, no
            // timer and no start.
            if (CameraViewFrame?.Camera == null || CameraViewFrame.Camera.LiveViewAvailability == CameraLiveViewAvailabilityDto.Unavailable) return;
            // Virtual cameras are left out of the audit log but still stream.
            if (!CameraViewFrame.Camera.IsVirtualCamera)
            {
                liveViewAuditLog.LiveStreamingStarted(CameraViewFrame.CameraId, CameraViewFrame.Camera.ServerId);
            }
            StartRestartTimer();
            RequestStartStream(BuildStreamArgs());
        }

        public override void OnIsDisabled()
        {
            base.OnIsDisabled();
            // Same guard as OnIsEnabled, so a stop entry is written only where a start entry could
            // have been.
            if (CameraViewFrame?.Camera == null || CameraViewFrame.Camera.LiveViewAvailability == CameraLiveViewAvailabilityDto.Unavailable) return;
            if (!CameraViewFrame.Camera.IsVirtualCamera)
            {
                liveViewAuditLog.LiveStreamingStopped(CameraViewFrame.CameraId, CameraViewFrame.Camera.ServerId);
            }
            
            EndRestartTimer();
            RequestCloseStream();
        }

        /// <summary>
        /// Default start request: not smooth, quality from GetQuality and overlays from the current
        /// property.
        /// </summary>
        private StartStreamEventArgs BuildStreamArgs() =>
            new StartStreamEventArgs
            {
                IsSmooth = false,
                QualityLevel = GetQuality(),
                ShowOverlays = ShowOverlays,
                AllowAudio = LiveVideoFrameConfiguration.AllowAudio,
                AllowVideoTransformations = LiveVideoFrameConfiguration.AllowVideoTransformations
            };

        /// <summary>
        /// Used by the quality setter and the timer restart, where the caller picks both smoothness
        /// and quality.
        /// </summary>
        private StartStreamEventArgs BuildStreamArgs(bool isSmooth, QualityLevel qualityLevel) =>
            new StartStreamEventArgs
            {
                IsSmooth = isSmooth, QualityLevel = qualityLevel,
                AllowAudio = LiveVideoFrameConfiguration.AllowAudio,
                AllowVideoTransformations = LiveVideoFrameConfiguration.AllowVideoTransformations,
                ShowOverlays = ShowOverlays
            };
        
        /// <summary>
        /// Used by the overlay setter: the new overlay flag is passed in, while quality comes from
        /// the QualityLevel property rather than GetQuality.
        /// </summary>
        private StartStreamEventArgs BuildStreamArgs(bool isSmooth, bool showOverlays) =>
            new StartStreamEventArgs
            {
                IsSmooth = isSmooth, QualityLevel = QualityLevel,
                AllowAudio = LiveVideoFrameConfiguration.AllowAudio,
                AllowVideoTransformations = LiveVideoFrameConfiguration.AllowVideoTransformations,
                ShowOverlays = showOverlays
            };

        private void EndRestartTimer()
        {
            if (restartLiveStreamTimer is null) return;
            // The handler is removed before Stop and Dispose, so ticks raised after this point no
            // longer reach OnRestartStreamTimerEnded.
            restartLiveStreamTimer.Elapsed -= OnRestartStreamTimerEnded;
            restartLiveStreamTimer.Stop();
            restartLiveStreamTimer.Dispose();
            restartLiveStreamTimer = null;
        }

        private void StartRestartTimer()
        {
            if (restartLiveStreamTimer is not null) return;
            TimeSpan interval = TimeSpan.FromSeconds(RenderingClientSettings.PeriodicLiveStreamRestartInSeconds);
            // A period of zero or less turns periodic restarts off and leaves the field null. For
            // example, a setting of 30 gives an auto-resetting 30000 ms interval.
            if (interval <= TimeSpan.Zero)
            {
                return;
            }
			
            Log.Info($"Will restart live stream '{CameraViewFrame.Name}' every {interval}");
            restartLiveStreamTimer = new System.Timers.Timer
            {
                Interval = interval.TotalMilliseconds,
                AutoReset = true
            };
            restartLiveStreamTimer.Elapsed += OnRestartStreamTimerEnded;
            restartLiveStreamTimer.Start();
        }

        private void OnRestartStreamTimerEnded(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Elapsed is raised on a thread-pool thread, so the restart runs on the UI thread.
            dispatcherService.DispatchOnUIThread(() =>
            {
                RequestStartStream(BuildStreamArgs(true, GetQuality()));
                // The logged period is read from settings at tick time, so it can differ from the
                // timer's interval if the setting changed after the timer was created.
                Log.Info($"Restarted live stream '{CameraViewFrame.Name}' " +
                             $"after {TimeSpan.FromSeconds(RenderingClientSettings.PeriodicLiveStreamRestartInSeconds)}");
            });
        }

        private void RenderingClientSettingsOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // This matters only when keep-open is switched off while this tab is not shown: the
            // hidden stream is then closed at once. Switching it on restarts nothing.
            if (e.PropertyName == nameof(RenderingClientSettings.IsKeepingStreamsOpenOnInactiveTabs))
            {
                if (!RenderingClientSettings.IsKeepingStreamsOpenOnInactiveTabs && !IsNavigatedTo)
                {
                    RequestCloseStream();
                }
            }
        }

        private void CameraOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A change of the camera's placeholder state closes and reopens the stream with
            // default arguments, whatever the enabled or navigation state.
            if (e.PropertyName == nameof(CameraModel.IsPlaceholder))
            {
                RequestCloseStream();
                RequestStartStream(BuildStreamArgs());
            }
        }

        private void OnNetworkStatusUpdated(object sender, EventArgs e)
        {
            // A start is requested only when the module is enabled, the device is online and the
            // graph is neither running nor paused. A null controller counts as stopped, because
            // both null-conditional comparisons are then false.
            if (!IsEnabled || CameraViewFrame.Camera.Device.NetworkStatus != NetworkStatus.Online ||
                StreamController?.GraphState == FilterGraphState.Running || StreamController?.GraphState == FilterGraphState.Paused)
            {
                return;
            }
            RequestStartStream(BuildStreamArgs());
        }
    }
}
