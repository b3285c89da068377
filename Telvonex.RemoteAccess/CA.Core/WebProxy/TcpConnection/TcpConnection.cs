using System;
using System.IO;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace CA.Core.WebProxy.TcpConnection
{
    /// <summary>
    /// A browser connection over a stream (TLS over the accepted socket): each read gives the bytes that arrived.
    /// </summary>
    public sealed class TcpConnection : ITcpConnection
    {
        private const int BufferSize = 64 * 1024;

        private readonly TcpClient client;
        private readonly Stream stream;
        private volatile bool closed;

        public TcpConnection(ProxyConnectionId proxyConnectionId, TcpClient client, Stream stream)
        {
            ProxyConnectionId = proxyConnectionId;
            this.client = client;
            this.stream = stream;
        }

        public ProxyConnectionId ProxyConnectionId { get; }

        public bool Connected => !closed && client.Connected;

        public async Task<byte[]> ReadAsync()
        {
            var buffer = new byte[BufferSize];
            int count;
            try
            {
                count = await stream.ReadAsync(buffer, 0, buffer.Length).ConfigureAwait(false);
            }
            catch (Exception exception) when (exception is IOException || exception is ObjectDisposedException)
            {
                throw new ReadTcpConnectionException($"Reading {ProxyConnectionId} failed", exception);
            }

            if (count == 0)
            {
                throw new ReadTcpConnectionException($"{ProxyConnectionId} was closed");
            }

            var data = new byte[count];
            Array.Copy(buffer, data, count);
            return data;
        }

        public void Write(byte[] data)
        {
            stream.Write(data, 0, data.Length);
            stream.Flush();
        }

        public void Close()
        {
            closed = true;
            stream.Dispose();
            client.Close();
        }
    }
}
