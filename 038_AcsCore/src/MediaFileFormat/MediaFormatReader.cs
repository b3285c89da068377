using System;
using System.IO;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming.MediaExceptions;

namespace AcsCore.MediaFileFormat
{
    /// <summary>
    /// Reads stored frames from a recording media file written by <see cref="MediaFormatWriter"/>:
    /// the version is read first, then frames at the given offsets.
    /// </summary>
    public class MediaFormatReader : IMediaFormatReader
    {
        private readonly IMediaFileFormatHandler mediaFileFormatHandler;
        private readonly BinaryReader reader;
        private readonly ILog log = Log.Create();
        private bool isInitialized;
        private MediaFileFormatVersion version;

        public MediaFormatReader(IMediaFileFormatHandler mediaFileFormatHandler, BinaryReader reader)
        {
            Parameter.RequiresNotNull(mediaFileFormatHandler, nameof(mediaFileFormatHandler));
            Parameter.RequiresNotNull(reader, nameof(reader));
            Parameter.Requires(reader.BaseStream.CanSeek);

            this.mediaFileFormatHandler = mediaFileFormatHandler;
            this.reader = reader;
        }

        public long Position
        {
            get
            {
                InitializeIfNecessary();
                return reader.BaseStream.Position;
            }

            set
            {
                InitializeIfNecessary();
                reader.BaseStream.Position = value;
            }
        }

        public StoredMediaFrame GetFrame(long offset)
        {
            Position = offset;
            return GetFrame();
        }

        public StoredMediaFrame GetFrame()
        {
            InitializeIfNecessary();
            return mediaFileFormatHandler.ReadFrame(reader, version);
        }

        private void InitializeIfNecessary()
        {
            if (isInitialized)
            {
                return;
            }

            try
            {
                reader.BaseStream.Position = 0;
                version = (MediaFileFormatVersion)reader.ReadUInt32();
            }
            catch (EndOfStreamException e)
            {
                throw new ParseMediaException("Media file has no format version.", e);
            }
            catch (IOException e)
            {
                throw new ReadMediaException("Could not read format version.", e);
            }
            catch (UnauthorizedAccessException e)
            {
                throw new UnauthorizedAccessMediaException("Could not read format version.", e);
            }

            log.Debug($"Found media file version {version}");
            isInitialized = true;
        }
    }
}
