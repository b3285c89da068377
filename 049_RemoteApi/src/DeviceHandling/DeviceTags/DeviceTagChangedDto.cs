using WindowsClientApi.Common;
using System.Runtime.Serialization;

namespace WindowsClientApi.DeviceHandling.DeviceTags
{
    /// <summary>
    /// Tag change package. Changes about which tag was changed and the kind of change made to it.
    /// </summary>
    [DataContract]
    public class DeviceTagChangedDto
    {
        /// <summary>
        /// Specifies the tag that the changes should apply to
        /// </summary>
        [DataMember]
        public DeviceTagDto DeviceTag { get; private set; }

        /// <summary>
        /// Specifies whether the tag was removed added or changed
        /// </summary>
        [DataMember]
        public DatabaseModification Modification { get; private set; }

        /// <summary>
        /// Creates an instance of the <see cref="DeviceTagChangedDto"/> that indicates a tag change 
        /// has occured. It is possible to indicate whether a tag was added, removed, or changed.
        /// </summary>
        /// <param name="deviceTag">The tag dto that indicates the tag data </param>
        /// <param name="status">The kind of modification that has occured</param>
        public DeviceTagChangedDto(DeviceTagDto deviceTag, DatabaseModification status)
        {
            // The tag and the kind of change travel as one unit, so a receiver can apply a list of
            // these in order.
            DeviceTag = deviceTag;
            Modification = status;
        }
    }
}
