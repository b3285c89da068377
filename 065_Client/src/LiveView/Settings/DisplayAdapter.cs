using System;
using System.Xml.Serialization;

namespace Client.LiveView.Settings
{
    /// <summary>
    /// Defines a class for handling display adapters.
    /// </summary>
    [Serializable]
    public class DisplayAdapter : IEquatable<DisplayAdapter>
    {
        /// <summary>
        /// Get the description of the display adapter.
        /// </summary>
        [XmlElement("Description")]
        public string Description { get; set; }

        /// <summary>
        /// Gets unique device ID.
        /// </summary>
        [XmlElement("DeviceId")]
        public uint DeviceId { get; set; }

        /// <summary>
        /// Gets the device index.
        /// First card is 0, second card is 1 and so on.
        /// </summary>
        [XmlElement("DeviceIndex")]
        public uint DeviceIndex { get; set; }

        /// <summary>
        /// Compares whether this is equal to other
        /// </summary>
        /// <param name="other">The value being compared</param>
        /// <returns>Whether the compared object is equal</returns>
        public bool Equals(DisplayAdapter other)
        {
            // Description is ignored, so two adapters with the same ID and index are equal.
            return other != null && this.DeviceId == other.DeviceId && this.DeviceIndex == other.DeviceIndex;
        }

        /// <summary>
        /// Determines whether the specified <see cref="Object"/> is equal to the current <see cref="DisplayAdapter"/>.
        /// </summary>
        /// <param name="obj">The compares value</param>
        /// <returns>Whether the compared value is equal to the current <see cref="DisplayAdapter"/></returns>
        public override bool Equals(object obj)
        {
            return this.Equals(obj as DisplayAdapter);
        }

        /// <summary>
        /// Gets the hash code.
        /// </summary>
        /// <returns>The corresponding hash code for the given <see cref="DisplayAdapter"/></returns>
        public override int GetHashCode()
        {
            // Uses only DeviceId, which keeps equal adapters at equal hash codes because Equals
            // also compares it.
            return (int)DeviceId;
        }
    }
}
