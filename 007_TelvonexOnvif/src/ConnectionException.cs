namespace Telvonex.Onvif
{
    using System;

    using Telvonex.Core;

    /// <summary>
    /// Exception due to the signalling between us and the camera failing.
    /// This means we failed to get a HTTP 401 response to our GetCapabilities request.
    /// </summary>
    public class ConnectionException : OnvifException
    {
        /// <summary>
        /// Initializes a new <see cref="ConnectionException"/> instance with no inner
        /// <see cref="Exception"/> and the specified <paramref name="messageFormat"/> and
        /// <paramref name="args"/> to use when formatting the <see cref="Exception.Message"/>.
        /// </summary>
        /// <param name="messageFormat">
        /// The format string for the message.
        /// </param>
        /// <param name="args">
        /// The arguments to substitute for references in the format string.
        /// </param>
        public ConnectionException(
            string messageFormat,
            params object[] args)
            : base(
                messageFormat,
                args)
        {
            // No-op
        }

        /// <summary>
        /// Initializes a new <see cref="ConnectionException"/> instance with the specified
        /// <see cref="Exception"/> <paramref name="innerException"/> giving rise to the
        /// <see cref="ConnectionException"/> and the specified <paramref name="messageFormat"/>
        /// and <paramref name="args"/> to use when formatting the <see cref="Exception.Message"/>.
        /// </summary>
        /// <param name="innerException">
        /// The <see cref="Exception"/> that caused the initial
        /// <see cref="ConnectionException"/> to be thrown.
        /// </param>
        /// <param name="messageFormat">
        /// The format string for the message.
        /// </param>
        /// <param name="args">
        /// The arguments to substitute for references in the format string.
        /// </param>
        public ConnectionException(
            Exception innerException,
            string messageFormat,
            params object[] args)
            : base(
                innerException,
                messageFormat,
                args)
        {
            // No-op
        }
    }
}
