using System;
using System.IO;
using Telvonex.MediaStreaming.MediaExceptions;

namespace AcsCore.MediaFileFormat
{
    /// <summary>
    /// Base of the recording file writers (media, index, metadata): holds the binary writer of the
    /// file and flushes it.
    /// </summary>
    public abstract class FormatWriter
    {
        protected FormatWriter(BinaryWriter writer)
        {
            Writer = writer;
        }

        protected BinaryWriter Writer { get; }

        public void Flush()
        {
            try
            {
                Writer.Flush();
            }
            catch (IOException e)
            {
                throw new WriteMediaException("Could not flush file.", e);
            }
            catch (UnauthorizedAccessException e)
            {
                throw new UnauthorizedAccessMediaException("Could not flush file.", e);
            }
        }
    }
}
