/*
 * Routes playback input from three sources to the playback control: named hotkeys, jog and shuttle
 * wheel movement, and joystick movement. Initialize subscribes the four handlers and Uninitialize
 * removes them and cancels any pending speed change, so the two are meant to be called in pairs.
 * Hotkeys, jog and shuttle are acted on only while the control is active or background joystick
 * control is enabled in client settings. Joystick input depends instead on the joystick service's
 * playback-control flag. Shuttle and joystick positions both end in StartSetPlaybackSpeed, which
 * maps a signed step onto the list of playback rates and lets each new call cancel the previous
 * one.
 */
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.UIDispatcher;
using Client.Application.Hotkey;
using Client.Application.Hotkey.Settings;
using Client.Common.UI.Controls.TimeLine;
using Client.Common.UI.Customization;
using Client.Recordings.Export;
using Client.Views.Tab.Playback.Private.Hotkey;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Linq;

namespace Client.Views.Tab.Playback
{
    public class PlaybackHotkeyHelper
    {
        /// <summary>
        /// All services are injected and kept for the helper's lifetime; playbackControl supplies
        /// the rates, commands and view models that the handlers act on.
        /// </summary>
        private readonly IPlaybackHotkeyService playbackHotkeyService;
        private readonly IJogService jogService;
        private readonly IDispatcherService dispatcherService;
        private readonly IHotkeyContinuousService hotkeyContinuousService;
        private readonly IPlaybackHotkeyControl playbackControl;
        private readonly IJoystickService joystickService;
        private readonly ICustomizationClientSettings clientSettings;

        /// <summary>
        /// Source for the most recent speed-change run. Each StartSetPlaybackSpeed call cancels and
        /// disposes the previous one before replacing it, and Uninitialize cancels it and sets it
        /// to null.
        /// </summary>
        private CancellationTokenSource cts;
        /// <summary>
        /// Every speed-change run passes through this throttler together with its token; it is
        /// constructed with a limit of 1.
        /// </summary>
        private readonly TaskThrottler throttler = new TaskThrottler(1);

        public PlaybackHotkeyHelper(IPlaybackHotkeyService playbackHotkeyService,
            IJogService jogService,
            IDispatcherService dispatcherService,
            IHotkeyContinuousService hotkeyContinuousService,
            IPlaybackHotkeyControl playbackControl,
            IJoystickService joystickService,
            ICustomizationClientSettings clientSettings)
        {
            this.playbackHotkeyService = playbackHotkeyService;
            this.jogService = jogService;
            this.dispatcherService = dispatcherService;
            this.hotkeyContinuousService = hotkeyContinuousService;
            this.playbackControl = playbackControl;
            this.joystickService = joystickService;
            this.clientSettings = clientSettings;
        }

        /// <summary>
        /// These pass-through properties read playbackControl on every access, so a view model
        /// replaced or cleared on the control is seen at once; the hotkey cases check them for null
        /// before use.
        /// </summary>
        private ITimelineViewModel TimelineViewModel
        {
            get { return playbackControl.TimelineViewModel; }
        }

        private IBookmarkControlViewModel BookmarkControlViewModel
        {
            get { return playbackControl.BookmarkControlViewModel; }
        }

        private IBodyWornMetadataControlViewModel BodyWornMetadataControlViewModel
        {
            get { return playbackControl.BodyWornMetadataControlViewModel; }
        }

        private IExportTimelineModule ExportTimelineModule
        {
            get { return playbackControl.ExportTimelineModule; }
        }

        public void Initialize()
        {
            // Subscribing uses +=, which does not deduplicate, so calling Initialize twice without
            // Uninitialize would run each handler twice per event.
            playbackHotkeyService.HotkeyTriggered += OnHotkeyTriggered;
            jogService.JogMoved += OnJogMoved;
            jogService.ShuttleMoved += OnShuttleMoved;
            joystickService.JoystickMoved += OnJoystickMoved;
        }

