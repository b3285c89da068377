using System;
using Telvonex.Core.Contracts;

namespace Client.Common.UI.Controls.Streaming.CameraStream;

/// <summary>
/// Event arguments for a on playback rate changed event.
/// </summary>
public class PlaybackRateEventArgs : EventArgs
{
    /// <summary>
    /// Constructs an instance of <see cref="PlaybackRateEventArgs"/> object.
    /// </summary>
    /// <param name="isPaused">If the stream is paused or not.</param>
    /// <param name="playbackRate">The requested playback rate. Or for D10 <see cref="CrossPanel.VideoPlayer.SkipMode"/>.</param>
    public PlaybackRateEventArgs(bool isPaused = false, double playbackRate = 1.0)
    {
        // Position is not a constructor argument. Callers set it afterwards, and leave it null for
        // live or when the position is already correct.
        IsPaused = isPaused;
        // The rate is stored unchecked. The default 1.0 applies when no rate is passed.
        PlaybackRate = playbackRate;
    }

    /// <summary>
    /// The position in time. Not sent in case of live streaming. Or in case the caller knows the position is already set as appropriate.
    /// </summary>
    public DateTime? Position { get; set; }

    /// <summary>
    /// If the stream is paused or not.
    /// </summary>
    public bool IsPaused { get; }

    /// <summary>
    /// The requested playback rate. Or for D10 <see cref="CrossPanel.VideoPlayer.SkipMode"/>.
    /// </summary>
    public double PlaybackRate { get; }
}
