using System;
using Telvonex.Core.Contracts;
using Telvonex.MediaEngine.Streaming.Data;
using Client.Common.Cameras.Data;
using Client.Common.MediaStreaming;
using Client.Common.UI.Controls.TimeLine;
using Client.Configuration.Cameras;

namespace Client.Common.UI.Controls.Streaming.CameraStream;

/// <summary>
/// Represents a snapshot of a complete stream session.
/// </summary>
public class StreamSession
{
    /// <summary>
    /// Constructs an instance if this class.
    /// </summary>
    /// <param name="camera">The camera.</param>
    /// <param name="fillMode">The fill mode.</param>
    /// <param name="qualityLevel">The requested quality level.</param>
    /// <param name="renderAudio">If audio should be rendered.</param>
    /// <param name="allowVideoTransformations">If video transformation is allowed during the stream session.</param>
    /// <param name="showOverlays">If overlays should be displayed.</param>
    /// <param name="videoTransform">The video transform.</param>
    /// <param name="recordingModel">Which recording to play, or <c>null</c> for live.</param>
    /// <param name="position">A <see cref="DateTime"/>, or <c>null</c> in case of live.</param>
    /// <param name="isPaused">Whether the stream should initially load in a paused state.</param>
    /// <param name="playbackRate">The requested playback rate. Or for <c>D10</c>, <see cref="CrossPanel.VideoPlayer.SkipMode"/>.</param>
    /// <param name="retainedPtzState">The <see cref="PtzState"/> we want to retain during the stream session.</param>
    /// <param name="useRedaction">Whether we want to use redacted streaming. (GDPR.)</param>
    public StreamSession(Cameras.Data.CameraModel camera, FillMode fillMode, Common.MediaStreaming.RequestedQualityLevel qualityLevel, bool renderAudio, bool allowVideoTransformations, bool showOverlays, Cameras.Data.VideoTransform videoTransform, bool useRedaction,
        RecordingModel recordingModel = null, DateTime? position = null, bool isPaused = false, double playbackRate = 1, PtzState retainedPtzState = null, Client.Configuration.Cameras.ViewSettings.DigitalPreset digitalPreset = null)  // ReSharper disable ArrangeObjectCreationWhenTypeNotEvident
    {
        // Camera is the only required reference. The recording, retained PTZ state and digital
        // preset may be null, and a null recording means live.
        Parameter.RequiresNotNull(camera);
        // A present position must have Kind Utc. DateTime.UtcNow passes, while DateTime.Now
        // (Local) or a value built without a kind (Unspecified) fails. Null, for live, always
        // passes.
        Parameter.Requires(!position.HasValue || position.Value.Kind == DateTimeKind.Utc);

        Camera = camera;
        FillMode = fillMode;
        QualityLevel = qualityLevel;
        RenderAudio = renderAudio;
        AllowVideoTransformations = allowVideoTransformations;
        ShowOverlays = showOverlays;
        VideoTransform = videoTransform;
        UseRedaction = useRedaction;
        RecordingModel = recordingModel;
        // The Position setter has no such check, so only the constructor enforces UTC. Later
        // assignments must keep to it themselves.
        Position = position;
        IsPaused = isPaused;
        // Mute and volume are not constructor arguments, so every session starts unmuted at half
        // volume (0.50) and is changed only through the setters.
        IsMuted = false;
        Volume = 0.50;
        // Stored unchecked. PlaybackRate, IsPaused, Position, RenderAudio, IsMuted and Volume are
        // the only settable members; every other value is fixed for the session's lifetime.
        PlaybackRate = playbackRate;
        RetainedPtzState = retainedPtzState;
        // Null, the default, requests no digital preset.
        DigitalPreset = digitalPreset;
    } // ReSharper enable ArrangeObjectCreationWhenTypeNotEvident

    /// <summary>
    /// Gets the camera.
    /// </summary>
    public CameraModel Camera { get; }

    /// <summary>
    /// Gets the fill mode.
    /// </summary>
    public FillMode FillMode { get; }

    /// <summary>
    /// Gets the requested quality level.
    /// </summary>
    public RequestedQualityLevel QualityLevel { get; }

    /// <summary>
    /// Gets or sets whether to check audio should be rendered.
    /// </summary>
    public bool RenderAudio { get; set; }

    /// <summary>
    /// Gets whether video transformation is allowed during the stream session.
    /// </summary>
    public bool AllowVideoTransformations { get; }

    /// <summary>
    /// Gets whether overlays should be displayed.
    /// </summary>
    public bool ShowOverlays { get; }

    /// <summary>
    /// Gets the video transform.
    /// </summary>
    public Common.Cameras.Data.VideoTransform VideoTransform { get; }

    /// <summary>
    /// Gets whether to check the player is muted.
    /// </summary>
    public bool IsMuted { get; set; }

    /// <summary>
    /// Gets check player volume.
    /// </summary>
    public double Volume { get; set; }

    /// <summary>
    /// Gets check if redacted streaming is requested.
    /// </summary>
    /// <remarks>
    /// This field is in effect only if the server also supports redacted streaming.
    /// (GDPR.)
    /// </remarks>
    public bool UseRedaction { get; }

    /// <summary>
    /// Gets the recording model, or null if live.
    /// </summary>
    public RecordingModel RecordingModel { get; }

    /// <summary>
    /// Gets or sets how far the play head has moved.
    /// </summary>
    /// <remarks>
    /// Null if we're playing live.
    /// </remarks>
    public DateTime? Position { get; set; }

    /// <summary>
    /// Gets or sets the playback speed.
    /// </summary>
    public double PlaybackRate { get; set; }

    /// <summary>
    /// Gets or sets if playback is paused.
    /// </summary>
    public bool IsPaused { get; set; }

    /// <summary>
    /// Gets the <see cref="PtzState"/> we want to retain during the stream session.
    /// </summary>
    public PtzState RetainedPtzState { get; }

    /// <summary>
    /// Gets the requested <see cref="DigitalPreset"/> to use when digital zoom is available.
    /// </summary>
    public Client.Configuration.Cameras.ViewSettings.DigitalPreset DigitalPreset { get; }

}
