namespace Telvonex.Onvif
{
    using System;

    /// <summary>
    /// Exception due to authentication or authorization failure in a call to the camera (server).
    /// </summary>
    public class UnauthorizedException : OnvifException
    {
        /// <summary>
        /// Initializes a new <see cref="UnauthorizedException"/> instance with no inner
        /// <see cref="Exception"/> and the specified <paramref name="messageFormat"/> and
        /// <paramref name="args"/> to use when formatting the <see cref="Exception.Message"/>.
        /// </summary>
        /// <param name="messageFormat">
        /// The format string for the message.
        /// </param>
        /// <param name="args">
        /// The arguments to substitute for references in the format string.
        /// </param>
        public UnauthorizedException(
            string messageFormat,
            params object[] args)
            : base(
                messageFormat,
                args)
        {
            // No-op
        }

        /// <summary>
        /// Initializes a new <see cref="UnauthorizedException"/> instance with the
        /// specified <see cref="Exception"/> <paramref name="innerException"/> giving rise to the
        /// <see cref="UnauthorizedException"/> and the specified <paramref name="messageFormat"/>
        /// and <paramref name="args"/> to use when formatting the <see cref="Exception.Message"/>.
        /// </summary>
        /// <param name="innerException">
        /// The <see cref="Exception"/> that caused the initial
        /// <see cref="UnauthorizedException"/> to be thrown.
        /// </param>
        /// <param name="messageFormat">
        /// The format string for the message.
        /// </param>
        /// <param name="args">
        /// The arguments to substitute for references in the format string.
        /// </param>
        public UnauthorizedException(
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
