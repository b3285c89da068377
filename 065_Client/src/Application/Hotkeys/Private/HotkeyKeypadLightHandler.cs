/*
 * Keeps keypad backlights in step with client state: the live-view light follows whether the live
 * view has a preset, the recording light whether recordings have an active playback control, the
 * locate light whether the server's camera cache has entries, and the view light whether any view
 * frame has a nonzero ViewIndex. Init subscribes only to server and workspace changes. Every
 * server change detaches the old cache, live-view and recordings handlers, fetches the new
 * server's caches and attaches the handlers again, so each is attached once. Stop detaches
 * whatever is attached.
 */
namespace Client.Application.Hotkeys.Private
{
    using FlushPerformedEventArgs = Client.LiveView.Views.Process.FlushPerformedEventArgs;
    using System;
    using System.Linq;
    using Telvonex.ClientCommunication.Prism;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.DependencyInjection;
    using Telvonex.Core.Logging;
    using Client.Application.Workspace;
    using Client.Common.Cache;
    using Client.Common.Cameras.Process;
    using Client.LiveView.Ptz;
    using Client.LiveView.Views.Process;
    using Client.LiveView.WorkspaceLiveView;
    using Client.Recording.WorkspaceRecordings;
    using Client.Common;

    [SingleInstance]
    public class HotkeyKeypadLightHandler : IHotkeyKeypadLightHandler
    {
        private readonly ILiveViewControl liveViewControl;
        private readonly Lazy<IRecordingsControl> recordingsControl;
        private readonly ISelectedWorkspaceService selectedWorkspaceService;
        private readonly IServerSelectionService serverSelectionService;
        private readonly ICacheService cacheService;

        /// <summary>
        /// Per-server caches, replaced on each server change that has a non-empty id; they stay
        /// null until the first one.
        /// </summary>
        private ICameraCache cameraCache;
        private IViewCache viewCache;

        public HotkeyKeypadLightHandler(
            IServerSelectionService serverSelectionService,
            ICacheService cacheService,
            ILiveViewControl liveViewControl,
            Lazy<IRecordingsControl> recordingsControl,
            ISelectedWorkspaceService selectedWorkspaceService)
        {
            this.serverSelectionService = serverSelectionService;
            this.cacheService = cacheService;
            this.liveViewControl = liveViewControl;
            this.recordingsControl = recordingsControl;
            this.selectedWorkspaceService = selectedWorkspaceService;

            // An empty handler lets LiveView_SelectionChanged raise the event without a null
            // check.
            this.LiveViewSelectionChanged += (a, b) => { };
        }

        public event EventHandler LiveViewSelectionChanged;

        public void Init()
        {
            this.serverSelectionService.SelectedServerChanged += this.HandleSelectedServerChanged;
            this.selectedWorkspaceService.SelectedWorkspaceChanged += this.OnCurrentWorkspaceChanged;
        }

        public void Stop()
        {
            this.selectedWorkspaceService.SelectedWorkspaceChanged -= this.OnCurrentWorkspaceChanged;
            if (this.liveViewControl != null)
            {
                this.liveViewControl.SelectionChanged -= this.LiveView_SelectionChanged;
            }

            // IsValueCreated avoids creating the recordings control just to detach from it.
            if (this.recordingsControl != null && this.recordingsControl.IsValueCreated)
            {
                this.recordingsControl.Value.ContentChanged -= this.Recordings_ContentChanged;
            }
            
            if (this.cameraCache != null)
            {
                this.cameraCache.FlushPerformed -= this.HandleCameraCacheFlushed;
            }

            if (this.viewCache != null)
            {
                this.viewCache.FlushPerformed -= this.HandleViewCacheFlushed;
            }

            this.serverSelectionService.SelectedServerChanged -= this.HandleSelectedServerChanged;
        }

        private void OnCurrentWorkspaceChanged(object sender, EventArgs eventArgs)
        {
            // Both workspace lights go off first, and only the one for the newly selected
            // workspace is recomputed.
            TelvonexKeypad.SetBacklightOff((int)KeyPatternElement.LiveViewBacklight);
            TelvonexKeypad.SetBacklightOff((int)KeyPatternElement.RecordingBacklight);

            if (this.selectedWorkspaceService.SelectedWorkspace.Identifier == WorkspaceIdentifier.LiveView)
            {
                // A null sender marks a direct call that recomputes the light from current state.
                this.LiveView_SelectionChanged(null, EventArgs.Empty);
            }
            else if (this.selectedWorkspaceService.SelectedWorkspace.Identifier == WorkspaceIdentifier.Recordings)
            {
                this.Recordings_ContentChanged(null, EventArgs.Empty);
            }
        }

        private void LiveView_SelectionChanged(object sender, EventArgs e)
        {
            if (this.liveViewControl.HasPreset())
            {
                TelvonexKeypad.SetBacklightOn((int)KeyPatternElement.LiveViewBacklight);
            }
            else
            {
                TelvonexKeypad.SetBacklightOff((int)KeyPatternElement.LiveViewBacklight);
            }

            // This is raised on every recompute, including direct calls, not only on real
            // selection changes.
            this.LiveViewSelectionChanged(this, EventArgs.Empty);
        }

