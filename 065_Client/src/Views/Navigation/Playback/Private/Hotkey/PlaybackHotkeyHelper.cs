/*
 * Connects hotkey, jog and shuttle input to a playback control view model. Initialize subscribes
 * to the hotkey service's HotkeyTriggered and the jog service's JogMoved and ShuttleMoved events,
 * and Uninitialize removes the same three handlers, so the two calls must be paired. Hotkeys are
 * ignored while the view model is inactive. Step and timeline zoom hotkeys run through the
 * continuous hotkey service. The shuttle wheel position selects an entry of PlaybackRates,
 * throttled by lastShuttleMovedTimestamp.
 */
using System;
using System.Linq;
using Telvonex.UI.UIDispatcher;
using Telvonex.MediaEngine.Streaming.Data;
using Client.Application.Hotkey;
using Client.Application.Hotkey.Settings;
using Client.Common.UI.Controls.TimeLine;
using Client.Views.Navigation.Playback.Private.Bookmark;
using Client.Application.Hotkeys;
using JogShuttleEventArgs = Client.Application.Hotkey.JogShuttleEventArgs;

namespace Client.Views.Navigation.Playback.Private.Hotkey
{
    internal class PlaybackHotkeyHelper
    {
        #region Private Fields

        private readonly IPlaybackHotkeyService playbackHotkeyService;
        private readonly IJogService jogService;
        private readonly IDispatcherService dispatcherService;
        private readonly IHotkeyContinuousService hotkeyContinuouService;
        private readonly PlaybackControlViewModel playbackControlViewModel;

        // Use to limit shuttle-rate speed changes due to Jog/Shuttle resets to middle.
        private DateTime lastShuttleMovedTimestamp;

        #endregion Private Fields

        #region Public Constructors

        public PlaybackHotkeyHelper(
            IPlaybackHotkeyService playbackHotkeyService,
            IJogService jogService,
            IDispatcherService dispatcherService,
            IHotkeyContinuousService hotkeyContinuouService,
            PlaybackControlViewModel playbackControlViewModel)
        {
            this.playbackHotkeyService = playbackHotkeyService;
            this.jogService = jogService;
            this.dispatcherService = dispatcherService;
            this.hotkeyContinuouService = hotkeyContinuouService;
            this.playbackControlViewModel = playbackControlViewModel;

            // MinValue makes the first non-zero shuttle event pass the 250 ms check, because the
            // elapsed time is then huge.
            lastShuttleMovedTimestamp = DateTime.MinValue;
        }

        #endregion Public Constructors

        #region Private Properties

        /// <summary>
        /// Read through the view model on every access. The zoom delegates passed to DoWhileAsync
        /// therefore bind to whichever timeline is current when the hotkey fires.
        /// </summary>
        private ITimelineViewModel TimelineViewModel
        {
            get { return playbackControlViewModel.TimelineViewModel; }
        }

        private IBookmarkControlViewModel BookmarkControlViewModel
        {
            get { return playbackControlViewModel.BookmarkControlViewModel; }
        }

        #endregion Private Properties

        #region Table of Hotkeys

        /// <summary>
        /// CanExecute is checked on every call, so a repeated call from the continuous service does
        /// nothing while stepping is not allowed.
        /// </summary>
        private void StepForward()
        {
            if (playbackControlViewModel.StepCommand.CanExecute(playbackControlViewModel.StepForwardTime))
            {
                playbackControlViewModel.StepCommand.Execute(playbackControlViewModel.StepForwardTime);
            }
        }

        private void StepBackward()
        {
            if (playbackControlViewModel.StepCommand.CanExecute(playbackControlViewModel.StepBackwardTime))
            {
                playbackControlViewModel.StepCommand.Execute(playbackControlViewModel.StepBackwardTime);
            }
        }

        #endregion Table of Hotkeys

        #region Private Methods