        public void Uninitialize()
        {
            playbackHotkeyService.HotkeyTriggered -= OnHotkeyTriggered;
            jogService.JogMoved -= OnJogMoved;
            jogService.ShuttleMoved -= OnShuttleMoved;
            joystickService.JoystickMoved -= OnJoystickMoved;
            // Cancelling here ends any delay still running in SetPlaybackSpeedAsync; setting cts
            // to null lets a later StartSetPlaybackSpeed start from nothing.
            cts?.Cancel();
            cts?.Dispose();
            cts = null;
        }

        private void OnHotkeyTriggered(object sender, HotkeyEventArgs e)
        {
            // Input is dropped only when both are false: an inactive tab still reacts when
            // JoystickBackgroundControl is on.
            if (!playbackControl.IsActive && !clientSettings.JoystickBackgroundControl)
            {
                Log.Trace(() => $"Hotkey '{e.Name}' ignored: IsActive={playbackControl.IsActive}, JoystickBackgroundControl={clientSettings.JoystickBackgroundControl}");
                return;
            }

            switch (e.Name)
            {
                case HotkeyName.PlayPauseStream:
                    // SetHandled is called only when the command exists and can execute, so an
                    // unavailable command leaves the hotkey unhandled.
                    if (playbackControl.PlayPauseCommand?.CanExecute(null) ?? false)
                    {
                        e.SetHandled();
                        playbackControl.PlayPauseCommand.Execute(null);
                    }
                    break;

                case HotkeyName.StepForward:
                    e.SetHandled();
                    // The step action is handed to the continuous hotkey service under the
                    // hotkey's own name. The returned task is not awaited, and CrashOnFaulted is
                    // attached to it instead.
                    hotkeyContinuousService.DoWhileAsync(HotkeyName.StepForward, StepForward, 100).CrashOnFaulted();
                    break;

                case HotkeyName.StepBackward:
                    hotkeyContinuousService.DoWhileAsync(HotkeyName.StepBackward, StepBackward, 100).CrashOnFaulted();
                    e.SetHandled();
                    break;

                case HotkeyName.NextEvent:
                    // The command parameter is the string form of a bool: "False" for the next
                    // event and "True" for the previous one.
                    if (playbackControl.GoToEventCommand?.CanExecute(false.ToString()) ?? false)
                    {
                        e.SetHandled();
                        playbackControl.GoToEventCommand.Execute(false.ToString());
                    }
                    break;

                case HotkeyName.PreviousEvent:
                    if (playbackControl.GoToEventCommand?.CanExecute(true.ToString()) ?? false)
                    {
                        e.SetHandled();
                        playbackControl.GoToEventCommand.Execute(true.ToString());
                    }
                    break;

                case HotkeyName.TimelineZoomIn:
                    if (TimelineViewModel is not null)
                    {
                        e.SetHandled();
                        hotkeyContinuousService.DoWhileAsync(HotkeyName.TimelineZoomIn, TimelineViewModel.StepZoomIn, 75).CrashOnFaulted();
                    }
                    break;

                case HotkeyName.TimelineZoomOut:
                    if (TimelineViewModel is not null)
                    {
                        e.SetHandled();
                        hotkeyContinuousService.DoWhileAsync(HotkeyName.TimelineZoomOut, TimelineViewModel.StepZoomOut, 75).CrashOnFaulted();
                    }
                    break;

                case HotkeyName.ToggleTimelineMarkers:
                    if (TimelineViewModel is not null)
                    {
                        e.SetHandled();
                        TimelineViewModel.IsShowingMarkers = !TimelineViewModel.IsShowingMarkers;
                    }
                    break;

                case HotkeyName.AddBookmark:
                    if (BookmarkControlViewModel is not null)
                    {
                        // The CanExecute check and the execution both run through the dispatcher
                        // on the UI thread, and SetHandled is called from inside that action only
                        // when AddCommand can execute.
                        dispatcherService.DispatchOnUIThread(() =>
                        {
                            if (BookmarkControlViewModel.AddCommand.CanExecute(null))
                            {
                                e.SetHandled();
                                BookmarkControlViewModel.AddCommand.Execute(null);
                            }
                        });
                    }
                    break;

                case HotkeyName.GotoNextBookmark:
                    // These bookmark cases mark the hotkey handled even when
                    // BookmarkControlViewModel is null, in which case the null-conditional skips
                    // the call.
                    e.SetHandled();
                    BookmarkControlViewModel?.GotoNextBookmark();

                    break;

                case HotkeyName.GotoPreviousBookmark:
                    e.SetHandled();
                    BookmarkControlViewModel?.GotoPreviousBookmark();
                    break;

                case HotkeyName.RefreshTimeline:
                    if (TimelineViewModel is not null)
                    {
                        e.SetHandled();
                        // Position is captured before RefreshTimelinePages(true) so that
                        // GoToPosition can return playback to the same moment afterwards.
                        var lastKnownPosition = TimelineViewModel.Position;
                        TimelineViewModel.RefreshTimelinePages(true);
                        Log.Debug($"Refreshing streams by navigating to current position: {lastKnownPosition}");
                        playbackControl.GoToPosition(lastKnownPosition);
                    }
                    break;

                case HotkeyName.GotoNowInTimeline:
                    if (TimelineViewModel is not null)
                    {
                        e.SetHandled();
                        // The position is set to the current UTC time before the pages are
                        // refreshed, here with false as the argument.
                        TimelineViewModel.Position = DateTime.UtcNow;
                        TimelineViewModel.RefreshTimelinePages(false);
                    }
                    break;

                case HotkeyName.PlaybackSpeedUp:
                    {
                        // Speed up moves one entry toward the start of PlaybackRates and speed
                        // down moves one toward the end. The range check ignores the key at either
                        // end: with the current rate at index 0, speed up gives index -1 and
                        // nothing changes.
                        int index = playbackControl.PlaybackRates.IndexOf(playbackControl.PlaybackRate) - 1;
                        if (index < playbackControl.PlaybackRates.Count() && index >= 0)
                        {
                            playbackControl.PlaybackRate = playbackControl.PlaybackRates[index];
                        }
                    }
                    break;

                case HotkeyName.PlaybackSpeedDown:
                    {
                        int index = playbackControl.PlaybackRates.IndexOf(playbackControl.PlaybackRate) + 1;
                        if (index < playbackControl.PlaybackRates.Count() && index >= 0)
                        {
                            playbackControl.PlaybackRate = playbackControl.PlaybackRates[index];
                        }
                    }
                    break;

                case HotkeyName.AddToExportList:
                    if (ExportTimelineModule is not null)
                    {
                        dispatcherService.DispatchOnUIThread(() =>
                        {
                            if (ExportTimelineModule.AddRecordingsToExportListCommand.CanExecute(null))
                            {
                                e.SetHandled();
                                ExportTimelineModule.AddRecordingsToExportListCommand.Execute(null);
                            }
                        });
                    }
                    break;

                // These names take no action here and are not marked handled.
                case HotkeyName.ToggleInstantReplayMode:
                case HotkeyName.TogglePlaybackMode:
                case HotkeyName.AnswerCall:
                case HotkeyName.IgnoreCall:
                case HotkeyName.TerminateCall:
                case HotkeyName.EndAllCalls:
                case HotkeyName.StartOrStopSpeaking:
                case HotkeyName.PushToTalk:
                    break;
            }
        }
        private void OnShuttleMoved(object sender, JogShuttleEventArgs e)
        {
            if (!playbackControl.IsActive && !clientSettings.JoystickBackgroundControl)
            {
                return;
            }
            // The shuttle wheel value is used directly as the step.
            StartSetPlaybackSpeed(e.State.ShuttleWheel);
        }

