namespace Telvonex.Onvif
{
    using System;

    using Telvonex.Core;

    /// <summary>
    /// Exception due to the camera (server) not sending a valid certificate.
    /// </summary>
    public class OnvifNoTrustException : OnvifException
    {
        /// <summary>
        /// Initializes a new <see cref="OnvifNoTrustException"/> instance with no inner
        /// <see cref="Exception"/> and the specified <paramref name="messageFormat"/> and
        /// <paramref name="args"/> to use when formatting the <see cref="Exception.Message"/>.
        /// </summary>
        /// <param name="messageFormat">
        /// The format string for the message.
        /// </param>
        /// <param name="args">
        /// The arguments to substitute for references in the format string.
        /// </param>
        public OnvifNoTrustException(
            string messageFormat,
            params object[] args)
            : base(
                messageFormat,
                args)
        {
            // No-op
        }

        /// <summary>
        /// Initializes a new <see cref="OnvifNoTrustException"/> instance with the
        /// specified <see cref="Exception"/> <paramref name="innerException"/> giving rise to the
        /// <see cref="OnvifNoTrustException"/> and the specified
        /// <paramref name="messageFormat"/> and <paramref name="args"/> to use when formatting the
        /// <see cref="Exception.Message"/>.
        /// </summary>
        /// <param name="innerException">
        /// The <see cref="Exception"/> that caused the initial
        /// <see cref="OnvifNoTrustException"/> to be thrown.
        /// </param>
        /// <param name="messageFormat">
        /// The format string for the message.
        /// </param>
        /// <param name="args">
        /// The arguments to substitute for references in the format string.
        /// </param>
        public OnvifNoTrustException(
            Exception innerException,
            string messageFormat,
            params object[] args)
            : base(
                innerException,
                messageFormat,
                args)
        {
        }
    }
}
