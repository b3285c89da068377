namespace Telvonex.Firmware.FirmwareInfo
{
    using System;
    using System.Runtime.Serialization;
    using System.Security.Permissions;

    using Telvonex.Core.Contracts;

    /// <summary>
    /// Class for firmware file does not have any recognized/interpretable content.
    /// </summary>
    [Serializable]
    public class UnrecognizedFormatException : FirmwareException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UnrecognizedFormatException"/> class.
        /// </summary>
        /// <param name="message">
        /// Message describing the issue of the exception
        /// </param>
        public UnrecognizedFormatException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UnrecognizedFormatException"/> class.
        /// </summary>
        /// <param name="message">
        /// Message describing the issue that has happened
        /// </param>
        /// <param name="innerException">
        /// The exception that is the underlying cause of the unrecognized format exception
        /// </param>
        public UnrecognizedFormatException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UnrecognizedFormatException"/> class.
        /// </summary>
        /// <param name="info">The object with serialized data.</param>
        /// <param name="context">The contextual information about the source or destination.</param>
        protected UnrecognizedFormatException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Guards direct calls; the base constructor runs first.
            Parameter.RequiresNotNull(info, nameof(info));
        }

        /// <summary>
        /// Populates a <see cref="SerializationInfo"/> with the data needed to serialize the target object.
        /// </summary>
        /// <param name="info">The <see cref="SerializationInfo"/> to 	populate with data.</param>
        /// <param name="context">The destination for this serialization.</param>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            Parameter.RequiresNotNull(info, nameof(info));
            // This type adds no fields, so the base data is all that is written.
            base.GetObjectData(info, context);
        }
    }
}
