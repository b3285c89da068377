using System;
using System.IO;
using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming;
using Telvonex.MediaStreaming.MediaExceptions;

namespace AcsCore.MediaFileFormat
{
    /// <summary>
    /// Writes media frames to a recording media file (.acsm): the format version as a 32-bit value,
    /// written with the first frame, then the frames as the media file format handler stores them.
    /// </summary>
    public class MediaFormatWriter : FormatWriter, IMediaFormatWriter
    {
        private readonly IMediaFileFormatHandler mediaFileFormatHandler;

        public MediaFormatWriter(IMediaFileFormatHandler mediaFileFormatHandler, BinaryWriter writer)
            : base(writer)
        {
            Parameter.RequiresNotNull(mediaFileFormatHandler, nameof(mediaFileFormatHandler));
            Parameter.RequiresNotNull(writer, nameof(writer));

            this.mediaFileFormatHandler = mediaFileFormatHandler;
        }

        public DateTime LastMediaFrameStartTime { get; private set; }

        public long CurrentPosition { get; private set; }

        /// <summary>
        /// Returns the offset of the frame in the file, the value the index keeps for it.
        /// </summary>
        public long AddMediaFrame(MediaFrame mediaFrame)
        {
            Parameter.RequiresNotNull(mediaFrame, nameof(mediaFrame));

            if (CurrentPosition == 0)
            {
                try
                {
                    Writer.Write((uint)mediaFileFormatHandler.CurrentVersion);
                }
                catch (IOException e)
                {
                    throw new WriteMediaException("Could not write version number.", e);
                }
                catch (UnauthorizedAccessException e)
                {
                    throw new UnauthorizedAccessMediaException("Could not write version number.", e);
                }

                CurrentPosition += sizeof(uint);
            }

            var startPosition = CurrentPosition;
            var storedMediaFrame = mediaFileFormatHandler.ToStoredMediaFrame(mediaFrame);
            CurrentPosition += mediaFileFormatHandler.WriteFrame(storedMediaFrame, Writer);
            LastMediaFrameStartTime = mediaFrame.StartTime;

            return startPosition;
        }
    }
}
