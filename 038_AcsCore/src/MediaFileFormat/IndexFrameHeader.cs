/*
 * Holds one index entry describing a stored media frame and serializes it in a fixed order: ticks,
 * major format as Int32, sync flag, media size, and the frame's offset in the media file. Reading
 * dispatches on the file version, and version 0 records lack the media size. NextFrameOffset and
 * PreviousFrameOffset are not part of the record; the reader fills them in from stream positions.
 */
namespace AcsCore.MediaFileFormat
{
    using System;
    using System.Globalization;
    using System.IO;
    using Telvonex.MediaStreaming;
    using Telvonex.MediaStreaming.MediaExceptions;

    public class IndexFrameHeader
    {
        /// <summary>
        /// default(uint) is 0, the value version 0 records receive because they carry no size.
        /// </summary>
        public static readonly uint NoMediaSize = default(uint);

        public static long Size
        {
            // 8 + 4 + 1 + 4 + 8 = 25 bytes, which matches what Write emits, since BinaryWriter
            // writes a bool as a single byte.
            get { return sizeof(long) + sizeof(int) + sizeof(bool) + sizeof(uint) + sizeof(long); }
        }

        /// <summary>
        /// Gets or sets the timestamp for the frame.
        /// </summary>
        public DateTime Time { get; set; }

        /// <summary>
        /// Gets or sets the frame major format.
        /// </summary>
        public MajorFormat MajorFormat { get; set; }

        /// <summary>
        /// Gets or sets the frame isSyncPoint flag.
        /// </summary>
        public bool IsSyncPoint { get; set; }

        /// <summary>
        /// Gets or sets the media size in bytes.
        /// </summary>
        public uint MediaSize { get; set; }

        /// <summary>
        /// Gets or sets the seek offset in media file to the media frame this index frame belongs to.
        /// </summary>
        public long Index { get; set; }

        /// <summary>
        /// Gets or sets the seek offset to the next index frame.
        /// </summary>
        public long NextFrameOffset { get; set; }

        /// <summary>
        /// Gets or sets the seek offset to the previous index frame.
        /// </summary>
        public long PreviousFrameOffset { get; set; }

        public override string ToString()
        {
            // The sync point text carries its own trailing space because the format string has
            // none between the fifth placeholder and Index.
            const string format = "IndexFrameHeader {0:HH:mm:ss.fffffff}({1}) {2} {3} {4}"
                                  + "Index:{5} NextFrameOffset:{6} PreviousFrameOffset:{7}";
            return string.Format(
                CultureInfo.InvariantCulture,
                format,
                this.Time,
                this.Time.Kind,
                this.MajorFormat,
                this.MediaSize,
                this.IsSyncPoint ? "SyncPoint " : string.Empty,
                this.Index,
                this.NextFrameOffset,
                this.PreviousFrameOffset);
        }

        public void Write(BinaryWriter writer)
        {
            if (writer == null)
                throw new ArgumentNullException(nameof(writer));

            try
            {
                // Only Ticks is written, so the DateTimeKind is dropped, and a header read back
                // always has Kind Unspecified, which ToString shows.
                writer.Write(this.Time.Ticks);
                writer.Write((int)this.MajorFormat);
                writer.Write(this.IsSyncPoint);
                writer.Write(this.MediaSize);
                writer.Write(this.Index);
            }
            catch (IOException ex)
            {
                throw new WriteMediaException("Could not write index frame header.", ex);
            }
        }

        public void Read(BinaryReader reader, uint version)
        {
            if (reader == null)
                throw new ArgumentNullException(nameof(reader));

            // Only versions 0 and 1 have a layout here, and any other value throws
            // UnsupportedVersionMediaException.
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

        /// <summary>
        /// A version 0 record is 21 bytes with no media size field, so MediaSize is set to
        /// NoMediaSize.
        /// </summary>
        private void ReadVersion0(BinaryReader reader)
        {
            try
            {
                this.Time = ReadHeaderTimestamp(reader);
                this.MajorFormat = (MajorFormat) reader.ReadInt32();
                this.IsSyncPoint = reader.ReadBoolean();
                this.MediaSize = NoMediaSize;
                this.Index = reader.ReadInt64();
            }
            catch (IOException ex)
            {
                // EndOfStreamException derives from IOException, so a truncated record also
                // surfaces as ParseMediaException.
                throw new ParseMediaException("Could not read index frame header.", ex);
            }
        }

        private void ReadVersion1(BinaryReader reader)
        {
            try
            {
                this.Time = ReadHeaderTimestamp(reader);
                this.MajorFormat = (MajorFormat) reader.ReadInt32();
                this.IsSyncPoint = reader.ReadBoolean();
                this.MediaSize = reader.ReadUInt32();
                this.Index = reader.ReadInt64();
            }
            catch (IOException ex)
            {
                throw new ParseMediaException("Could not read index frame header.", ex);
            }
        }

        private static DateTime ReadHeaderTimestamp(BinaryReader reader)
        {
            var ticks = reader.ReadInt64();

            // The raw Int64 is checked before construction, so an out-of-range value such as a
            // negative tick count throws TimeMediaException rather than the
            // ArgumentOutOfRangeException the DateTime constructor would raise.
            if (ticks <= DateTime.MaxValue.Ticks && ticks >= DateTime.MinValue.Ticks)
                return new DateTime(ticks);

            throw new TimeMediaException($"Invalid timestamp in index frame header. Value = '{ticks}'");
        }
    }
}
