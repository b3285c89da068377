/*
 * Attaches a MediaException subtype to a StreamAlarmType field so that GetStreamAlarmType can map
 * an exception back to its alarm type. The constructor rejects null and MediaException itself,
 * since IsSubclassOf excludes the base type.
 */
namespace AcsCore.MediaStreaming.Alarms
{
    using System;
    using Telvonex.Core.Contracts;
    using Telvonex.MediaStreaming;

    /// <summary>
    /// Link 'stream alarm type' with a media exception.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class StreamAlarmTypeExceptionAttribute : Attribute
    {
        public StreamAlarmTypeExceptionAttribute(Type exceptionType)
        {
            Parameter.RequiresNotNull(exceptionType);
            Parameter.Requires(exceptionType.IsSubclassOf(typeof(MediaException)));

            this.ExceptionType = exceptionType;
        }

        public Type ExceptionType { get; }
    }
}
