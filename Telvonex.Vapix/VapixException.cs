using System;

namespace Telvonex.Vapix
{
    /// <summary>
    /// A device request failed or the device answered with an error.
    /// </summary>
    public class VapixException : Exception
    {
        public VapixException(string message)
            : base(message)
        {
        }

        public VapixException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
