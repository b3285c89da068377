using System;

namespace Telvonex.Web
{
    /// <summary>
    /// The web service answered with something the client can't read.
    /// </summary>
    public class TelvonexWebProtocolException : TelvonexWebException
    {
        public TelvonexWebProtocolException(string message) : base(message)
        {
        }

        public TelvonexWebProtocolException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
