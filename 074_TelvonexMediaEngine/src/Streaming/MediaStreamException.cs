/*
 * Wraps stream failures in one exception type that carries an error category and an HRESULT. It is
 * built either from a message plus an inner exception, or from a DirectShowErrorInfo whose
 * message, exception, HRESULT and category are copied over. ToString puts the category and HRESULT
 * in front of the base exception text.
 */
using System;
using System.Globalization;
using Telvonex.MediaEngine.Streaming.Data;
using MediaEngine_Intermediate_DirectShow;

namespace Telvonex.MediaEngine.Streaming
{
    /// <summary>
    /// Exception type for all errors relating to a running stream.
    /// </summary>
    public class MediaStreamException : Exception
    {
        internal MediaStreamException(string message, Exception innerException) : base(message, innerException)
        {
            Category = MediaStreamErrorCategory.Undefined;

            // The HRESULT is taken from the inner exception, or 0 when there is none, while the
            // category stays Undefined.
            HResult = innerException?.HResult ?? 0;
        }

        internal MediaStreamException(DirectShowErrorInfo info) : base(info.Message, info.Exception)
        {
            HResult = info.HResult;

            // The cast works by numeric value, so each category value in the info maps to the
            // MediaStreamErrorCategory member with the same number.
            Category = (MediaStreamErrorCategory) info.Category;
        }

        /// <summary>
        /// The error category provided with this exception.
        /// </summary>
        public MediaStreamErrorCategory Category { get; }

        public override string ToString()
        {
            var exception = base.ToString();
            // The format is invariant, and the base text includes the message, the stack trace and
            // the inner exceptions. For example, this gives "Category: Undefined\nHRESULT:
            // 0\nException: ...".
            return string.Format(CultureInfo.InvariantCulture, "Category: {0}\nHRESULT: {1}\nException: {2}", Category, HResult, exception);
        }
    }
}
