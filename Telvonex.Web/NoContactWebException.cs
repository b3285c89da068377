using System;

namespace Telvonex.Web
{
    /// <summary>
    /// A web service of the vendor could not be reached.
    /// </summary>
    public class NoContactWebException : TelvonexWebException
    {
        public NoContactWebException(string message) : base(message)
        {
        }

        public NoContactWebException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
