/*
 * Immutable description of one playback request to a media server. It holds the server, a sequence
 * number, the time range and start position, optional data-rate and frame-rate caps, whether to
 * preroll frames, and the session entity. The constructor stores each value unchanged, with no
 * validation.
 */
namespace Client.Common.MediaStreaming
{
    using System;

    using Telvonex.ClientCommunication.Servers;

    public class PlaybackRequestWithSequenceId
    {
        public PlaybackRequestWithSequenceId(
            ServerId serverId, 
            int sequence, 
            DateTime start, 
            DateTime end, 
            TimeSpan position, 
            uint? dataRateLimit, 
            double? frameRateLimit,
            bool useFramePrerolling,
            MediaServerSessionEntity mediaServerSessionEntity)
        {
            this.ServerId = serverId;
            this.Sequence = sequence;
            this.Start = start;
            this.End = end;
            this.Position = position;
            this.DataRateLimit = dataRateLimit;
            this.FrameRateLimit = frameRateLimit;
            this.UseFramePrerolling = useFramePrerolling;
            this.MediaServerSessionEntity = mediaServerSessionEntity;
        }

        public ServerId ServerId { get; }

        public int Sequence { get; }

        public DateTime Start { get; }

        public DateTime End { get; }

        public TimeSpan Position { get; }

        /// <summary>
        /// Both rate limits are nullable, so a caller can leave either one unset.
        /// </summary>
        public uint? DataRateLimit { get; }

        public double? FrameRateLimit { get; }
        public bool UseFramePrerolling { get; }
        public MediaServerSessionEntity MediaServerSessionEntity { get; }
    }
}
