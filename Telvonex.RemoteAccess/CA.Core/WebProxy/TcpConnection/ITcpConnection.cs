using System.Threading.Tasks;

namespace CA.Core.WebProxy.TcpConnection
{
    /// <summary>
    /// A browser's connection to a proxy endpoint.
    /// </summary>
    public interface ITcpConnection
    {
        ProxyConnectionId ProxyConnectionId { get; }

        bool Connected { get; }

        /// <exception cref="ReadTcpConnectionException">The connection can't be read any more.</exception>
        Task<byte[]> ReadAsync();

        void Write(byte[] data);

        void Close();
    }
}
