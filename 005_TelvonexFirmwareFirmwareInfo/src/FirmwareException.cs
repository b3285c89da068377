namespace Telvonex.Firmware.FirmwareInfo
{
    using System;
    using System.Runtime.Serialization;

    using Telvonex.Core.Contracts;

    /// <summary>
    /// Class for high level Firmware File exceptions.
    /// </summary>
    [Serializable]
    public class FirmwareException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FirmwareException"/> class.
        /// </summary>
        /// <param name="message">
        /// Message describing the issue of the exception
        /// </param>
        public FirmwareException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FirmwareException"/> class.
        /// </summary>
        /// <param name="message">
        /// Message describing the issue that has happened
        /// </param>
        /// <param name="innerException">
        /// The exception that is the underlying cause of the firmware exception
        /// </param>
        public FirmwareException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FirmwareException"/> class.
        /// </summary>
        /// <param name="info">The object with serialized data.</param>
        /// <param name="context">The contextual information about the source or destination.</param>
        protected FirmwareException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Only this constructor is checked here; the serialization base also reads from info,
            // so this check is a guard for direct calls.
            Parameter.RequiresNotNull(info, nameof(info));
        }
    }
}
