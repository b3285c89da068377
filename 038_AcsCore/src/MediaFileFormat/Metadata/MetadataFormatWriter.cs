using System;
using Telvonex.MediaStreaming;
using System.IO;
using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming.MediaExceptions;

namespace AcsCore.MediaFileFormat.Metadata
{
    /// <summary>
    /// Metadata format writer.
    /// </summary>
    public class MetadataFormatWriter : FormatWriter, IMetadataFormatWriter
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="writer">the write stream.</param>
        public MetadataFormatWriter(BinaryWriter writer)
            : base(writer)
        {
            Parameter.RequiresNotNull(writer, nameof(writer));

            long position;

            try
            {
                position = writer.BaseStream.Position;
            }
            catch (IOException e)
            {
                throw new WriteMediaException("Stream position could not be read.", e);
            }
            catch (UnauthorizedAccessException e)
            {
                throw new UnauthorizedAccessMediaException("Stream position could not be read.", e);
            }

            // The version header is written at offset zero and counted as four bytes in
            // CurrentPosition, so the stream must start empty.
            if (position != 0)
            {
                throw new ArgumentException("Position of base stream must be 0.", nameof(writer));
            }

            var temp = MetadataFileFormatHandler.CurrentVersion;

            Asserter.Requires(true); //Only one version at the moment
        }

        /// <summary>
        /// The start time of the latest added media frame.
        /// </summary>
        public DateTime LastMediaFrameStartTime { get; private set; }

        /// <summary>
        /// The position after the latest media frame. This is the position where the next
        /// media frame will be positioned.
        /// </summary>
        public long CurrentPosition { get; private set; }

        /// <summary>
        /// Writes an application metadata to file.
        /// </summary>
        /// <param name="mediaFrame">The media frame.</param>
        /// <returns>The start position of the frame.</returns>
        public long AddMetadataFrame(MediaFrame mediaFrame)
        {
            // The version header is written lazily with the first frame, so a file that never gets
            // a frame stays empty.
            if (CurrentPosition == 0)
            {
                try
                {
                    Writer.Write(MetadataFileFormatHandler.CurrentVersion);
                    Writer!.Flush();
                }
                catch (IOException e)
                {
                    throw new WriteMediaException("Could not write version number.", e);
                }

                CurrentPosition += 4;
            }

            var startPosition = CurrentPosition;
            LastMediaFrameStartTime = mediaFrame.StartTime;
            CurrentPosition += MetadataFileFormatHandler.WriteMetadataFrame(mediaFrame, Writer!);

            // The returned offset counts the four-byte header. For example, the first frame starts
            // at 4.
            return startPosition;
        }

        private void RaiseEvent<T>(EventHandler<T> handler, T e) where T : EventArgs
        {
            handler?.Invoke(this, e);
        }
    }
}
