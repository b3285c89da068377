/*
 * Builds an index for an existing media file by reading its frames in order. For each frame it
 * records the time, format, sync flag, data length and the media file position where the frame
 * began. All frames go into one index section, opened before the loop and closed after it. The
 * loop stops at the first frame that cannot be read or indexed, and the section is still closed,
 * so the index covers the frames read before that point.
 */
using System;
using System.IO;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming;
using Telvonex.MediaStreaming.MediaExceptions;

namespace AcsCore.MediaFileFormat.Index
{
    public class IndexGenerator
    {
        private readonly IMediaFileFormatHandler mediaFileFormatHandler;

        public IndexGenerator(IMediaFileFormatHandler mediaFileFormatHandler)
        {
            this.mediaFileFormatHandler = mediaFileFormatHandler;
        }

        public void CreateIndex(BinaryWriter indexWriter, BinaryReader mediaReader)
        {
            var indexFormatWriter = new IndexFormatWriter(indexWriter);
            var mediaFormatReader = new MediaFormatReader(this.mediaFileFormatHandler, mediaReader);

            indexFormatWriter.StartSection();

            while (true)
            {
                // The position is taken before GetFrame moves past the frame, so Index points at
                // the frame's first byte.
                var mediaFramePosition = mediaFormatReader.Position;
                StoredMediaFrame storedFrame;
                try
                {
                    storedFrame = mediaFormatReader.GetFrame();
                }
                catch (MediaException e)
                {
                    // This exception indicates corrupt or incomplete data.
                    Log.Warn("Could not read complete frame: {0}", e);
                    // This break and the one below are the loop's only exits.
                    break;
                }

                var indexHeader = new IndexFrameHeader
                {
                    Time = storedFrame.Time,
                    MajorFormat = storedFrame.MajorFormat,
                    IsSyncPoint = storedFrame.IsSyncPoint,
                    MediaSize = (uint)storedFrame.Data.Length,
                    Index = mediaFramePosition
                };

                try
                {
                    indexFormatWriter.AddFrame(indexHeader);
                }
                catch (MediaException e)
                {
                    Log.Warn("Could not write index frame: {0}", e);
                    break;
                }
            }

            indexFormatWriter.CloseSection();
        }
    }
}
