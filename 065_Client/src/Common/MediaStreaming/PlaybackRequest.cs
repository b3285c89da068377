namespace Client.Common.MediaStreaming
{
    using System;

    using Telvonex.ClientCommunication.Servers;

    /// <summary>
    /// Immutable description of one recording to stream: the recording, an optional time span (none plays from the
    /// position the player sets), what to include, and the media server session the stream belongs to.
    /// </summary>
    public class PlaybackRequest
    {
        /// <summary>
        /// Playback in a player: no time span.
        /// </summary>
        public PlaybackRequest(
            ServerId serverId,
            int cameraId,
            string extendedRecordingId,
            bool useAudioIfAvailable,
            bool useFramePrerolling,
            bool showOverlays,
            MediaServerSessionRecord mediaServerSessionRecord)
        {
            this.ServerId = serverId;
            this.CameraId = cameraId;
            this.ExtendedRecordingId = extendedRecordingId;
            this.UseAudioIfAvailable = useAudioIfAvailable;
            this.UseFramePrerolling = useFramePrerolling;
            this.ShowOverlays = showOverlays;
            this.MediaServerSessionRecord = mediaServerSessionRecord;
        }

        /// <summary>
        /// Playback in a player that limits the stream's data rate (bytes per second) and frame rate; null: no limit.
        /// </summary>
        public PlaybackRequest(
            ServerId serverId,
            int cameraId,
            string extendedRecordingId,
            uint? dataRateLimit,
            double? frameRateLimit,
            bool useAudioIfAvailable,
            bool useFramePrerolling,
            bool showOverlays,
            MediaServerSessionRecord mediaServerSessionRecord)
            : this(serverId, cameraId, extendedRecordingId, useAudioIfAvailable, useFramePrerolling, showOverlays, mediaServerSessionRecord)
        {
            this.DataRateLimit = dataRateLimit;
            this.FrameRateLimit = frameRateLimit;
        }

        /// <summary>
        /// Export of the span from start to end.
        /// </summary>
        public PlaybackRequest(
            ServerId serverId,
            int cameraId,
            string extendedRecordingId,
            DateTime start,
            DateTime end,
            bool useFramePrerolling,
            bool includeMetadata,
            MediaServerSessionRecord mediaServerSessionRecord,
            bool showOverlays,
            bool useAudioIfAvailable)
            : this(serverId, cameraId, extendedRecordingId, useAudioIfAvailable, useFramePrerolling, showOverlays, mediaServerSessionRecord)
        {
            this.Start = start;
            this.End = end;
            this.IncludeMetadata = includeMetadata;
        }

        public ServerId ServerId { get; }

        public int CameraId { get; }

        public string ExtendedRecordingId { get; }

        public DateTime? Start { get; }

        public DateTime? End { get; }

        public uint? DataRateLimit { get; }

        public double? FrameRateLimit { get; }

        public bool UseAudioIfAvailable { get; }

        public bool UseFramePrerolling { get; }

        public bool IncludeMetadata { get; }

        public bool ShowOverlays { get; }

        public MediaServerSessionRecord MediaServerSessionRecord { get; }
    }
}