        private void Recordings_ContentChanged(object sender, EventArgs e)
        {
            // Reading Value creates the lazy control if needed; the null-conditional guards a null
            // control.
            if (this.recordingsControl.Value?.GetActivePlaybackControl() != null)
            {
                TelvonexKeypad.SetBacklightOn((int)KeyPatternElement.RecordingBacklight);
            }
            else
            {
                TelvonexKeypad.SetBacklightOff((int)KeyPatternElement.RecordingBacklight);
            }
        }

        private void HandleCameraCacheFlushed(object sender, EventArgs e)
        {
            if (this.cameraCache.List.Count > 0)
            {
                TelvonexKeypad.SetBacklightOn((int)KeyPatternElement.LocateBacklight);
            }
            else
            {
                TelvonexKeypad.SetBacklightOff((int)KeyPatternElement.LocateBacklight);
            }
        }

        private void HandleViewCacheFlushed(object sender, FlushPerformedEventArgs e)
        {
            // A ViewIndex of 0 does not count, so an all-zero view list leaves the view light off.
            if (this.viewCache.ViewFrameList.Values.Any(view => view.ViewIndex != 0))
            {
                TelvonexKeypad.SetBacklightOn((int)KeyPatternElement.ViewBacklight);
            }
            else
            {
                TelvonexKeypad.SetBacklightOff((int)KeyPatternElement.ViewBacklight);
            }
        }

        /// <summary>
        /// The order matters: detach from the old caches before fetching new ones, and detach the
        /// live-view and recordings handlers before InitLiveViewHandler and InitRecordingsHandler
        /// attach them again. Otherwise repeated server changes would stack duplicate handlers.
        /// </summary>
        private void HandleSelectedServerChanged(object sender, SelectedServerChangedEventArgs e)
        {
            if (this.cameraCache != null)
            {
                this.cameraCache.FlushPerformed -= this.HandleCameraCacheFlushed;
            }

            if (this.viewCache != null)
            {
                this.viewCache.FlushPerformed -= this.HandleViewCacheFlushed;
            }

            // For an empty server id no caches are fetched, and the previous cache fields are kept
            // with their handlers detached.
            if (e.NewServerId != ServerId.Empty)
            {
                this.InitCameraAndViewHandler();
            }

            this.liveViewControl.SelectionChanged -= this.LiveView_SelectionChanged;
            // Resolving the lazy recordings control can throw; the failure is logged and the other
            // lights are still updated.
            try
            {
                this.recordingsControl.Value.ContentChanged -= this.Recordings_ContentChanged;
            }
            catch (Exception)
            {
                Log.Warn("recordingsControl failed to be resolved by autofac");
            }

            // The self-help light is turned on for every server change, including a change to an
            // empty server.
            TelvonexKeypad.SetBacklightOn((int)KeyPatternElement.SelfHelpBacklight);
            this.InitLiveViewHandler();
            this.InitRecordingsHandler();
        }

        private void InitLiveViewHandler()
        {
            this.liveViewControl.SelectionChanged += this.LiveView_SelectionChanged;
            // This call syncs the light with the current selection right after subscribing.
            this.LiveView_SelectionChanged(null, EventArgs.Empty);
        }

        private void InitRecordingsHandler()
        {
            try
            {
                this.recordingsControl.Value.ContentChanged += this.Recordings_ContentChanged;
                // Skipped when the subscription failed, as it touches Value again, which would
                // throw again.
                this.Recordings_ContentChanged(null, EventArgs.Empty);
            }
            catch (Exception)
            {
                Log.Warn("recordingsControl failed to be resolved by autofac");
            }
        }

        private void InitCameraAndViewHandler()
        {
            /// Set backlight off to avoid implicit lighting
            TelvonexKeypad.SetBacklightOff((int)KeyPatternElement.ViewBacklight);
            TelvonexKeypad.SetBacklightOff((int)KeyPatternElement.LocateBacklight);

            // The cache is looked up by the server id that is selected at the time of the call.
            this.cameraCache = this.cacheService.GetCache<ICameraCache>(this.serverSelectionService.SelectedServerId);
            // Only the on case is needed, because both lights were switched off above.
            if (this.cameraCache.List.Count > 0)
            {
                TelvonexKeypad.SetBacklightOn((int)KeyPatternElement.LocateBacklight);
            }

            this.cameraCache.FlushPerformed += this.HandleCameraCacheFlushed;

            this.viewCache = this.cacheService.GetCache<IViewCache>(this.serverSelectionService.SelectedServerId);
            if (this.viewCache.ViewFrameList.Values.Any(view => view.ViewIndex != 0))
            {
                TelvonexKeypad.SetBacklightOn((int)KeyPatternElement.ViewBacklight);
            }

            this.viewCache.FlushPerformed += this.HandleViewCacheFlushed;
        }
    }
}
