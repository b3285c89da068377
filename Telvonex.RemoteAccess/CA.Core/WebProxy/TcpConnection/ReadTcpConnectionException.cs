using System;

namespace CA.Core.WebProxy.TcpConnection
{
    /// <summary>
    /// The connection can't be read any more (closed by the other side or broken).
    /// </summary>
    public class ReadTcpConnectionException : Exception
    {
        public ReadTcpConnectionException(string message, Exception innerException = null)
            : base(message, innerException)
        {
        }
    }
}
