using System;

namespace AcsCore.MediaStreaming.Alarms
{
    /// <summary>
    /// Indicates that the event causing the streaming alarm skips the ExtendedMessage property.
    /// Used when sending an alarm to the cloud.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SkipExtendedMessageAttribute : Attribute
    {
    }
}
