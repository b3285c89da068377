using Telvonex.MediaStreaming;
using System;

namespace AcsCore.MediaStreaming.Alarms
{
    /// <summary>
    /// Indicates that this streaming event type should be treated as a warning.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class StreamingEventTypeWarningAttribute : Attribute
    {
    }
}
