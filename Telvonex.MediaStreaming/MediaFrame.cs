using System;
using System.Linq;

namespace Telvonex.MediaStreaming
{
    /// <summary>
    /// One unit of a media stream: a video or audio frame, a media type description, metadata or an
    /// end-of-stream marker, with its time.
    /// </summary>
    public class MediaFrame : IEquatable<MediaFrame>
    {
        public MediaFrame(MajorFormat majorFormat, FrameType frameType, bool preRoll, DateTime startTime, DataSpan data)
            : this(majorFormat, frameType, preRoll, startTime, data, DigitalSignatureResult.Undetermined)
        {
        }

        public MediaFrame(MajorFormat majorFormat, FrameType frameType, bool preRoll, DateTime startTime, DataSpan data, DigitalSignatureResult digitalSignatureValidity)
        {
            this.MajorFormat = majorFormat;
            this.FrameType = frameType;
            this.PreRoll = preRoll;
            this.StartTime = startTime;
            this.Data = data ?? new DataSpan(new byte[0]);
            this.DigitalSignatureValidity = digitalSignatureValidity;
        }

        public MediaFrame(MajorFormat majorFormat, bool isSyncPoint, bool preRoll, DateTime startTime, DataSpan data)
            : this(majorFormat, isSyncPoint ? FrameType.SyncPoint : FrameType.Normal, preRoll, startTime, data)
        {
        }

        public MediaFrame(MajorFormat majorFormat, bool isSyncPoint, bool preRoll, DateTime startTime, DataSpan data, DigitalSignatureResult digitalSignatureValidity)
            : this(majorFormat, isSyncPoint ? FrameType.SyncPoint : FrameType.Normal, preRoll, startTime, data, digitalSignatureValidity)
        {
        }

        public MajorFormat MajorFormat { get; }

        public FrameType FrameType { get; }

        public bool IsSyncPoint => this.FrameType == FrameType.SyncPoint;

        /// <summary>
        /// A pre-roll frame is sent only so that the following frames can be decoded; it is not shown.
        /// </summary>
        public bool PreRoll { get; }

        public DateTime StartTime { get; }

        public DataSpan Data { get; }

        public DigitalSignatureResult DigitalSignatureValidity { get; }

        public byte[] GetData()
        {
            return this.Data.ToByteArray();
        }

        /// <summary>
        /// An end-of-stream frame carries its reason as a 32-bit value.
        /// </summary>
        public static MediaFrame CreateEndOfStreamFrame(EndOfStreamDescription description)
        {
            return new MediaFrame(MajorFormat.EndOfStream, FrameType.SyncPoint, false, DateTime.UtcNow, BitConverter.GetBytes((uint)description));
        }

        public bool Equals(MediaFrame other)
        {
            if (ReferenceEquals(null, other))
            {
                return false;
            }

            return this.MajorFormat == other.MajorFormat &&
                   this.FrameType == other.FrameType &&
                   this.PreRoll == other.PreRoll &&
                   this.StartTime == other.StartTime &&
                   this.GetData().SequenceEqual(other.GetData());
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as MediaFrame);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                return ((int)this.MajorFormat * 397) ^ this.StartTime.GetHashCode() ^ (int)this.Data.Length;
            }
        }

        public override string ToString()
        {
            return $"{this.MajorFormat} {this.FrameType} {this.StartTime:o} {this.Data.Length} bytes{(this.PreRoll ? " pre-roll" : string.Empty)}";
        }
    }
}
