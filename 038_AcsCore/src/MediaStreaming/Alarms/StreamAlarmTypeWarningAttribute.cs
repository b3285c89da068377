namespace AcsCore.MediaStreaming.Alarms
{
    using System;

    /// <summary>
    /// Link 'stream alarm type' with a specific warning message.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class StreamAlarmTypeWarningAttribute : Attribute
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public StreamAlarmTypeWarningAttribute()
        { }
    }
}
