/*
 * Describes an on/off image setting by the two strings standing for its false and true states,
 * plus the inherited support flags.
 */
namespace WindowsClientApi.Video.ImageConfiguration
{
    using WindowsClientApi.Common;
    using System.Runtime.Serialization;
    
    [DataContract]
    public class BoolCapabilityDto : ImageCapabilityDto
    {
        [DataMember]
        public string FalseValue { get; set; }

        [DataMember]
        public string TrueValue { get; set; }
    }
}