        /// <summary>
        /// Cases that call SetHandled claim the key. Several inputs leave the event unhandled: the
        /// listed no-op names, the speed changes, and play/pause or event navigation when their
        /// command cannot execute.
        /// </summary>
        private void OnHotkeyTriggered(object sender, HotkeyEventArgs e)
        {
            if (!playbackControlViewModel.IsActive)
            {
                return;
            }
            switch (e.Name)
            {
                case HotkeyName.PlayPauseStream:
                    if (playbackControlViewModel.PlayPauseCommand.CanExecute(null))
                    {
                        e.SetHandled();
                        playbackControlViewModel.PlayPauseCommand.Execute(null);
                    }
                    break;

                case HotkeyName.StepForward:
                    {
                        e.SetHandled();
                        // The continuous service is keyed by the hotkey name, with 100 as its
                        // interval argument. The task is not awaited, so this handler returns at
                        // once while StepForward repeats.
                        hotkeyContinuouService
                            .DoWhileAsync(HotkeyName.StepForward, StepForward, 100)
                            .FailOnFaulted();
                        break;
                    }

                case HotkeyName.StepBackward:
                    {
                        hotkeyContinuouService
                            .DoWhileAsync(HotkeyName.StepBackward, StepBackward, 100)
                            .FailOnFaulted();
                        e.SetHandled();
                        break;
                    }

                case HotkeyName.NextEvent:
                    // GoToEventCommand takes a bool as a string: "False" selects the next event
                    // and "True" the previous one.
                    if (playbackControlViewModel.GoToEventCommand.CanExecute(false.ToString()))
                    {
                        e.SetHandled();
                        playbackControlViewModel.GoToEventCommand.Execute(false.ToString());
                    }
                    break;

                case HotkeyName.PreviousEvent:
                    if (playbackControlViewModel.GoToEventCommand.CanExecute(true.ToString()))
                    {
                        e.SetHandled();
                        playbackControlViewModel.GoToEventCommand.Execute(true.ToString());
                    }
                    break;

                case HotkeyName.TimelineZoomIn:
                    {
                        e.SetHandled();
                        // Same pattern as stepping, but zoom uses 75 as the interval argument.
                        hotkeyContinuouService
                            .DoWhileAsync(HotkeyName.TimelineZoomIn, TimelineViewModel.StepZoomIn, 75)
                            .FailOnFaulted();
                        break;
                    }

                case HotkeyName.TimelineZoomOut:
                    {
                        e.SetHandled();
                        hotkeyContinuouService
                            .DoWhileAsync(HotkeyName.TimelineZoomOut, TimelineViewModel.StepZoomOut, 75)
                            .FailOnFaulted();
                        break;
                    }

                case HotkeyName.ToggleTimelineMarkers:
                    e.SetHandled();
                    TimelineViewModel.IsShowingMarkers = !TimelineViewModel.IsShowingMarkers;
                    break;

                case HotkeyName.AddBookmark:
                    {
                        // The command is checked and run through the dispatcher service on the UI
                        // thread. SetHandled is called inside that action, and only when
                        // AddCommand can execute.
                        dispatcherService.DispatchOnUIThread(() =>
                        {
                            if (BookmarkControlViewModel.AddCommand.CanExecute(null))
                            {
                                e.SetHandled();
                                BookmarkControlViewModel.AddCommand.Execute(null);
                            }
                        });
                        break;
                    }

                case HotkeyName.GotoNextBookmark:
                    {
                        e.SetHandled();
                        BookmarkControlViewModel.GotoNextBookmark();
                        break;
                    }

                case HotkeyName.GotoPreviousBookmark:
                    {
                        e.SetHandled();
                        BookmarkControlViewModel.GotoPreviousBookmark();
                        break;
                    }

                case HotkeyName.RefreshTimeline:
                    {
                        e.SetHandled();
                        TimelineViewModel.RefreshTimelinePages();
                        break;
                    }

                case HotkeyName.GotoNowInTimeline:
                    {
                        e.SetHandled();
                        // Jumps to the current UTC time, then refreshes the timeline pages for the
                        // new position.
                        TimelineViewModel.Position = DateTime.UtcNow;
                        TimelineViewModel.RefreshTimelinePages();
                        break;
                    }

                case HotkeyName.PlaybackSpeedUp:
                    {
                        // Moves one entry toward the start of PlaybackRates; a rate at index 3
                        // selects index 2. Nothing changes at index 0. Nothing changes either when
                        // the rate is not in the list, because IndexOf gives -1 and the index
                        // becomes -2.
                        int index = playbackControlViewModel.PlaybackRates.IndexOf(playbackControlViewModel.PlaybackRate) - 1;
                        if (index < playbackControlViewModel.PlaybackRates.Count && index >= 0)
                        {
                            playbackControlViewModel.PlaybackRate = playbackControlViewModel.PlaybackRates[index];
                        }
                    }
                    break;

                case HotkeyName.PlaybackSpeedDown:
                    {
                        // Moves one entry toward the end, and the last entry yields Count, which
                        // is rejected. A rate not in the list gives -1 + 1 = 0, which selects the
                        // first entry.
                        int index = playbackControlViewModel.PlaybackRates.IndexOf(playbackControlViewModel.PlaybackRate) + 1;
                        if (index < playbackControlViewModel.PlaybackRates.Count && index >= 0)
                        {
                            playbackControlViewModel.PlaybackRate = playbackControlViewModel.PlaybackRates[index];
                        }
                    }
                    break;

                // These names are deliberately ignored here, like the default case, and stay
                // unhandled.
                case HotkeyName.ToggleInstantReplayMode:
                case HotkeyName.TogglePlaybackMode:
                case HotkeyName.AnswerCall:
                case HotkeyName.DeclineCall:
                case HotkeyName.EndAllCalls:
                    break;

                default:
                    break;
            }
        }

