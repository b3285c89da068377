namespace AcsCore.AsfExport
{
    using System;

    using Telvonex.MediaStreaming;

    /// <summary>
    /// Raised when the ASF writer rejects a frame or cannot start or write the file. COM errors are
    /// wrapped as the inner exception.
    /// </summary>
    public class AsfWriteException : MediaException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AsfWriteException"/> class. 
        /// </summary>
        /// <param name="message">The error message. </param>
        public AsfWriteException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AsfWriteException"/> class. 
        /// </summary>
        /// <param name="errorMessage">The error message. </param>
        /// <param name="innerException">The inner exception. </param>
        public AsfWriteException(string errorMessage, Exception innerException)
            : base(errorMessage, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AsfWriteException"/> class. 
        /// </summary>
        /// <param name="format">The error message. </param>
        /// <param name="args">The error message args</param>
        public AsfWriteException(string format, params object[] args)
            : base(format, args)
        {
        }
    }
}
