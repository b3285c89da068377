namespace Telvonex.Onvif
{
    using System;

    using Telvonex.Core;
    using Telvonex.Core.Text;

    using CA.Core.Text;

    /// <summary>
    /// Base class for expected exceptions that might occur during <c>Onvif</c> communication.
    /// </summary>
    public class OnvifException : Exception
    {
        /// <summary>
        /// Initializes a new <see cref="OnvifException"/> instance with the
        /// specified <paramref name="message"/> and <paramref name="args"/> to use when formatting
        /// the <see cref="Exception.Message"/> and with no inner <see cref="Exception"/>.
        /// </summary>
        /// <param name="message">
        /// The message format to use when creating the final
        /// <see cref="Exception.Message"/>.
        /// </param>
        /// <param name="args">
        /// The arguments to use when creating the final <see cref="Exception.Message"/>.
        /// </param>
        public OnvifException(
            string message,
            params object[] args)
            : base(
                Format.Text(message, args))
        {
            // No-op
        }

        /// <summary>
        /// Initializes a new <see cref="OnvifException"/> instance with the specified
        /// <see cref="Exception"/> <paramref name="innerException"/> giving rise to the
        /// <see cref="OnvifException"/> and the specified <paramref name="message"/> and
        /// <paramref name="args"/> to use when formatting the <see cref="Exception.Message"/>.
        /// </summary>
        /// <param name="innerException">
        /// The <see cref="Exception"/> that caused the initial
        /// <see cref="OnvifException"/> to be thrown.
        /// </param>
        /// <param name="message">
        /// The message format to use when creating the final
        /// <see cref="Exception.Message"/>.
        /// </param>
        /// <param name="args">
        /// The arguments to use when creating the final <see cref="Exception.Message"/>.
        /// </param>
        public OnvifException(
            Exception innerException,
            string message,
            params object[] args)
            : base(
                Format.Text(message, args),
                innerException)
        {
            // No-op
        }
    }
}
