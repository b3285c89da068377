namespace Client.Common.UI.Controls.Streaming.CameraStream;

/// <summary>
/// Playing is the zero value and so the default.
/// </summary>
public enum ViewFramePlayState
{
    /// <summary>
    /// The video is playing
    /// </summary>
    Playing,

    /// <summary>
    /// The video is paused
    /// </summary>
    Paused,

    /// <summary>
    /// The video is stopped
    /// </summary>
    Stopped,

    // The frame shows no stream (the playback module asks for one again).
    None,

    /// <summary>
    /// The frame shows a snapshot instead of a stream (e.g. a view with more cameras than may stream at once).
    /// </summary>
    Snapshot,

    /// <summary>
    /// The frame can't be played: it is what causes an error (e.g. too many cameras).
    /// </summary>
    CausingError
}
