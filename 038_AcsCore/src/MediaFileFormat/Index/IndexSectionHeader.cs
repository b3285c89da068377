/*
 * Holds one section header of an index file: the section's start and stop time, a dirty flag, the
 * offset where its frame headers begin, and the offset of the next section header. Write emits a
 * fixed 33 bytes in the same order that Read expects, which lets IndexFormatWriter overwrite a
 * header in place. Versions 0 and 1 share this layout.
 */
using System;
using System.IO;
using Telvonex.MediaStreaming.MediaExceptions;

namespace AcsCore.MediaFileFormat.Index
{
    public class IndexSectionHeader
    {
        #region " private members "
        private DateTime startTime;
        private DateTime stopTime;
        /// <summary>
        /// Written as true when a section starts; CloseSection rewrites it as false. A section
        /// whose writer never closed it therefore stays dirty on disk.
        /// </summary>
        private bool isDirty;
        private long frameHeadersOffset;
        /// <summary>
        /// -1 (NoMoreSectionOffset) when no section follows.
        /// </summary>
        private long nextSectionOffset;
        #endregion

        #region " public members "
        /// <summary>
        /// 8 bytes of start ticks, 8 of stop ticks, 1 for the flag and 8 for each offset make 33.
        /// The writer adds this to the header offset to place the first frame header.
        /// </summary>
        public static long Size => 33;
        public DateTime StartTime { get => startTime; set => startTime = value; }
        public DateTime StopTime { get => stopTime; set => stopTime = value; }
        public bool IsDirty { get => isDirty; set => isDirty = value; }
        public long FrameHeadersOffset { get => frameHeadersOffset; set => frameHeadersOffset = value; }
        public long NextSectionOffset { get => nextSectionOffset; set => nextSectionOffset = value; }

        public void Write(BinaryWriter writer)
        {
            if (writer is null) { throw new ArgumentNullException(nameof(writer)); }
            try
            {
                // The field order must match ReadVersion0And1.
                writer.Write(this.startTime.Ticks);
                writer.Write(this.stopTime.Ticks);
                writer.Write(this.isDirty);
                writer.Write(this.frameHeadersOffset);
                writer.Write(this.nextSectionOffset);
            }
            catch (IOException e)
            {
                throw new WriteMediaException("Could not write index section header.", e);
            }
        }

        public void Read(BinaryReader reader, uint version)
        {
            if (reader is null) { throw new ArgumentNullException(nameof(reader)); }
            switch (version)
            {
                case 0:
                    ReadVersion0And1(reader);
                    break;
                case 1:
                    ReadVersion0And1(reader);
                    break;
                default:
                    throw IndexFileFormatHandler.CreateUnsupportedVersionMediaException(version);
            }
        }

        private void ReadVersion0And1(BinaryReader reader)
        {
            try
            {
                // Unlike frame header timestamps, these ticks are not range-checked; an
                // out-of-range value makes new DateTime throw ArgumentOutOfRangeException, which
                // the IOException handler does not catch.
                this.startTime = new DateTime(reader.ReadInt64());
                this.stopTime = new DateTime(reader.ReadInt64());
                this.isDirty = reader.ReadBoolean();
                this.frameHeadersOffset = reader.ReadInt64();
                this.nextSectionOffset = reader.ReadInt64();
            }
            catch (IOException e)
            {
                // A header cut short by the end of the stream raises EndOfStreamException, an
                // IOException, so it surfaces here as ParseMediaException.
                throw new ParseMediaException("Could not read index section header.", e);
            }
        }
        #endregion
    }
}
