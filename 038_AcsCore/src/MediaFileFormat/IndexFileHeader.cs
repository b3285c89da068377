/*
 * Reads and writes the eight-byte index file header, which holds only the offset of the first
 * section and sits right after the four-byte version number. Write and read failures are rethrown
 * as media exceptions that wrap the IOException.
 */
namespace AcsCore.MediaFileFormat
{
    using System;
    using System.IO;
    using Telvonex.MediaStreaming.MediaExceptions;

    internal class IndexFileHeader
    {
        public static long Size
        {
            get { return sizeof(long); }
        }

        public long FirstSectionOffset { get; set; }

        public void Write(BinaryWriter writer)
        {
            if (writer == null)
                throw new ArgumentNullException(nameof(writer));

            try
            {
                writer.Write(FirstSectionOffset);
            }
            catch (IOException ex)
            {
                throw new WriteMediaException("Could not write index file header.", ex);
            }
        }

        public void Read(BinaryReader reader, uint version)
        {
            if (reader == null)
                throw new ArgumentNullException(nameof(reader));

            // Any version up to CurrentVersion is read with the same single Int64, and a higher
            // one is rejected before any byte is consumed.
            if (version > IndexFileFormatHandler.CurrentVersion)
                throw IndexFileFormatHandler.CreateUnsupportedVersionMediaException(version);

            try
            {
                FirstSectionOffset = reader.ReadInt64();
            }
            catch (IOException ex)
            {
                // EndOfStreamException derives from IOException, so a file that is too short to
                // hold the header also ends up here.
                throw new NetworkMediaException("Could not read index file header.", ex);
            }
        }
    }
}
