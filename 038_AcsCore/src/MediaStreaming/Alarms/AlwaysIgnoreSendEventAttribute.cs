using Telvonex.MediaStreaming;
using System;

namespace AcsCore.MediaStreaming.Alarms
{
    /// <summary>
    /// Indicates that the event causing the alarm should not be sent to the cloud.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class AlwaysIgnoreSendEventAttribute : Attribute
    {
    }
}
