/*
 * Reads an index file through a version-specific parser that is created on first use. Every public
 * member first calls InitializeIfNecessary. On the first call this seeks to offset 0, reads the
 * 32-bit format version, and builds and initializes the parser for versions 0 and 1; the member
 * then delegates to that parser. Seek logs exceptions that pass IsNotFatal and reports false.
 * Read, ReadPrevious and the header and time properties let exceptions through.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using AcsCore.MediaFileFormat.Index.Private.V1;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming;
using Telvonex.MediaStreaming.MediaExceptions;

namespace AcsCore.MediaFileFormat.Index
{
    public class IndexFormatReader : IIndexFormatReader
    {
        private readonly BinaryReader reader;
        /// <summary>
        /// Stays null until Initialize succeeds for version 0 or 1, which is why each member
        /// initializes before touching it.
        /// </summary>
        private IndexFormatParserV0V1 formatParser;
        private bool isInitialized; // private field is better than using formatParser == null
        private uint formatVersion;

        public IndexFormatReader(BinaryReader reader)
        {
            if (reader is null) { throw new ArgumentNullException(nameof(reader)); }
            // Initialize seeks back to offset 0 to read the version, so a forward-only stream
            // cannot be used.
            if (!reader.BaseStream.CanSeek) { throw new ArgumentException("Input stream must be seekable.", nameof(reader)); }
            this.reader = reader;
        }

        public uint FormatVersion
        {
            get
            {
                InitializeIfNecessary();
                return formatVersion;
            }
        }

        public IndexFrameHeader MediaTypeIndexHeader
        {
            get
            {
                InitializeIfNecessary();
                return formatParser.MediaTypeIndexHeader;
            }
        }

        public DateTime StartTime
        {
            get
            {
                InitializeIfNecessary();
                return formatParser.StartTime;
            }
        }

        public DateTime? StopTime
        {
            get
            {
                InitializeIfNecessary();
                return formatParser.StopTime;
            }
        }

        public bool Seek(DateTime time, StartPosition startPosition, MajorFormat[] formatsToInclude)
        {
            InitializeIfNecessary();
            // Initialization sits outside the try, so an unreadable or unsupported version still
            // throws from Seek. Only exceptions raised inside the parser's Seek are logged and
            // turned into false.
            try
            {
                return formatParser.Seek(time, startPosition, formatsToInclude);
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn(FormattableString.Invariant($"Failed to seek to {time:O} in index file: {ex}"));
                return false;
            }
        }

        public IndexFrameHeader Read()
        {
            InitializeIfNecessary();
            return formatParser.Read();
        }

        public IndexFrameHeader ReadPrevious()
        {
            InitializeIfNecessary();
            return formatParser.ReadPrevious();
        }

        private void InitializeIfNecessary()
        {
            if (!isInitialized)
            {
                Initialize();
            }
        }

        private void Initialize()
        {
            try
            {
                // The version is the first 4 bytes of the file, where IndexFormatWriter puts it,
                // so the read starts at 0 whatever the stream position was.
                reader.BaseStream.Seek(0, SeekOrigin.Begin);
                formatVersion = reader.ReadUInt32();
            }
            catch (IOException e)
            {
                // Each failure type maps to its own media exception, and an I/O failure is
                // reported as a network error.
                throw new NetworkMediaException("Could not read format version.", e);
            }
            catch (OperationCanceledException e)
            {
                throw new GeneralMediaException("Could not read format version.", e);
            }
            catch (UnauthorizedAccessException e)
            {
                throw new UnauthorizedAccessMediaException("Could not read format version.", e);
            }

            Log.Debug(FormattableString.Invariant($"Found index file version {formatVersion}"));
            switch (formatVersion)
            {
                case 0:
                case 1:
                    {
                        formatParser = new IndexFormatParserV0V1(reader, formatVersion);
                        break;
                    }

                default:
                    {
                        throw new UnsupportedVersionMediaException($"Unsupported index version '{formatVersion}'");
                    }
            }

            // isInitialized is set only after the parser initializes. If the version read or the
            // parser throws, the next member call starts over from offset 0.
            formatParser.Initialize();
            isInitialized = true;
        }
    }
}
