// Stands in for the streaming engine's MP4/Matroska muxing (not to be had). The container written instead is a
// plain one of its own, documented here: the 8 ASCII bytes "TVXFRAME", a uint version (1), a 4-byte ASCII tag
// naming the container asked for ("MP4 " or "MKV "), a length-prefixed UTF-8 attribute text (empty when none),
// then every frame as the product's media file frame record (AcsCore.MediaFileFormat.MediaFileFormatHandler:
// format, sync point, start time, checksum, length, data), all little-endian.
using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

using AcsCore.MediaFileFormat;

using Telvonex.MediaStreaming;

namespace AcsCore.Export
{
    internal static class FrameContainerFile
    {
        public static async Task WriteAsync(
            string filePath, string containerTag, string attributeText,
            Func<IWriteFilter<MediaFrame>, CancellationToken, Task> downloadAction, CancellationToken ct)
        {
            using (var writer = new BinaryWriter(File.Create(filePath)))
            {
                writer.Write(Encoding.ASCII.GetBytes("TVXFRAME"));
                writer.Write(1u);
                writer.Write(Encoding.ASCII.GetBytes(containerTag));
                var attributes = Encoding.UTF8.GetBytes(attributeText ?? string.Empty);
                writer.Write(attributes.Length);
                writer.Write(attributes);

                await downloadAction(new FrameRecordWriter(writer), ct);
            }
        }

        /// <summary>
        /// Writes each frame that reaches it; the end-of-stream frame ends the file without being written.
        /// </summary>
        private sealed class FrameRecordWriter : IWriteFilter<MediaFrame>
        {
            private readonly BinaryWriter writer;

            public FrameRecordWriter(BinaryWriter writer)
            {
                this.writer = writer;
            }

            public void Start()
            {
            }

            public void Write(MediaFrame mediaItem)
            {
                if (mediaItem.MajorFormat == MajorFormat.EndOfStream)
                {
                    return;
                }

                MediaFileFormatHandler.WriteMediaFrame(mediaItem, writer);
            }

            public void Stop()
            {
                writer.Flush();
            }
        }
    }
}
