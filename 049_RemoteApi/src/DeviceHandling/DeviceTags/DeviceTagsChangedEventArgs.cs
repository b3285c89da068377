using WindowsClientApi.Common;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace WindowsClientApi.DeviceHandling.DeviceTags
{
    /// <summary>
    /// Event arguments for tag change events
    /// </summary>
    [DataContract]
    public class DeviceTagsChangedEventArgs : ServerEventArgs
    {
        /// <summary>
        /// Gets a list of individual tag changes.
        /// </summary>
        [DataMember]
        public IList<DeviceTagChangedDto> Changes { get; private set; }

        /// <summary>
        /// Creates an instance of <see cref="DeviceTagsChangedEventArgs"/> that indicates to the 
        /// client that some tag modifications have ocurred.
        /// </summary>
        /// <param name="changes">A list of changes to the tagged devices.</param>
        public DeviceTagsChangedEventArgs(IList<DeviceTagChangedDto> changes)
        {
            // The list is stored as given, without a copy or a null check.
            Changes = changes;
        }
    }
}
