using System;
using System.Runtime.Serialization;

namespace Client.Recording.WorkspaceRecordings.SmartSearch.Private
{
    /// <summary>
    /// SmartSearchException
    /// </summary>
    [Serializable]
    public class SmartSearchException : Exception
    {
        /// <summary>
        /// Constructor: SmartSearchException
        /// </summary>
        public SmartSearchException()
        {
        }

        /// <summary>
        /// Constructor: SmartSearchException
        /// </summary>
        /// <param name="message">message</param>
        public SmartSearchException(string message) : base(message)
        {
        }

        /// <summary>
        /// Constructor: SmartSearchException
        /// </summary>
        /// <param name="message">message</param>
        /// <param name="inner">inner</param>
        public SmartSearchException(string message, Exception inner) : base(message, inner)
        {
        }

        /// <summary>
        /// Constructor: SmartSearchException
        /// </summary>
        /// <param name="info">info</param>
        /// <param name="context">context</param>
        protected SmartSearchException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
