#region

using System;
using System.Runtime.Serialization;

#endregion

namespace Client.Common.Cache.Private
{
    /// <summary>
    /// Exception thrown when requested cache is not found.
    /// </summary>
    [Serializable]
    public class CacheNotFoundException : Exception
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public CacheNotFoundException()
        {
        }
        
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="message">Exception message.</param>
        public CacheNotFoundException(string message) : base(message)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="message">Exception message.</param>
        /// <param name="innerException">Inner exception.</param>
        public CacheNotFoundException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="info">Serialization info objetc.</param>
        /// <param name="context">Streaming context.</param>
        protected CacheNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
