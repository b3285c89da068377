/*
 * Reads and writes the index file header, a single 64-bit offset to the first section header,
 * which sits right after the 4-byte format version at the start of the file. Versions 0 and 1
 * share this layout, so Read rejects any other version before touching the stream.
 */
using System;
using System.IO;
using Telvonex.MediaStreaming.MediaExceptions;

namespace AcsCore.MediaFileFormat.Index
{
    internal class IndexFileHeader
    {
        /// <summary>
        /// Matches the one Int64 that Write emits; IndexFormatWriter adds it to the position after
        /// the version to find where the first section header begins.
        /// </summary>
        public static long Size => 8;
        public long FirstSectionOffset { get; set; }

        public void Write(BinaryWriter writer)
        {
            if (writer is null) { throw new ArgumentNullException(nameof(writer)); }
            try
            {
                writer.Write(FirstSectionOffset);
            }
            catch (IOException exception)
            {
                throw new WriteMediaException("Could not write index file header.", exception);
            }
        }

        public void Read(BinaryReader reader, uint version)
        {
            if (reader is null) { throw new ArgumentNullException(nameof(reader)); }
            if (version != 0 && version != 1)
            {
                throw IndexFileFormatHandler.CreateUnsupportedVersionMediaException(version);
            }
            try
            {
                FirstSectionOffset = reader.ReadInt64();
            }
            catch (IOException exception)
            {
                // A failed read is reported as a network media error, while a failed write becomes
                // WriteMediaException.
                throw new NetworkMediaException("Could not read index file header.", exception);
            }
        }
    }
}
