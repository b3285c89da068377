/*
 * Holds the header of one index section: its start and stop times, a dirty flag, and byte offsets
 * for its frame headers and for the next section. Write stores the five fields in a fixed 33-byte
 * binary layout, and Read restores them in the same order after picking a parser by format
 * version. Times are stored as DateTime tick counts, so the DateTime Kind is lost and values read
 * back have Kind Unspecified. I/O failures are wrapped as WriteMediaException or
 * ParseMediaException.
 */
using System;
using System.IO;
using Telvonex.MediaStreaming.MediaExceptions;

namespace AcsCore.MediaFileFormat
{
    public class IndexSectionHeader
    {
        DateTime startTime;
        DateTime stopTime;
        bool isDirty;
        long frameHeadersOffset;
        long nextSectionOffset;

        /// <summary>
        /// 8+8+1+8+8 = 33 bytes. This must match what Write emits, because BinaryWriter writes a
        /// bool as one byte and a long as eight.
        /// </summary>
        public static long Size
        {
            get
            {
                return 8 + // StartTime
                       8 + // StopTime
                       1 + // IsDirty
                       8 + // FrameHeadersOffset
                       8; // NextSectionOffset
            }
        }

        public DateTime StartTime
        {
            get { return startTime; }
            set { startTime = value; }
        }

        public DateTime StopTime
        {
            get { return stopTime; }
            set { stopTime = value; }
        }

        public bool IsDirty
        {
            get { return isDirty; }
            set { isDirty = value; }
        }

        public long FrameHeadersOffset
        {
            get { return frameHeadersOffset; }
            set { frameHeadersOffset = value; }
        }

        public long NextSectionOffset
        {
            get { return nextSectionOffset; }
            set { nextSectionOffset = value; }
        }

        public void Write(BinaryWriter writer)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            try
            {
                writer.Write(startTime.Ticks);
                writer.Write(stopTime.Ticks);
                writer.Write(isDirty);
                writer.Write(frameHeadersOffset);
                writer.Write(nextSectionOffset);
            }
            catch (IOException e)
            {
                throw new WriteMediaException("Could not write index section header.", e);
            }
        }

        /// <summary>
        /// Versions 0 and 1 share one layout. Any other version throws the exception from
        /// IndexFileFormatHandler before any bytes are consumed.
        /// </summary>
        public void Read(BinaryReader reader, uint version)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            switch (version)
            {
                case 0: // Intentional fallthrough
                case 1:
                    ReadVersion0And1(reader);
                    break;
                default:
                    throw IndexFileFormatHandler.CreateUnsupportedVersionMediaException(version);
            }
        }

        /// <summary>
        /// The field order must mirror Write. A stream that ends early raises EndOfStreamException,
        /// which is an IOException, so it is also rethrown as ParseMediaException.
        /// </summary>
        void ReadVersion0And1(BinaryReader reader)
        {
            try
            {
                startTime = new DateTime(reader.ReadInt64());
                stopTime = new DateTime(reader.ReadInt64());
                isDirty = reader.ReadBoolean();
                frameHeadersOffset = reader.ReadInt64();
                nextSectionOffset = reader.ReadInt64();
            }
            catch (IOException e)
            {
                throw new ParseMediaException("Could not read index section header.", e);
            }
        }
    }
}
