namespace Server.Video.Recording
{
    using System;

    /// <summary>The database id of a recording.</summary>
    public struct RecordingId : IEquatable<RecordingId>
    {
        public RecordingId(long value)
        {
            Value = value;
        }

        public long Value { get; }

        public bool Equals(RecordingId other) => Value == other.Value;

        public override bool Equals(object obj) => obj is RecordingId other && Equals(other);

        public override int GetHashCode() => Value.GetHashCode();

        public override string ToString() => "Recording " + Value;
    }
}
