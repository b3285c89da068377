/*
 * Exception type for failures while reading firmware files; the reader wraps I/O, invalid-data and
 * access errors in it, and UnrecognizedFormatException derives from it.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Client.Management.Firmware.FirmwareFileParser
{
    [Serializable]
    public class FirmwareException : Exception
    {
        public FirmwareException()
        {
        }

        public FirmwareException(string message)
            : base(message)
        {
        }

        public FirmwareException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Needed so serialized instances can be rebuilt during deserialization.
        /// </summary>
        protected FirmwareException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
