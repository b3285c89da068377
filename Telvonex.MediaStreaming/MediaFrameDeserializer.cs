using System;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming.MediaExceptions;

namespace Telvonex.MediaStreaming
{
    /// <summary>
    /// Parses a byte stream of media frame records (<see cref="MediaFrameByteFormat"/>) back into media frames. The
    /// bytes may come in pieces of any size: a record split across writes is kept until its last byte arrives.
    /// End-of-stream frames in the stream are passed on like any other frame.
    /// </summary>
    public class MediaFrameDeserializer : IByteWriteFilter
    {
        private readonly ILog log = Log.Create();

        private byte[] pending = new byte[0];
        private int pendingCount;

        public IWriteFilter<MediaFrame> Output { get; set; }

        public void Start()
        {
            Asserter.Requires(Output != null, "Missing output filter.");
            pendingCount = 0;
            Output.Start();
        }

        /// <summary>
        /// Bytes of a record the stream ended inside are dropped.
        /// </summary>
        public void Stop()
        {
            if (pendingCount > 0)
            {
                log.Warn("Stream ended inside a media frame, dropping {0} bytes.", pendingCount);
                pendingCount = 0;
            }

            Output.Stop();
        }

        public void Write(byte[] mediaItem)
        {
            Write(mediaItem, mediaItem.Length);
        }

        public void Write(byte[] data, int count)
        {
            Append(data, count);

            var offset = 0;
            while (pendingCount - offset >= MediaFrameByteFormat.HeaderLength)
            {
                var dataLength = BitConverter.ToInt32(pending, offset + MediaFrameByteFormat.HeaderLength - sizeof(int));
                if (dataLength < 0 || dataLength > MediaFrameByteFormat.MaxDataLength)
                {
                    throw new ByteSerializationMediaException($"Found invalid frame length {dataLength}.");
                }

                if (pendingCount - offset < MediaFrameByteFormat.HeaderLength + dataLength)
                {
                    break;
                }

                var mediaFrame = ReadFrame(offset, dataLength);
                offset += MediaFrameByteFormat.HeaderLength + dataLength;
                Output.Write(mediaFrame);
            }

            pendingCount -= offset;
            Buffer.BlockCopy(pending, offset, pending, 0, pendingCount);
        }

        public FilterInfo GetFilterInfo()
        {
            return new FilterInfo(nameof(MediaFrameDeserializer), GetHashCode(), Output.GetFilterInfo());
        }

        private void Append(byte[] data, int count)
        {
            if (pendingCount + count > pending.Length)
            {
                var grown = new byte[Math.Max(pendingCount + count, pending.Length * 2)];
                Buffer.BlockCopy(pending, 0, grown, 0, pendingCount);
                pending = grown;
            }

            Buffer.BlockCopy(data, 0, pending, pendingCount, count);
            pendingCount += count;
        }

        private MediaFrame ReadFrame(int offset, int dataLength)
        {
            var majorFormat = (MajorFormat)BitConverter.ToUInt32(pending, offset);
            var isSyncPoint = pending[offset + 4] != 0;
            DateTime startTime;
            try
            {
                startTime = DateTime.FromBinary(BitConverter.ToInt64(pending, offset + 5));
            }
            catch (ArgumentException ex)
            {
                throw new ByteSerializationMediaException("Found invalid time stamp.", ex);
            }

            var data = new byte[dataLength];
            Buffer.BlockCopy(pending, offset + MediaFrameByteFormat.HeaderLength, data, 0, dataLength);
            return new MediaFrame(majorFormat, isSyncPoint, false, startTime, data);
        }
    }
}
