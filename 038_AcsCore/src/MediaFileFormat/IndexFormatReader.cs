/*
 * Gives seek-based read access to an index file. The version and file header are read lazily on
 * the first property access or lookup. After that, each section or frame header is read from an
 * absolute offset the caller supplies, such as FirstSectionHeaderOffset or a NextFrameOffset from
 * an earlier frame. Every read seeks first, so calls can come in any order, but they all move the
 * one shared stream position.
 */
namespace AcsCore.MediaFileFormat
{
    using System;
    using System.IO;
    using Telvonex.Core.Logging;
    using Telvonex.MediaStreaming.MediaExceptions;

    /// <summary>
    /// Provides random access to .acsi files.
    /// </summary>
    public class IndexFormatReader : IIndexFormatReader
    {
        private readonly BinaryReader reader;
        private bool isInitialized;
        private uint formatVersion;
        private long firstSectionHeaderOffset;

        public IndexFormatReader(BinaryReader reader)
        {
            if (reader == null)
                throw new ArgumentNullException(nameof(reader));

            // Seeking is required because initialization jumps back to offset 0 and each lookup
            // jumps to an arbitrary offset.
            if (!reader.BaseStream.CanSeek)
                throw new ArgumentException("Input stream must be seekable.", nameof(reader));

            this.reader = reader;
        }

        public uint FormatVersion
        {
            get
            {
                this.InitializeIfNecessary();
                return this.formatVersion;
            }
        }

        public long FirstSectionHeaderOffset
        {
            get
            {
                this.InitializeIfNecessary();
                return this.firstSectionHeaderOffset;
            }
        }

        public IndexSectionHeader GetSectionHeader(long offset)
        {
            this.InitializeIfNecessary();

            try
            {
                reader.BaseStream.Seek(offset, SeekOrigin.Begin);
            }
            catch (IOException ex)
            {
                throw new NetworkMediaException("Could not seek to offset.", ex);
            }

            var sectionHeader = new IndexSectionHeader();
            sectionHeader.Read(this.reader, this.formatVersion);
            return sectionHeader;
        }

        public IndexFrameHeader GetFrameHeader(long offset)
        {
            this.InitializeIfNecessary();

            try
            {
                reader.BaseStream.Seek(offset, SeekOrigin.Begin);
            }
            catch (IOException ex)
            {
                throw new NetworkMediaException("Could not seek to offset.", ex);
            }

            var frameHeader = new IndexFrameHeader();
            frameHeader.Read(this.reader, this.formatVersion);
            // Neighbour offsets are derived rather than stored. NextFrameOffset is the position
            // after the read, and PreviousFrameOffset steps back one 25-byte Size. For a version 1
            // frame at offset 100, they come out as 125 and 75.
            frameHeader.NextFrameOffset = this.reader.BaseStream.Position;
            frameHeader.PreviousFrameOffset = offset - IndexFrameHeader.Size;
            return frameHeader;
        }

        private void InitializeIfNecessary()
        {
            if (this.isInitialized == false)
                this.Initialize();
        }

        /// <summary>
        /// isInitialized is set only after both the version and the header are read. A failure here
        /// therefore leaves the reader uninitialized, and the next access retries from offset 0.
        /// </summary>
        private void Initialize()
        {
            // Read version when initializing.
            try
            {
                // The version is the first four bytes and the file header follows directly, so
                // after this read the stream is already positioned for indexFileHeader.Read.
                this.reader.BaseStream.Seek(0, SeekOrigin.Begin);
                this.formatVersion = this.reader.ReadUInt32();
            }
            catch (IOException ex)
            {
                throw new NetworkMediaException("Could not read format version.", ex);
            }
            catch (OperationCanceledException ex)
            {
                throw new GeneralMediaException("Could not read format version.", ex);
            }
            catch (UnauthorizedAccessException ex)
            {
                throw new UnauthorizedAccessMediaException("Could not read format version.", ex);
            }

            Log.Debug($"Found index file version {this.formatVersion}");

            var indexFileHeader = new IndexFileHeader();
            indexFileHeader.Read(this.reader, this.formatVersion);

            this.firstSectionHeaderOffset = indexFileHeader.FirstSectionOffset;

            this.isInitialized = true;
        }
    }
}
