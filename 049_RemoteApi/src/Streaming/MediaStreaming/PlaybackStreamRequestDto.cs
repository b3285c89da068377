/*
 * Asks the server for a playback stream of one recording sequence between start and stop, with
 * position, rate, buffer length, an optional data rate limit and an audio flag. The values live in
 * readonly fields marked [DataMember] and are exposed through read-only properties, so a request
 * cannot change after construction.
 */
using System;
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.Streaming.MediaStreaming
{
    [DataContract]
    public class PlaybackStreamRequestDto : Dto
    {
        [DataMember]
        private readonly int recordingSequenceId;
        [DataMember]
        private readonly DateTime start;
        [DataMember]
        private readonly DateTime stop;
        [DataMember]
        private readonly TimeSpan position;
        [DataMember]
        private readonly bool isPositionIncluded;
        [DataMember]
        private readonly double rate;
        [DataMember]
        private readonly TimeSpan bufferLength;
        [DataMember]
        private readonly int? dataRateLimit;
        [DataMember]
        private readonly bool includeAudio;

        public PlaybackStreamRequestDto(Guid serverId, int recordingSequenceId, DateTime start, DateTime stop, TimeSpan position, bool isPositionIncluded, double rate, TimeSpan bufferLength, int? dataRateLimit, bool includeAudio)
            : base(serverId)
        {
            // Both times must have Kind Utc; a Local or Unspecified value, such as DateTime.Now,
            // throws ArgumentException naming the parameter. No order between start and stop is
            // checked.
            if (start.Kind != DateTimeKind.Utc)
            {
                throw new ArgumentException("Start must be a UTC date time kind.", "start");
            }

            if (stop.Kind != DateTimeKind.Utc)
            {
                throw new ArgumentException("Stop must be a UTC date time kind.", "stop");
            }

            // The fields are assigned only after both checks pass; the base constructor has
            // already received serverId.
            this.recordingSequenceId = recordingSequenceId;
            this.start = start;
            this.stop = stop;
            this.position = position;
            this.rate = rate;
            this.bufferLength = bufferLength;
            this.dataRateLimit = dataRateLimit;
            this.isPositionIncluded = isPositionIncluded;
            this.includeAudio = includeAudio;
        }

        public int RecordingSequenceId => recordingSequenceId;

        public DateTime Start => start;

        public DateTime Stop => stop;

        public TimeSpan Position => position;

        public bool IsPositionIncluded => isPositionIncluded;

        public double Rate => rate;

        public TimeSpan BufferLength => bufferLength;

        public int? DataRateLimit => dataRateLimit;

        public bool IncludeAudio => includeAudio;
    }
}
