namespace Telvonex.Onvif
{
    using System;

    /// <summary>
    /// Thrown when the response of a request to an ONVIF camera indicates that it does not support
    /// the action.
    /// </summary>
    public class ActionNotSupportedException : OnvifResponseException
    {
        /// <summary>
        /// Initializes a new <see cref="ActionNotSupportedException"/> instance with the
        /// specified <see cref="Exception"/> <paramref name="innerException"/> giving rise to the
        /// <see cref="ActionNotSupportedException"/>.
        /// </summary>
        /// <param name="innerException">
        /// The <see cref="Exception"/> that caused the initial
        /// <see cref="ActionNotSupportedException"/> to be thrown.
        /// </param>
        public ActionNotSupportedException(Exception innerException)
            : base(innerException, "Action is not supported")
        {
        }
    }
}
