/*
 * Pairs a SupportedAcapDto version with a configuration string for motion detection; both are set
 * once in the constructor and sent as data members.
 */
using System;
using System.Runtime.Serialization;
using WindowsClientApi.DeviceHandling.Acap;

namespace WindowsClientApi.DeviceHandling.DeviceConfiguration.MotionDetection
{
   [DataContract]
    public class AcapVmdDto
    {
        public AcapVmdDto(SupportedAcapDto vmdVersion, string configuration)
        {
            VmdVersion = vmdVersion;
            Configuration = configuration;
        }

        [DataMember]
        public SupportedAcapDto VmdVersion { get; private set; }

        /// <summary>
        /// The configuration is kept as opaque text; nothing here parses or checks it.
        /// </summary>
        [DataMember]
        public String Configuration { get; private set; }
    }
}
