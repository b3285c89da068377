/*
 * Describes one TCP connection, either opened from an accepted client with an https flag and
 * certificate or dialed out from host details with a certificate validation callback. It is then
 * read and written synchronously or asynchronously.
 */
namespace AcsCore.TcpConnection
{
    using System;
    using System.Net.Security;
    using System.Net.Sockets;
    using System.Security.Cryptography.X509Certificates;
    using System.Threading.Tasks;

    public interface ITcpConnection
    {
        Guid Id { get; }

        Guid GroupId { get; }

        string LogId { get; }

        bool Connected { get; }

        int ReadTimeout { get; set; }

        void SetConnectionId(Guid connectionId);

        void SetGroupId(Guid groupId);

        void Open(TcpClient client, bool isHttps, X509Certificate2 certificate);

        void Open(HostConnectionInfo hostConnectionInfo, RemoteCertificateValidationCallback certificateValidationCallback);

        void Close();

        int Read(byte[] buffer, int offset, int count);

        Task<int> ReadAsync(byte[] buffer, int offset, int count);

        void Write(byte[] buffer, int offset, int count);

        Task WriteAsync(byte[] buffer, int offset, int count);
    }
}
