using System.Collections.Generic;
using System.Runtime.Serialization;

using WindowsClientApi.Common;

namespace WindowsClientApi.DeviceHandling.Acap
{
    /// <summary>
    /// Describes the Acap capability of the device.
    /// </summary>
    [DataContract]
    public class AcapCapabilityDto : Dto
    {
        /// <summary>
        /// The list is stored as passed, not copied, so later changes to the caller's list show
        /// through; it holds one item per device.
        /// </summary>
        public AcapCapabilityDto(IList<AcapCapabilityItem> acapCapabilities)
        {
            AcapCapabilities = acapCapabilities;
        }

        /// <summary>
        /// Capability information per device.
        /// </summary>
        [DataMember]
        public IList<AcapCapabilityItem> AcapCapabilities { get; private set; }
    }
}