        private void StartSetPlaybackSpeed(int step)
        {
            // Returns before touching cts when there are no rates, because SetPlaybackSpeedAsync
            // indexes into the list.
            if (!playbackControl.PlaybackRates.Any())
            {
                return;
            }

            // Cancelling the previous source first means the older run either stops at
            // ThrowIfCancellationRequested or leaves its delay early, so only the latest step
            // holds.
            cts?.Cancel();
            cts?.Dispose();
            cts = new CancellationTokenSource();
            var ct = cts.Token;

            throttler.Run(() => SetPlaybackSpeedAsync(step, ct), ct)
                .CrashOnFaulted();
        }

        private async Task SetPlaybackSpeedAsync(int step, CancellationToken ct)
        {
            try
            {
                ct.ThrowIfCancellationRequested();

                // newIndex counts back from the last rate, offset by step + 3. With 7 rates, step
                // 0 gives 7 - 1 - 3 = 3, step 2 gives 1 and step -3 gives 6, the last rate.
                // Results of 0 or below, or past the end, fall to the else branch: step 3 gives 0,
                // so a positive step takes First(); step -4 gives 7, so a non-positive step takes
                // Last().
                var newIndex = playbackControl.PlaybackRates.Count() - 1 - (step + 3);
                if (newIndex > 0 && playbackControl.PlaybackRates.Count() > newIndex)
                {
                    playbackControl.PlaybackRate = playbackControl.PlaybackRates[newIndex];
                }
                else
                {
                    if (step > 0)
                    {
                        playbackControl.PlaybackRate = playbackControl.PlaybackRates.First();
                    }
                    else
                    {
                        playbackControl.PlaybackRate = playbackControl.PlaybackRates.Last();
                    }
                }
                // After the rate is set, the run stays in progress for 1500 ms unless a newer call
                // cancels the token; the resulting OperationCanceledException is swallowed below.
                await Task.Delay(1500, ct);
            }
            catch (OperationCanceledException)
            {
                // ignore
            }
        }

