/*
 * Implements the instant replay mode of a camera view as a playback module. It reuses
 * PlaybackModuleBase for streaming, timeline and hotkeys, and adds bookmark and export timeline
 * tracks, a manual recorder button and a way back to live view. The constructor forwards most
 * services to the base class and registers the timeline tracks once. Enabling and disabling the
 * module send open and close telemetry events. The selected camera frame is pushed into the
 * recorder button whenever it changes.
 */
using System;
using System.Collections.Generic;
using Telvonex.UI.Mvvm;
using Telvonex.UI.UIDispatcher;
using CA.Core.Telemetering;
using Client.Application.Hotkey;
using Client.Application.Hotkey.Settings;
using Client.Common.UI;
using Client.Common.UI.Controls.CameraViewButtons;
using Client.Common.UI.Controls.ManualButtons;
using Client.Common.UI.Controls.Streaming.CameraStream;
using Client.Common.UI.Controls.Streaming.Playback;
using Client.Common.UI.Controls.TimeLine;
using Client.Common.UI.Controls.TimeLine.TimelineFilter;
using Client.Common.UI.Customization;
using Client.Recordings.Export;
using Client.Recordings.Scrubbing;
using Client.Views.Cameras.Modules.Live;
using Client.Views.Data;
using Client.Views.Settings;
using Client.Views.Tab.Playback;
using Client.Views.Tab.Playback.Settings;
using Client.Views.Tab.Playback.Bookmark;

namespace Client.Views.Cameras.Modules.InstantReplay {
    internal class InstantReplayCameraViewModule : PlaybackModuleBase, ICameraViewModule {

        private readonly ITelemetryConfigurationService telemetryConfigurationService;

        public InstantReplayCameraViewModule(
            ISimpleBookmarkTimelineModule simpleBookmarkTimelineModule,
            IScrubbingStateService scrubbingStateService,
            IRenderingClientSettings renderingClientSettings,
            ITimelineViewModel timelineViewModel,
            IDispatcherService dispatcherService,
            ILiveViewUserSettings liveViewUserSettings,
            ITimelineFilterControlViewModel timelineFilterControlViewModel,
            IPlaybackAuditLog playbackAuditLog,
            ICustomizationClientSettings customizationClientSettings,
            IManualRecorderButtonViewModel manualRecorderButtonViewModel,
            IExportTimelineModule exportTimelineModule,
            IHotkeyContinuousService hotkeyContinuousService,
            Func<ICameraStreamModule, ICameraViewButtonControlViewModel> cameraViewButtonControlViewModelProvider,
            IExclusivelyListeningNotificationService exclusivelyListeningNotificationService,
            ITelemetryConfigurationService telemetryConfigurationService,
            IRecordingUserSettings recordingUserSettings)
            : base(
                customizationClientSettings,
                scrubbingStateService,
                renderingClientSettings,
                timelineViewModel,
                dispatcherService,
                liveViewUserSettings,
                timelineFilterControlViewModel,
                playbackAuditLog,
                hotkeyContinuousService,
                cameraViewButtonControlViewModelProvider,
                exclusivelyListeningNotificationService,
                recordingUserSettings) {
            // Kept only to check data sharing consent before each telemetry event.
            this.telemetryConfigurationService = telemetryConfigurationService;
            ManualRecorderButtonViewModel = manualRecorderButtonViewModel;

            // Both this command and the instant replay hotkey leave replay by asking for a switch
            // to the live module.
            LiveCommand = new RelayCommand(RequestChangeToModule<LiveCameraViewModule>);

            // Only timeline tracks are registered in this view module
            TimelineViewModel.RegisterModule(simpleBookmarkTimelineModule);
            // Registered once, in the constructor; nothing in this class unregisters them.
            TimelineViewModel.RegisterModule(exportTimelineModule);
        }

        public event EventHandler<Telvonex.Core.Threading.EventArgs<bool>> SelectionRequested;
        public event EventHandler<Telvonex.Core.Threading.EventArgs<IReadOnlyList<MenuItemViewModel>>> MenuItemsUpdated;

        public Func<bool> IsInContainer { get; set; }

        public System.Windows.Input.ICommand LiveCommand { get; }

        // The manual recorder button view model
        public IManualRecorderButtonViewModel ManualRecorderButtonViewModel { get; }

        public override CameraViewFrame CameraViewFrame {
            get => base.CameraViewFrame;
            // Null frames, or frames without a camera, still reach the base class, but in that
            // case the recorder button keeps its previous camera.
            set {
                base.CameraViewFrame = value;
                if (value?.Camera is not null) {
                    ManualRecorderButtonViewModel.Camera = value.Camera;
                }
            }
        }

        /// <summary>
        /// Pressing the instant replay toggle while already in replay returns to live and marks the
        /// hotkey handled; every other hotkey falls through to the base playback handling.
        /// </summary>
        public override void OnHotkeyTriggered(HotkeyEventArgs e) {
            switch (e.Name) {
                case HotkeyName.ToggleInstantReplayMode:
                    RequestChangeToModule<LiveCameraViewModule>();
                    e.SetHandled();
                    break;
                default:
                    base.OnHotkeyTriggered(e);
                break;
            }
        }

        /// <summary>
        /// Base handling runs first and the opened event is recorded after it; OnIsDisabled mirrors
        /// this with the closed event.
        /// </summary>
        public override void OnIsEnabled() {
            base.OnIsEnabled();
            TrackInstantReplay(true);
        }

        public override void OnIsDisabled() {
            base.OnIsDisabled();
            TrackInstantReplay(false);
        }

        /// <summary>
        /// The recorder button's visibility is rechecked each time the view is navigated to, after
        /// the base navigation work.
        /// </summary>
        public override void OnNavigatedTo() {
            base.OnNavigatedTo();
            ManualRecorderButtonViewModel.ReevaluateVisibility();
        }

        /// <summary>
        /// Sends nothing unless the user allows anonymous data sharing. For example, enabling the
        /// module sends InstantReplayOpened under the Playback category, and disabling it sends
        /// InstantReplayClosed.
        /// </summary>
        private void TrackInstantReplay(bool isInstantReplayShowing) {
            if (!telemetryConfigurationService.CanShareAnonymousData) {
                return;
            }
            var eventName = isInstantReplayShowing
               ? "InstantReplayOpened"
               : "InstantReplayClosed";
            Telemetry.Event(TelemetryCategory.Playback, eventName, null, false, false);
        }
    }
}
