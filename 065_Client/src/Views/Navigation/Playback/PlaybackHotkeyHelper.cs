/*
 * Routes keyboard hotkeys and jog/shuttle wheel input to the playback surface exposed by
 * IPlaybackHotkeyControl. Initialize subscribes the three handlers and Uninitialize removes them
 * and cancels pending shuttle work, so calls should be paired. Every handler returns early unless
 * the control reports itself active. Stepping and zooming hotkeys hand a repeat action to the
 * continuous-hotkey service. Shuttle moves go through a throttler, with a cancellation source that
 * each new move replaces.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Threading;
using Telvonex.UI.UIDispatcher;
using Client.Application.Hotkey;
using Client.Application.Hotkey.Settings;
using Client.Common.UI.Controls.TimeLine;
using Client.Recordings.Export;
using Client.Views.Navigation.Playback.Private.Hotkey;

namespace Client.Views.Navigation.Playback
{
    public class PlaybackHotkeyHelper
    {
        private readonly IPlaybackHotkeyService playbackHotkeyService;
        private readonly IJogService jogService;
        private readonly IDispatcherService dispatcherService;
        private readonly IHotkeyContinuousService hotkeyContinuouService;
        private readonly IPlaybackHotkeyControl playbackControl;

        /// <summary>
        /// Token source for the most recent shuttle move; replaced on every move and disposed in
        /// Uninitialize.
        /// </summary>
        private CancellationTokenSource cts;
        private readonly TaskThrottler throttler = new TaskThrottler(1);

        public PlaybackHotkeyHelper(IPlaybackHotkeyService playbackHotkeyService, IJogService jogService, IDispatcherService dispatcherService, IHotkeyContinuousService hotkeyContinuouService, IPlaybackHotkeyControl playbackControl)
        {
            this.playbackHotkeyService = playbackHotkeyService;
            this.jogService = jogService;
            this.dispatcherService = dispatcherService;
            this.hotkeyContinuouService = hotkeyContinuouService;
            this.playbackControl = playbackControl;
        }

        /// <summary>
        /// These accessors read through to playbackControl on every use, so they can be null or
        /// change between calls; the handlers null-check them before use.
        /// </summary>
        private ITimelineViewModel TimelineViewModel => playbackControl.TimelineViewModel;

        private IBookmarkControlViewModel BookmarkControlViewModel => playbackControl.BookmarkControlViewModel;

        private IBodywornMetadataControlViewModel BodywornMetadataControlViewModel => playbackControl.BodywornMetadataControlViewModel;

        private IExportTimelineModule ExportTimelineModule => playbackControl.ExportTimelineModule;

        public void Initialize()
        {
            playbackHotkeyService.HotkeyTriggered += OnHotkeyTriggered;
            jogService.JogMoved += OnJogMoved;
            jogService.ShuttleMoved += OnShuttleMoved;
        }

        public void Uninitialize()
        {
            playbackHotkeyService.HotkeyTriggered -= OnHotkeyTriggered;
            jogService.JogMoved -= OnJogMoved;
            jogService.ShuttleMoved -= OnShuttleMoved;
            // Cancel before dispose so a pending SetPlaybackSpeedAsync sees the cancellation;
            // resetting to null lets a later shuttle move start with a fresh source.
            cts?.Cancel();
            cts?.Dispose();
            cts = null;
        }

        private void OnHotkeyTriggered(object sender, HotkeyEventArgs e)
        {
            // While inactive, hotkeys are ignored and never marked handled.
            if (!playbackControl.IsActive)
            {
                return;
            }

            switch (e.Name)
            {
                case HotkeyName.PlayPauseStream:
                    // Marked handled only when the command can run, so an unavailable play/pause
                    // leaves the key unhandled.
                    if (playbackControl.PlayPauseCommand?.CanExecute(null) == true)
                    {
                        e.SetHandled();
                        playbackControl.PlayPauseCommand?.Execute(null);
                    }
                    break;
                case HotkeyName.StepForward:
                    e.SetHandled();
                    // The returned task is not awaited; FailOnFaulted is attached to it instead.
                    // Stepping passes an interval argument of 100, zooming 75.
                    hotkeyContinuouService.DoWhileAsync(HotkeyName.StepForward, StepForward, 100).FailOnFaulted();
                    break;
                case HotkeyName.StepBackward:
                    hotkeyContinuouService.DoWhileAsync(HotkeyName.StepBackward, StepBackward, 100).FailOnFaulted();
                    e.SetHandled();
                    break;
                case HotkeyName.NextEvent:
                    // GoToEventCommand takes a bool rendered as a string: "False" is used for the
                    // next event and "True" for the previous one.
                    if (playbackControl.GoToEventCommand?.CanExecute(false.ToString()) == true)
                    {
                        e.SetHandled();
                        playbackControl.GoToEventCommand.Execute(false.ToString());
                    }
                    break;
                case HotkeyName.PreviousEvent:
                    if (playbackControl.GoToEventCommand?.CanExecute(true.ToString()) == true)
                    {
                        e.SetHandled();
                        playbackControl.GoToEventCommand.Execute(true.ToString());
                    }
                    break;
                case HotkeyName.TimelineZoomIn:
                    if (TimelineViewModel != null)
                    {
                        e.SetHandled();
                        hotkeyContinuouService.DoWhileAsync(HotkeyName.TimelineZoomIn, TimelineViewModel.StepZoomIn, 75).FailOnFaulted();
                    }
                    break;
                case HotkeyName.TimelineZoomOut:
                    if (TimelineViewModel != null)
                    {
                        e.SetHandled();
                        hotkeyContinuouService.DoWhileAsync(HotkeyName.TimelineZoomOut, TimelineViewModel.StepZoomOut, 75).FailOnFaulted();
                    }
                    break;
                case HotkeyName.ToggleTimelineMarkers:
                    if (TimelineViewModel != null)
                    {
                        e.SetHandled();
                        TimelineViewModel.IsShowingMarkers = !TimelineViewModel.IsShowingMarkers;
                    }
                    break;
                case HotkeyName.AddBookmark:
                    if (BookmarkControlViewModel != null)
                    {
                        // CanExecute and Execute run inside a UI-thread callback, and the hotkey
                        // is marked handled there, only if the command can run.
                        dispatcherService.DispatchOnUIThread(
                            () =>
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
                    // Marked handled even when no bookmark view model is present.
                    e.SetHandled();
                    BookmarkControlViewModel?.GotoNextBookmark();
                    break;
                case HotkeyName.GotoPreviousBookmark:
                    e.SetHandled();
                    BookmarkControlViewModel?.GotoPreviousBookmark();
                    break;
                case HotkeyName.RefreshTimeline:
                    e.SetHandled();
                    TimelineViewModel?.RefreshTimelinePages(true);
                    break;
                case HotkeyName.GotoNowInTimeline:
                    if (TimelineViewModel != null)
                    {
                        e.SetHandled();
                        // Jumps to the current UTC time, then refreshes the timeline pages without
                        // the argument RefreshTimeline passes.
                        TimelineViewModel.Position = DateTime.UtcNow;
                        TimelineViewModel.RefreshTimelinePages();
                    }
                    break;
                case HotkeyName.PlaybackSpeedUp:
                    // Speed-up moves one index toward the start of PlaybackRates. Example: rates
                    // [a, b, c] at c (index 2) gives index 1, so b. At index 0 the result is -1
                    // and nothing changes; a rate missing from the list gives -1 - 1 = -2, also no
                    // change. Neither speed hotkey is marked handled.
                    var indexUp = playbackControl.PlaybackRates.IndexOf(playbackControl.PlaybackRate) - 1;
                    if (indexUp < playbackControl.PlaybackRates.Count && indexUp >= 0)
                    {
                        playbackControl.PlaybackRate = playbackControl.PlaybackRates[indexUp];
                    }
                    break;
                case HotkeyName.PlaybackSpeedDown:
                    // Speed-down moves one index toward the end; from the last index the result
                    // equals Count and fails the check. A rate missing from the list gives -1 + 1
                    // = 0, which selects the first rate.
                    var indexDown = playbackControl.PlaybackRates.IndexOf(playbackControl.PlaybackRate) + 1;
                    if (indexDown < playbackControl.PlaybackRates.Count && indexDown >= 0)
                    {
                        playbackControl.PlaybackRate = playbackControl.PlaybackRates[indexDown];
                    }
                    break;
                case HotkeyName.AddToExportList:
                    if (ExportTimelineModule != null)
                    {
                        dispatcherService.DispatchOnUIThread(
                        () =>
                        {
                            if (ExportTimelineModule.AddRecordingsToExportListCommand.CanExecute(null))
                            {
                                e.SetHandled();
                                ExportTimelineModule.AddRecordingsToExportListCommand.Execute(null);
                            }
                        });
                    }
                    break;
                // These hotkeys are recognised here but trigger nothing and stay unhandled, as do
                // names not listed in any case.
                case HotkeyName.NavigateToCameraById:
                case HotkeyName.NavigateToViewById:
                case HotkeyName.GotoPresetByIndex:
                case HotkeyName.SplitNext:
                case HotkeyName.SplitPrevious:
                case HotkeyName.ToggleSingleSplitView:
                case HotkeyName.ToggleInstantReplayMode:
                case HotkeyName.TogglePlaybackMode:
                case HotkeyName.ToggleManualRecording:
                case HotkeyName.AnswerCall:
                case HotkeyName.DeclineCall:
                case HotkeyName.EndAllCalls:
                case HotkeyName.StartOrStopSpeaking:
                case HotkeyName.PushToTalk:
                case HotkeyName.ToggleActionTab:
                    break;
            }
        }

        private void OnShuttleMoved(object sender, JogShuttleEventArgs e)
        {
            // At least one rate is required, because SetPlaybackSpeedAsync may call First or Last,
            // which throw on an empty sequence.
            if (!playbackControl.IsActive || !playbackControl.PlaybackRates.Any())
            {
                return;
            }
            var step = e.State.ShuttleWheel;
            // Each move cancels the previous move's token, so a speed change that has not yet
            // reached its cancellation check exits without applying its older wheel position.
            cts?.Cancel();
            cts?.Dispose();
            cts = new CancellationTokenSource();
            var ct = cts.Token;

            throttler.Run(() => SetPlaybackSpeedAsync(step, ct)).FailOnFaulted();
        }

        private async Task SetPlaybackSpeedAsync(int step, CancellationToken ct)
        {
            try
            {
                ct.ThrowIfCancellationRequested();
                // Maps the shuttle position to an index counted from the end of PlaybackRates,
                // offset by 3. Example with 8 rates: step 0 gives 7 - 3 = 4; step 2 gives 2; step
                // -3 gives 7, the last rate. Step 4 gives 0, which fails pr > 0, so the positive
                // step selects First. Step -4 gives 8, which fails Count > pr, so Last.
                int pr = playbackControl.PlaybackRates.Count - 1 - (step + 3);

                if (pr > 0 && playbackControl.PlaybackRates.Count > pr)
                {
                    playbackControl.PlaybackRate = playbackControl.PlaybackRates[pr];
                }
                else if (step > 0)
                {
                    playbackControl.PlaybackRate = playbackControl.PlaybackRates.First();
                }
                else
                {
                    playbackControl.PlaybackRate = playbackControl.PlaybackRates.Last();
                }
                // Delays completion of the throttled task; the token is not passed here, so
                // cancellation only takes effect at the check at the start.
                await TaskEx.Delay(250);
            }
            catch (OperationCanceledException)
            {
            }
        }

        private void OnJogMoved(object sender, JogShuttleEventArgs e)
        {
            if (!playbackControl.IsActive)
            {
                return;
            }
            // The raw jog value goes straight to Step, with none of the throttling or cancellation
            // used for the shuttle.
            playbackControl.Step(e.State.JogWheel);
        }

        private void StepForward()
        {
            // The same step time is passed to CanExecute and Execute.
            if (playbackControl.StepCommand.CanExecute(playbackControl.StepForwardTime))
            {
                playbackControl.StepCommand.Execute(playbackControl.StepForwardTime);
            }
        }

        private void StepBackward()
        {
            if (playbackControl.StepCommand.CanExecute(playbackControl.StepBackwardTime))
            {
                playbackControl.StepCommand.Execute(playbackControl.StepBackwardTime);
            }
        }
    }
}
