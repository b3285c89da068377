/*
 * A smaller playback contract than the general module: timeline, start-paused flag and seeking to
 * a time, with no play/pause or position reading.
 */
using System;
using Client.Common.UI.Controls.Streaming.CameraStream;
using Client.Common.UI.Controls.TimeLine;

namespace Client.Common.UI.Controls.Streaming.Playback.Inline
{
    public interface IInlinePlaybackModule : ICameraPlaybackStreamModule
    {
        ITimelineViewModel TimelineViewModel { get; }
        bool IsStreamStartingPaused { get; set; }

        void GoToPosition(DateTime position);
    }
}
