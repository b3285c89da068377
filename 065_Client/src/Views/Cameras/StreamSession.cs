/*
 * Holds the settings of one camera stream so they can be kept and restored. The camera, fill mode,
 * quality, dewarp, stitching, recording model and retained PTZ state are fixed at construction.
 * Audio, mute, volume, position, rate and pause stay writable. The constructor rejects a null
 * camera and a position that is not UTC.
 */
using System;
using Telvonex.Core.Contracts;
using Telvonex.MediaEngine.Streaming.Data;
using Client.Common.Cameras.Data;
using Client.Common.MediaStreaming;
using Client.Common.UI.Controls.TimeLine;

namespace Client.Views.Cameras
{
    /// <summary>
    /// Provides a stream session for caching when saving unsaved workspaces.
    /// </summary>
    public class StreamSession
    {
        #region Public Constructors

        /// <summary>
        /// The optional arguments default to no recording model, no position, not paused, rate 1.0
        /// and no retained PTZ state.
        /// </summary>
        public StreamSession(
            CameraModel camera,
            FillMode fillMode,
            RequestedQualityLevel qualityLevel,
            bool renderAudio,
            bool useDewarp,
            bool useStitching,
            RecordingModel recordingModel = null,
            DateTime? position = null,
            bool isPaused = false,
            double playbackRate = 1.0,
            PtzState retainedPtzState = null)
        {
            Parameter.RequiresNotNull(camera);
            // A null position passes. A given position must have Kind Utc, so a local or
            // unspecified time fails the check.
            Parameter.Requires(!position.HasValue || position.Value.Kind == DateTimeKind.Utc);

            Camera = camera;
            FillMode = fillMode;
            QualityLevel = qualityLevel;
            RenderAudio = renderAudio;
            UseDewarp = useDewarp;
            UseStitching = useStitching;
            RecordingModel = recordingModel;
            Position = position;
            IsPaused = isPaused;
            // Mute and volume are not constructor parameters: every session starts unmuted at
            // volume 0.5, and callers change them through the setters afterwards.
            IsMuted = false;
            Volume = 0.5;
            PlaybackRate = playbackRate;
            RetainedPtzState = retainedPtzState;
        }

        #endregion Public Constructors

        #region Public Properties

        public CameraModel Camera { get; }

        public FillMode FillMode { get; }

        public RequestedQualityLevel QualityLevel { get; }

        public bool RenderAudio { get; set; }

        public bool IsMuted { get; set; }

        public double Volume { get; set; }

        public bool UseDewarp { get; }

        public bool UseStitching { get; }

        public RecordingModel RecordingModel { get; }

        public DateTime? Position { get; set; }

        public double PlaybackRate { get; set; }

        public bool IsPaused { get; set; }

        public PtzState RetainedPtzState { get; }

        #endregion Public Properties
    }
}
