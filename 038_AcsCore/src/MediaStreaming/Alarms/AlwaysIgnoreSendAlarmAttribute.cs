namespace AcsCore.MediaStreaming.Alarms
{
    using System;

    /// <summary>
    /// A 'stream alarm type' with this attribute makes
    /// sure the alarm handler will not send alarms of this type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class AlwaysIgnoreSendAlarmAttribute : Attribute
    {
    }
}