        private void OnJoystickMoved(object sender, JoystickEventArgs e)
        {
            // Joystick input is not gated by IsActive or JoystickBackgroundControl, only by
            // IsUsingJoystickPlaybackControl, and OverrideCursorMovement is set only once that
            // check passes.
            if (!joystickService.IsUsingJoystickPlaybackControl)
            {
                return;
            }

            e.OverrideCursorMovement = true;
            HandleJoystickPlaybackSpeed(e.State.Z);
        }

        private void HandleJoystickPlaybackSpeed(int joystickZValue)
        {
            if (joystickZValue == 0)
            {
                StartSetPlaybackSpeed(0);
                return;
            }

            // Z is shifted by 90 away from zero and divided by 100, and integer division truncates
            // toward zero. Z = 9 gives 99 / 100 = 0, Z = 10 gives 1, Z = 250 gives 340 / 100 = 3,
            // and Z = -10 gives -100 / 100 = -1.
            int step;

            if (joystickZValue > 0)
            {
                step = (joystickZValue + 90) / 100;
            }
            else
            {
                step = (joystickZValue - 90) / 100;
            }

            StartSetPlaybackSpeed(step);
        }

        private void OnJogMoved(object sender, JogShuttleEventArgs e)
        {
            if (!playbackControl.IsActive && !clientSettings.JoystickBackgroundControl)
            {
                return;
            }
            // The jog wheel value goes straight to playbackControl.Step, with no throttling or
            // cancellation.
            playbackControl.Step(e.State.JogWheel);
        }

        /// <summary>
        /// Used as the action given to the continuous service; it checks CanExecute on every call,
        /// with StepForwardTime as the parameter.
        /// </summary>
        private void StepForward()
        {
            if (playbackControl.StepCommand.CanExecute(playbackControl.StepForwardTime))
            {
                playbackControl.StepCommand.Execute(playbackControl.StepForwardTime);
            }
        }

        /// <summary>
        /// Same pattern as StepForward, using StepBackwardTime.
        /// </summary>
        private void StepBackward()
        {
            if (playbackControl.StepCommand.CanExecute(playbackControl.StepBackwardTime))
            {
                playbackControl.StepCommand.Execute(playbackControl.StepBackwardTime);
            }
        }
    }
}
