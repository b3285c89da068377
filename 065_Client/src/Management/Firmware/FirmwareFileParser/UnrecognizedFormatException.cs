/*
 * Signals that a stream does not look like firmware; as a FirmwareException it is caught with that
 * type, and FirmwareFileInfoReader lets it propagate unwrapped.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Client.Management.Firmware.FirmwareFileParser
{
    [Serializable]
    public class UnrecognizedFormatException : FirmwareException
    {
        public UnrecognizedFormatException(string message) : base(message)
        {
        }

        public UnrecognizedFormatException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected UnrecognizedFormatException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
        }
    }
}
