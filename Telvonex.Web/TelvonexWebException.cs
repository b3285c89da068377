using System;

namespace Telvonex.Web
{
    /// <summary>
    /// A web service of the vendor answered with an error.
    /// </summary>
    public class TelvonexWebException : Exception
    {
        public TelvonexWebException(string message) : base(message)
        {
        }

        public TelvonexWebException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
