using System;
using Telvonex.Core.Contracts;
using Telvonex.MediaEngine.Streaming.Data;
using Client.Common.UI.Controls.TimeLine;
using WindowsClientApi.Streaming.MediaStreaming;

namespace Client.Common.UI.Controls.Streaming.CameraStream;

/// <summary>
/// A class for event arguments when starting a stream.
/// </summary>
public class StartStreamEventArgs : EventArgs
{
    /// <summary>
    /// Constructs an empty instance of <see cref="StartStreamEventArgs"/>.
    /// </summary>
    public StartStreamEventArgs() { }

    /// <summary>
    /// Constructs an instance of <see cref="StartStreamEventArgs"/> object.
    /// </summary>
    /// <param name="recordingModel">Which recording to play, or <c>null</c> for live.</param>
    /// <param name="position">A <see cref="DateTime"/>, or <c>null</c> in case of live.</param>
    /// <param name="showOverlays">If overlays should be displayed.</param>
    /// <param name="isPaused">Whether the stream should load in a paused state.</param>
    /// <param name="playbackRate">The requested playback rate. Or for D10 <see cref="CrossPanel.VideoPlayer.SkipMode"/>.</param>
    /// <param name="retainedPtzState">The <see cref="PtzState"/> we want to retain during the stream session.</param>
    /// <param name="allowAudio">If audio streaming is allowed.</param>
    /// <param name="allowVideoTransformations">If video transformation is allowed during the stream session.</param>
    public StartStreamEventArgs(
        RecordingModel recordingModel,
        DateTime? position,
        bool showOverlays,
        bool isPaused = false,
        double playbackRate = 1.0,
        PtzState retainedPtzState = null,
        bool allowAudio = true,
        bool allowVideoTransformations = true,
        bool isEnabled = true,
        bool autoStart = true)
    {
        // Recording and position are not checked against each other, so a null recording with a
        // non-null position (or the reverse) is stored as given.
        RecordingModel = recordingModel;
        // Kind is not checked here, but StreamSession rejects a non-UTC position, so a value meant
        // to reach it should be UTC.
        Position = position;
        IsPaused = isPaused;
        PlaybackRate = playbackRate;
        // Null, the default, retains no PTZ state.
        RetainedPtzState = retainedPtzState;
        // AllowAudio and AllowVideoTransformations default to true both here and in their
        // initializers, so the parameterless constructor allows them too. ShowOverlays and
        // IsSmooth default to false, and QualityLevel defaults to null.
        AllowAudio = allowAudio;
        ShowOverlays = showOverlays;
        // IsSmooth and QualityLevel are not constructor arguments and must be set after
        // construction. A null QualityLevel is combined with IsSmooth.
        AllowVideoTransformations = allowVideoTransformations;
        IsEnabled = isEnabled;
        AutoStart = autoStart;
    }

    /// <summary>
    /// Which recording to play, or null for live.
    /// </summary>
    public RecordingModel RecordingModel { get; }

    /// <summary>
    /// The position in time. Equals to <c>null</c> in case of live streaming.
    /// </summary>
    public DateTime? Position { get; set; }

    /// <summary>
    /// Whether the stream should initially be in a paused state. For <see cref="SampledJpegVideoPlayer"/>, this instead means
    /// to show a still image.
    /// </summary>
    public bool IsPaused { get; }

    /// <summary>
    /// Whether the stream should be smooth. If <c>false</c>, smoothness determined by type of page.
    /// </summary>
    public bool IsSmooth { get; set; }

    /// <summary>
    /// The requested quality level. If <c>null</c>, we combine with <see cref="IsSmooth"/>.
    /// </summary>
    public QualityLevel QualityLevel { get; set; }

    /// <summary>
    /// The requested playback rate. Or for <c>D10</c>, <see cref="CrossPanel.VideoPlayer.SkipMode"/>.
    /// </summary>
    public double PlaybackRate { get; }

    /// <summary>
    /// The <see cref="PtzState"/> we want to retain after switching back from monitor mode.
    /// </summary>
    public PtzState RetainedPtzState { get; }

    /// <summary>
    /// If audio should be rendered.
    /// </summary>
    public bool AllowAudio { get; set; } = true;

    /// <summary>
    /// If overlays should be displayed.
    /// </summary>
    public bool ShowOverlays { get; set; }

    /// <summary>
    /// If video transformation is allowed during the stream session.
    /// </summary>
    public bool AllowVideoTransformations { get; set; } = true;

    public bool IsEnabled { get; } = true;

    public bool AutoStart { get; } = true;
}
