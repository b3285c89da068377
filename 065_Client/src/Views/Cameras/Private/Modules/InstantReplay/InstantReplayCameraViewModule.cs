/*
 * Playback module for a camera view in instant replay mode. It adds bookmark and export modules to
 * the shared timeline and lets the user return to live view through a command or a hotkey. While
 * enabled, it publishes an incident-report menu through MenuItemsUpdated and replaces it with an
 * empty list when disabled. Enabling and disabling each call the base class first and then send a
 * telemetry event.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Telvonex.Core.Threading;
using Telvonex.UI.Mvvm;
using Telvonex.UI.UIDispatcher;
using CA.Core.Telemetring;
using Client.Application.Hotkey;
using Client.Application.Hotkey.Settings;
using Client.Common.UI;
using Client.Common.UI.Controls.ManualButtons;
using Client.Common.UI.Controls.Streaming.CameraStream;
using Client.Common.UI.Controls.Streaming.Playback;
using Client.Common.UI.Controls.TimeLine;
using Client.Common.UI.Controls.TimeLine.TimelineFilter;
using Client.Common.UI.Customization;
using Client.Properties;
using Client.Recordings.Export;
using Client.Recordings.Scrubbing;
using Client.Views.Data;
using Client.Views.Navigation.Playback;
using Client.Views.Settings;
using Client.Views.Navigation.Playback.Private.Bookmark;

namespace Client.Views.Cameras.Private.Modules.InstantReplay
{
    internal class InstantReplayCameraViewModule : PlaybackModuleBase, IInstantReplayCameraViewModule
    {
        /// <summary>
        /// Kept as a field because the menu built in OnIsEnabled calls it each time an item runs or
        /// is checked.
        /// </summary>
        private readonly IExportTimelineModule exportTimelineModule;

        public event EventHandler<EventArgs<bool>> SelectionRequested;
        public event EventHandler<EventArgs<IReadOnlyList<MenuItemViewModel>>> MenuItemsUpdated;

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
            IHotkeyContinuousService hotkeyContinuouService)
            : base(
                customizationClientSettings,
                scrubbingStateService,
                renderingClientSettings,
                timelineViewModel,
                dispatcherService,
                liveViewUserSettings,
                timelineFilterControlViewModel,
                playbackAuditLog,
                hotkeyContinuouService)
        {
            this.exportTimelineModule = exportTimelineModule;
            
            ManualRecorderButtonViewModel = manualRecorderButtonViewModel;

            // Requests the same live module that the toggle hotkey in OnHotkeyTriggered switches
            // to.
            LiveCommand = new RelayCommand(() => RequestChangeToModule<ILiveCameraViewModule>());
           
            // Both modules are registered on the timeline view model passed to the base. The
            // export module is also kept here for the menu.
            TimelineViewModel.RegisterModule(simpleBookmarkTimelineModule);
            TimelineViewModel.RegisterModule(exportTimelineModule);
        }

        public Func<bool> IsInContainer { get; set; }

        public ICommand LiveCommand { get; }

        public IManualRecorderButtonViewModel ManualRecorderButtonViewModel { get; }

        /// <summary>
        /// Sets the base frame first. The manual record button gets the camera only when both the
        /// frame and its camera are non-null, so a null frame leaves the button's earlier camera in
        /// place.
        /// </summary>
        public override CameraViewFrame CameraViewFrame 
        {
            get => base.CameraViewFrame;
            set
            {
                base.CameraViewFrame = value;
                if (value?.Camera != null)
                {
                    ManualRecorderButtonViewModel.Camera = value.Camera;
                }
            }
        }

        public override void OnHotkeyTriggered(HotkeyEventArgs e)
        {
            switch (e.Name)
            {
                // The toggle hotkey is marked handled so it does not reach other handlers. Every
                // other hotkey goes to the base class.
                case HotkeyName.ToggleInstantReplayMode:
                    RequestChangeToModule<ILiveCameraViewModule>();
                    e.SetHandled();
                    break;
                default:
                    base.OnHotkeyTriggered(e);
                    break;
            }
        }

        /// <summary>
        /// Rebuilds the menu on each enable. The lambdas read CameraViewFrame and StreamController
        /// when they run or are checked, not at build time, so they follow later camera and stream
        /// changes.
        /// </summary>
        public override void OnIsEnabled()
        {
            base.OnIsEnabled();
            
            TrackInstantReplay(true);

            var menuItems = new List<MenuItemViewModel>();
            
            // The parent item's command does nothing. Its can-execute result reports whether
            // incident reports are enabled for the current camera, and IsHiddenOnDisabled hides
            // the whole submenu when they are not.
            var incidentReport = new MenuItemViewModel(
                Resources.IncidentReport,
                new RelayCommand(o => { }, o => exportTimelineModule.IsIncidentReportEnabled(CameraViewFrame?.Camera))) {IsHiddenOnDisabled = true};

            // Export and its can-execute check both receive the current camera and stream
            // controller, either of which may be null.
            incidentReport.Items.Add(
                new MenuItemViewModel(
                    Resources.Create_Incident_Report,
                    o => exportTimelineModule.Export(CameraViewFrame?.Camera, StreamController),
                    o => exportTimelineModule.CanExport(CameraViewFrame?.Camera, StreamController)));
            
            incidentReport.Items.Add(
                new MenuItemViewModel(
                    Resources.ContextMenuBehavior_AddSnapshotToExportList,
                    o => exportTimelineModule.AddToExportList(CameraViewFrame?.Camera, StreamController),
                    o => exportTimelineModule.CanAddToExportList(CameraViewFrame?.Camera, StreamController)));
                
            // Unlike the other items, removal is keyed by the stream's current UTC position. That
            // position is null when there is no stream controller.
            incidentReport.Items.Add(
                new MenuItemViewModel(
                    Resources.ContextMenuBehavior_RemoveSnapshotFromExportList,
                    o => exportTimelineModule.RemoveFromExportList(CameraViewFrame?.Camera, StreamController?.UtcPosition),
                    o => exportTimelineModule.CanRemoveFromExportList(CameraViewFrame?.Camera, StreamController?.UtcPosition)));
                    
            // Uses a ready-made command from the export module rather than a new lambda pair.
            incidentReport.Items.Add(
                new MenuItemViewModel(
                    Resources.ContextMenuBehavior_ClearExportList,
                    exportTimelineModule.ClearExportListCommand));
            
            menuItems.Add(incidentReport);
            
            // Listeners receive the complete menu on each enable, not a change set.
            MenuItemsUpdated?.Invoke(this, new EventArgs<IReadOnlyList<MenuItemViewModel>>(menuItems));
        }

        public override void OnIsDisabled()
        {
            base.OnIsDisabled();
            
            TrackInstantReplay(false);
            
            // Publishing an empty list tells listeners to drop the menu built in OnIsEnabled.
            MenuItemsUpdated?.Invoke(this, new EventArgs<IReadOnlyList<MenuItemViewModel>>(new List<MenuItemViewModel>()));
        }

        private static void TrackInstantReplay(bool isInstantReplayShowing)
        {
            // Nothing is sent while telemetry is disabled.
            if (!Telemetry.IsEnabled)
            {
                return;
            }

            Telemetry.Event(TelemetryCategory.General, isInstantReplayShowing ? "InstantReplayOpened" : "InstantReplayClosed");
        }
    }
}
