/*
 * A playback stream module with a timeline, a play state and play/pause command, a start-paused
 * flag, and calls to seek to a time and to read the current position.
 */
using System;
using System.Windows.Input;
using Client.Common.UI.Controls.Streaming.CameraStream;
using Client.Common.UI.Controls.TimeLine;

namespace Client.Common.UI.Controls.Streaming.Playback.General
{
    public interface IGeneralPlaybackModule : ICameraPlaybackStreamModule
    {
        ITimelineViewModel TimelineViewModel { get; }

        bool IsStreamStartingPaused { get; set; }

        bool IsPlaying { get; }

        ICommand PlayPauseCommand { get; }

        void GoToPosition(DateTime position);

        DateTime GetStreamControllerPosition();
    }
}