        private void OnShuttleMoved(object sender, JogShuttleEventArgs e)
        {
            var iShuttleWheel = e.State.ShuttleWheel;

            // A wheel value of 0 always passes. Any other value passes only if more than 250 ms
            // have passed since the previous shuttle event.
            bool enoughTimeElapsedSinceLastChange =
                iShuttleWheel == 0 ||
                (DateTime.Now - lastShuttleMovedTimestamp).TotalMilliseconds > 250;

            // The timestamp is updated on every event, including rejected ones. A steady stream of
            // non-zero events less than 250 ms apart is therefore rejected until the wheel returns
            // to 0 or pauses.
            lastShuttleMovedTimestamp = DateTime.Now;

            // Returning on an empty list keeps First and Last below from throwing.
            if (!playbackControlViewModel.PlaybackRates.Any() || !enoughTimeElapsedSinceLastChange)
            {
                return;
            }
            // Counts from the end of the list. With 9 rates, wheel 0 gives 8 - 2 = 6, wheel -2
            // gives 8 and wheel 3 gives 3. Wheel 6 gives 0, which falls to First because the wheel
            // is positive. Wheel -3 gives 9, which is past the end, so it falls to Last.
            int index = playbackControlViewModel.PlaybackRates.Count - 1 - (iShuttleWheel + 2);
            if (index > 0 && playbackControlViewModel.PlaybackRates.Count > index)
            {
                playbackControlViewModel.PlaybackRate = playbackControlViewModel.PlaybackRates[index];
            }
            else if (iShuttleWheel > 0)
            {
                playbackControlViewModel.PlaybackRate = playbackControlViewModel.PlaybackRates.First();
            }
            else
            {
                playbackControlViewModel.PlaybackRate = playbackControlViewModel.PlaybackRates.Last();
            }
        }

        private void OnJogMoved(object sender, JogShuttleEventArgs e)
        {
            // Jog steps only while stream controllers exist and the graph is paused. The jog wheel
            // value is passed to Step unchanged.
            if (!playbackControlViewModel.StreamControllers.IsEmpty &&
                playbackControlViewModel.StreamControllers.GraphState == FilterGraphState.Paused)
            {
                playbackControlViewModel.StreamControllers.Step(e.State.JogWheel);
            }
        }

        #endregion Private Methods

        public void Initialize()
        {
            playbackHotkeyService.HotkeyTriggered += OnHotkeyTriggered;
            jogService.JogMoved += OnJogMoved;
            jogService.ShuttleMoved += OnShuttleMoved;
        }

        /// <summary>
        /// Removes exactly the handlers Initialize added. Calling Initialize twice without this in
        /// between would subscribe each handler twice, so it would run twice per event.
        /// </summary>
        public void Uninitialize()
        {
            playbackHotkeyService.HotkeyTriggered -= OnHotkeyTriggered;
            jogService.JogMoved -= OnJogMoved;
            jogService.ShuttleMoved -= OnShuttleMoved;
        }

    }
}
