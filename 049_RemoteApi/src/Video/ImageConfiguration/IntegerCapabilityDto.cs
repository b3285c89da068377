/*
 * Describes a numeric image setting by its bounds, MinValue to MaxValue, and a MaxLength, besides
 * the inherited support flags.
 */
namespace WindowsClientApi.Video.ImageConfiguration
{
    using WindowsClientApi.Common;
    using System.Runtime.Serialization;
    
    [DataContract]
    public class IntegerCapabilityDto : ImageCapabilityDto
    {
        [DataMember]
        public int MinValue { get; set; }

        [DataMember]
        public int MaxValue { get; set; }

        [DataMember]
        public int MaxLength { get; set; }
    }
}
