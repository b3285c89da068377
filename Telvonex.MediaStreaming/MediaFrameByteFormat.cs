using System;
using System.IO;
using Telvonex.Core.Contracts;

namespace Telvonex.MediaStreaming
{
    /// <summary>
    /// The media frame record of the product's media files (version 3), used as is on stream connections:
    /// format (uint), sync point (bool), start time (DateTime.ToBinary, long), checksum (uint), data length (int),
    /// then the data; little-endian, so a 1000-byte frame takes 1021 bytes.
    /// </summary>
    public class MediaFrameByteFormat : IMediaFrameByteFormat
    {
        public const int HeaderLength = sizeof(uint) + sizeof(bool) + sizeof(long) + sizeof(uint) + sizeof(int);

        /// <summary>
        /// 100 MiB, the limit of the media file format.
        /// </summary>
        public const int MaxDataLength = 104857600;

        public byte[] GetBytes(MediaFrame mediaFrame)
        {
            Parameter.RequiresNotNull(mediaFrame, nameof(mediaFrame));

            var data = mediaFrame.GetData();
            using (var stream = new MemoryStream(HeaderLength + data.Length))
            using (var writer = new BinaryWriter(stream))
            {
                writer.Write((uint)mediaFrame.MajorFormat);
                writer.Write(mediaFrame.IsSyncPoint);
                writer.Write(mediaFrame.StartTime.ToBinary());
                writer.Write(CalculateChecksum(data.Length, mediaFrame.StartTime.Ticks));
                writer.Write(data.Length);
                writer.Write(data);
                writer.Flush();
                return stream.ToArray();
            }
        }

        /// <summary>
        /// The media files' simple checksum (AcsCore's SimpleChecksumDigitalSignature, which builds on this assembly):
        /// the four bytes of the data length, then the low four bytes of the start time ticks, lowest first, each
        /// ORed into the shifted value and XORed with the previous checksum.
        /// </summary>
        private static uint CalculateChecksum(int dataLength, long startTimeTicks)
        {
            uint checksum = 0;
            var length = (uint)dataLength;
            for (var i = 0; i < 4; i++)
            {
                var position = i * 8;
                checksum = ((checksum << 1) | ((length & (uint)(255 << position)) >> position)) ^ checksum;
            }

            for (var i = 0; i < 4; i++)
            {
                var position = i * 8;
                checksum = ((checksum << 1) | ((uint)(startTimeTicks & (255 << position)) >> position)) ^ checksum;
            }

            return checksum;
        }
    }
}
