using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming;
using System;

namespace AcsCore.MediaStreaming.Alarms
{
    /// <summary>
    /// Indicates the exception that an alarm event type depend on
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class StreamingEventTypeExceptionAttribute : Attribute
    {
        /// <summary>
        /// Creates an instance of the streaming event type exception attribute 
        /// </summary>
        public StreamingEventTypeExceptionAttribute(Type exceptionType)
        {
            // The type must derive strictly from MediaException. Passing MediaException itself
            // fails this check.
            Parameter.RequiresNotNull(exceptionType);
            Parameter.Requires(exceptionType.IsSubclassOf(typeof(MediaException)));

            ExceptionType = exceptionType;
        }

        /// <summary>
        /// The file writer exception type
        /// </summary>
        public Type ExceptionType { get; }
    }
}
