using System;

namespace AcsCore.MediaStreaming.Alarms
{
    /// <summary>
    /// Describes the resource associated with a streaming event type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class StreamingEventTypeResourceAttribute : Attribute
    {
        /// <summary>
        /// Creates an instance of the streaming resource attribute.
        /// </summary>
        public StreamingEventTypeResourceAttribute(string resourceName)
        {
            ResourceName = resourceName;
        }

        /// <summary>
        /// The resource name associated with the streaming event type.
        /// </summary>
        public string ResourceName { get; }

        /// <summary>
        /// Gets the associated resource string.
        /// </summary>
        public string GetResourceString()
        {
            // Returns null when the resource name is not found.
            return Properties.Resources.ResourceManager.GetString(ResourceName, Properties.Resources.Culture);
        }
    }
}
