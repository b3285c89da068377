namespace AcsCore.MediaFileFormat
{
    using System;
    using Telvonex.MediaStreaming;

    /// <summary>
    /// Represents a stored media unit.
    /// </summary>
    public class StoredMediaFrame
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StoredMediaFrame" /> class.
        /// </summary>
        public StoredMediaFrame(
            MediaFileFormatVersion version,
            MajorFormat majorFormat,
            FrameType frameType,
            DateTime time,
            uint? checksum,
            byte[] data)
        {
            // Checksum is null when the stored frame carries no checksum, as opposed to a zero
            // value.
            Version = version;
            MajorFormat = majorFormat;
            FrameType = frameType;
            Time = time;
            Checksum = checksum;
            Data = data;
        }

        /// <summary>
        /// Gets the file format version.
        /// </summary>
        public MediaFileFormatVersion Version { get; }

        /// <summary>
        /// Gets the major format of this unit.
        /// </summary>
        public MajorFormat MajorFormat { get; }

        /// <summary>
        /// Gets if this unit is a sync point.
        /// </summary>
        public bool IsSyncPoint => FrameType == FrameType.SyncPoint;

        /// <summary>
        /// Gets frame type.
        /// </summary>
        public FrameType FrameType { get; set; }

        /// <summary>
        /// Gets the start time of this unit.
        /// </summary>
        public DateTime Time { get; }

        /// <summary>
        /// Gets CRC checksum, a simple CRC calculated on basis of length and time
        /// </summary>
        public uint? Checksum { get; }

        /// <summary>
        /// Gets the binary data of this unit.
        /// </summary>
        public byte[]? Data { get; }
    }
}
