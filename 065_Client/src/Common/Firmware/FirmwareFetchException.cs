/*
 * Internal exception that only passes a message and an inner cause to Exception.
 */
using System;

namespace Client.Common.Firmware
{
    internal class FirmwareFetchException : Exception
    {
        public FirmwareFetchException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
