/*
 * Exception thrown by the TcpConnection Open methods when opening fails, with the underlying
 * failure kept as the inner exception.
 */
using System;

namespace AcsCore.TcpConnection
{
    public class OpenTcpConnectionException : Exception
    {
        public OpenTcpConnectionException()
        {
        }

        public OpenTcpConnectionException(string message)
            : base(message)
        {
        }

        public OpenTcpConnectionException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
