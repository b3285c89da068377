namespace AcsCore.MediaStreaming.Alarms
{
    using System;
    using Properties;

    /// <summary>
    /// Link 'stream alarm type' to extended message.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class StreamAlarmTypeResourceAttribute : Attribute
    {
        public StreamAlarmTypeResourceAttribute(string resourceName)
        {
            this.ResourceName = resourceName;
        }

        public string ResourceName { get; }

        /// <summary>
        /// Get the message stored in <see cref="Resources"/> via <see cref="ResourceName"/>
        /// </summary>
        /// <returns>The stored message.</returns>
        public string GetResourceString()
        {
            // Uses the resource culture, so the message follows the configured UI language; an
            // unknown name gives null.
            return Resources.ResourceManager.GetString(this.ResourceName, Resources.Culture);
        }
    }
}
