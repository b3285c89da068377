using System;

namespace Client.Management.Acap.Private.UI
{
    /// <summary>
    /// Raised when a local ACAP package can't be parsed; the reason is the inner exception.
    /// </summary>
    [Serializable]
    internal class AcapFileParseException : Exception
    {
        public AcapFileParseException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
