using System;
using System.Globalization;

namespace Telvonex.Core.Exceptions
{
    /// <summary>A server-side failure; the message may be a format string with arguments.</summary>
    public class ServerException : Exception
    {
        public ServerException(string message)
            : base(message)
        {
        }

        public ServerException(string format, params object[] args)
            : base(string.Format(CultureInfo.InvariantCulture, format, args))
        {
        }

        public ServerException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
