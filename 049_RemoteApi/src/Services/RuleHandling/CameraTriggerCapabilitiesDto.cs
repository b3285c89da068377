using System.Runtime.Serialization;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.Devices;
using WindowsClientApi.Video.Cameras;

namespace WindowsClientApi.Services.RuleHandling
{
    /// <summary>
    /// Specifies data for a camera trigger with motion detection capabilities
    /// </summary>
    [DataContract]
    public class CameraTriggerCapabilitiesDto : Dto
    {
        /// <summary>
        /// No constructor sets anything here. Camera and Device start null and every capability
        /// flag starts false until assigned.
        /// </summary>
        [DataMember]
        public MinimalCameraDto Camera { get; set; }

        [DataMember]
        public MinimalDeviceDto Device { get; set; }

        /// <summary>
        /// When it is false, all the following can be safely ignored
        /// </summary>
        [DataMember]
        public bool CanTriggerOnTampering { get; set; }

        [DataMember]
        public bool CanTriggerOnCrossLine { get; set; }

        [DataMember]
        public bool CanTriggerOnDeviceEvents { get; set; }
    }
}
