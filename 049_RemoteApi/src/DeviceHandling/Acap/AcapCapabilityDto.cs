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

        /// <summary>
        /// The capability of one device: whether it runs applications, its architecture and the applications it supports.
        /// </summary>
        public AcapCapabilityDto(IdDto deviceId, bool supportsAcaps, DeviceArchitectureDto architecture, IReadOnlyList<SupportedAcapDto> supportedAcaps)
            : base(deviceId.ServerId)
        {
            DeviceId = deviceId;
            SupportsAcaps = supportsAcaps;
            Architecture = architecture;
            SupportedAcaps = supportedAcaps;
        }

        [DataMember]
        public IdDto DeviceId { get; private set; }

        [DataMember]
        public bool SupportsAcaps { get; private set; }

        [DataMember]
        public DeviceArchitectureDto Architecture { get; private set; }

        [DataMember]
        public IReadOnlyList<SupportedAcapDto> SupportedAcaps { get; private set; }
    }
}
