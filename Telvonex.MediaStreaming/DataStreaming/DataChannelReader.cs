using System;
using System.Threading;

namespace Telvonex.MediaStreaming.DataStreaming
{
    /// <summary>
    /// The source and input of a byte filter chain over a data channel: reads block on the channel until bytes come
    /// or the channel ends. EndStreaming cancels a blocked read (the chain then sees the end); AbortStreaming also
    /// closes the channel.
    /// </summary>
    public class DataChannelReader : ISourceFilter, IByteReadFilter
    {
        private const int DefaultReadSize = 8192;

        private readonly IExtendedDataChannel channel;
        private readonly CancellationTokenSource cts = new CancellationTokenSource();

        public DataChannelReader(IExtendedDataChannel channel)
        {
            this.channel = channel;
        }

        public void Start()
        {
        }

        public void EndStreaming()
        {
            cts.Cancel();
        }

        public void AbortStreaming()
        {
            cts.Cancel();
            channel.Dispose();
        }

        public int Read(byte[] buffer, int offset, int count)
        {
            if (cts.IsCancellationRequested)
            {
                return 0;
            }

            try
            {
                return channel.Read(buffer, offset, count, cts.Token);
            }
            catch (OperationCanceledException) when (cts.IsCancellationRequested)
            {
                return 0;
            }
        }

        /// <summary>Null when the channel has ended.</summary>
        public byte[] Read()
        {
            var buffer = new byte[DefaultReadSize];
            int count = Read(buffer, 0, buffer.Length);
            if (count <= 0)
            {
                return null;
            }

            if (count < buffer.Length)
            {
                Array.Resize(ref buffer, count);
            }

            return buffer;
        }
    }
}
