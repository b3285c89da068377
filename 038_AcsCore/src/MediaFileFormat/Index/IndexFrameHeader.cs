using System;
using System.Globalization;
using System.IO;
using Telvonex.MediaStreaming;
using Telvonex.MediaStreaming.MediaExceptions;

namespace AcsCore.MediaFileFormat.Index
{
    /// <summary>
    /// One index record that points to a frame in the media file. On disk it is 8 + 4 + 1 + 4 + 8 =
    /// 25 bytes.
    /// </summary>
    public class IndexFrameHeader
    {
        public static uint NoMediaSize => 0;
        /// <summary>
        /// The size of the version 1 layout. Version 0 has no media size field and takes 21 bytes.
        /// </summary>
        public static long Size => 25;
        public DateTime Time { get; set; }
        public MajorFormat MajorFormat { get; set; }
        public bool IsSyncPoint { get; set; }
        public uint MediaSize { get; set; }
        /// <summary>
        /// Gets or sets the offset in bytes for the beginning of this header in the index file.
        /// </summary>
        public long Index { get; set; }
        /// <summary>
        /// When reading: This value is set indicating in the media file. If frame format is not capable of writing
        /// this value then it is still a valid value read from some other frame format.
        /// When writing: This value indicates a frame header offset to set during the next write operation. Only
        /// certain frame formats can do this.
        /// </summary>
        public long NextFrameOffset { get; set; }
        /// <summary>
        /// When reading: This value is set indicating in the media file. If frame format is not capable of writing
        /// this value then it is still a valid value read from some other frame format.
        /// When writing: This value indicates a media data offset to set during the next write operation. Only
        /// certain frame formats can do this.
        /// </summary>
        public long PreviousFrameOffset { get; set; }

        /// <summary>
        /// Always writes the version 1 layout. NextFrameOffset and PreviousFrameOffset are never
        /// written.
        /// </summary>
        public void Write(BinaryWriter writer)
        {
            if (writer is null) { throw new ArgumentNullException(nameof(writer)); }
            try
            {
                writer.Write(Time.Ticks);
                writer.Write((int)this.MajorFormat);
                writer.Write(this.IsSyncPoint);
                writer.Write(this.MediaSize);
                writer.Write(this.Index);
            }
            catch (IOException e)
            {
                throw new WriteMediaException("Could not write index frame header.", e);
            }
        }

        public void Read(BinaryReader reader, uint version)
        {
            if (reader is null) { throw new ArgumentNullException(nameof(reader)); }

            switch (version)
            {
                case 0:
                    this.ReadVersion0(reader);
                    break;
                case 1:
                    this.ReadVersion1(reader);
                    break;
                default:
                    throw IndexFileFormatHandler.CreateUnsupportedVersionMediaException(version);
            }
        }

        public override string ToString()
        {
            return string.Format(
                CultureInfo.InvariantCulture,
                "Time={0:HH:mm:ss.fffffff} Format={1} {2}Size={3} Offset={4}",
                this.Time,
                this.MajorFormat,
                this.IsSyncPoint ? "SyncPoint " : string.Empty,
                this.MediaSize,
                this.Index);
        }

        /// <summary>
        /// Equality and hash cover only the five persisted fields. The two frame offsets are
        /// ignored.
        /// </summary>
        public override bool Equals(object obj)
        {
            var value = obj as IndexFrameHeader;
            return (null != value) && this.Equals(value);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(this.Time, (int)this.MajorFormat, this.IsSyncPoint, this.MediaSize, this.Index);
        }

        private bool Equals(IndexFrameHeader other)
        {
            return this.Time.Equals(other.Time) &&
                   this.MajorFormat == other.MajorFormat &&
                   this.IsSyncPoint == other.IsSyncPoint &&
                   this.MediaSize == other.MediaSize &&
                   this.Index == other.Index;
        }

        private void ReadVersion0(BinaryReader reader)
        {
            try
            {
                this.Time = ReadHeaderTimestamp(reader);
                this.MajorFormat = (MajorFormat)reader.ReadInt32();
                this.IsSyncPoint = reader.ReadBoolean();
                // Version 0 stores no media size, so NoMediaSize (0) is used.
                this.MediaSize = NoMediaSize;
                this.Index = reader.ReadInt64();
            }
            catch (IOException e)
            {
                throw new ParseMediaException("Could not read index frame header.", e);
            }
        }

        private void ReadVersion1(BinaryReader reader)
        {
            try
            {
                this.Time = ReadHeaderTimestamp(reader);
                this.MajorFormat = (MajorFormat)reader.ReadInt32();
                this.IsSyncPoint = reader.ReadBoolean();
                this.MediaSize = reader.ReadUInt32();
                this.Index = reader.ReadInt64();
            }
            catch (IOException e)
            {
                throw new ParseMediaException("Could not read index frame header.", e);
            }
        }

        /// <summary>
        /// The ticks are checked before building the DateTime, so a corrupt value raises
        /// TimeMediaException instead of ArgumentOutOfRangeException.
        /// </summary>
        private static DateTime ReadHeaderTimestamp(BinaryReader reader)
        {
            var ticks = reader.ReadInt64();
            if (ticks <= DateTime.MaxValue.Ticks && ticks >= DateTime.MinValue.Ticks)
            {
                return new DateTime(ticks);
            }

            throw new TimeMediaException(FormattableString.Invariant($"Invalid timestamp in index frame header. Value = '{ticks}'"));
        }
    }
}
