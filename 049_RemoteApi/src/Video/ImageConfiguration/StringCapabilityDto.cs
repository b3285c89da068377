/*
 * Describes a free-text setting, bounded only by MaxLength, plus the inherited support flags.
 */
namespace WindowsClientApi.Video.ImageConfiguration
{
    using WindowsClientApi.Common;
    using System.Runtime.Serialization;
    
    [DataContract]
    public class StringCapabilityDto : ImageCapabilityDto
    {
        [DataMember]
        public int MaxLength { get; set; }
    }
}
