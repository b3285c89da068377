using WindowsClientApi.Common;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace WindowsClientApi.DeviceHandling.DeviceTags
{
    /// <summary>
    /// Data transfer object describing a tag removal for a number of devices.
    /// </summary>
    [DataContract]
    public class UntagDto : Dto
    {
        /// <summary>
        /// The id of the tag that is to be removed from the devices.
        /// </summary>
        [DataMember]
        public int TagId { get; private set; }

        /// <summary>
        /// The ids of the devices where the tag is to be removed.
        /// </summary>
        [DataMember]
        public IList<int> DeviceIds { get; private set; }

        /// <summary>
        /// Creates a new instance of <see cref="UntagDto"/> specifying the tag and the 
        /// devices where it is to be removed.
        /// </summary>
        public UntagDto(int tagId, IEnumerable<int> deviceIds, System.Guid serverId) : base(serverId)
        {
            TagId = tagId;
            // The device ids are copied into a new list, so later changes to the caller's sequence
            // do not affect this object. A null sequence throws before any value is set.
            DeviceIds = deviceIds.ToList();
        }
    }
}
