/*
 * Rebuilds an index for an existing media stream by reading its frames in order and writing a
 * single index section. It adds one frame header per media frame, recording the frame's time,
 * format, sync flag, data length and starting offset.
 */
namespace AcsCore.MediaFileFormat
{
    using System.IO;
    using Telvonex.Core.Logging;
    using Telvonex.MediaStreaming;

    public class IndexGenerator
    {
        private readonly IMediaFileFormatHandler mediaFileFormatHandler;

        public IndexGenerator(IMediaFileFormatHandler mediaFileFormatHandler)
        {
            this.mediaFileFormatHandler = mediaFileFormatHandler;
        }

        public void CreateIndex(BinaryWriter indexWriter, BinaryReader mediaReader)
        {
            var indexWriterFormat = new IndexFormatWriter(indexWriter);
            var mediaReaderFormat = new MediaFormatReader(this.mediaFileFormatHandler, mediaReader);

            indexWriterFormat.StartSection();

            // The only exits are the two catch blocks: a MediaException from reading or from
            // AddFrame ends the loop, and the frames already added stay in the section that
            // CloseSection then finalizes.
            while (true)
            {
                // The position is taken before GetFrame consumes the frame, so Index points at the
                // frame's first byte in the media stream.
                var offset = mediaReaderFormat.Position;
                StoredMediaFrame frame;

                try
                {
                    frame = mediaReaderFormat.GetFrame();
                }
                catch (MediaException ex)
                {
                    Log.Warn("Could not read complete frame: {0}", ex);
                    break;
                }

                var indexFrame = new IndexFrameHeader
                {
                    Time = frame.Time,
                    MajorFormat = frame.MajorFormat,
                    IsSyncPoint = frame.IsSyncPoint,
                    MediaSize = (uint) frame.Data.Length,
                    Index = offset
                };

                try
                {
                    indexWriterFormat.AddFrame(indexFrame);
                }
                catch (MediaException ex)
                {
                    Log.Warn("Could not write index frame: {0}", ex);
                    break;
                }
            }

            indexWriterFormat.CloseSection();
        }
    }
}
