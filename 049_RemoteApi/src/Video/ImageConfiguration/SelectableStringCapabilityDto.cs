/*
 * Describes a setting chosen from a list. Each SelectableStringDto pairs a raw Value with its
 * NiceValue.
 */
namespace WindowsClientApi.Video.ImageConfiguration
{
    using WindowsClientApi.Common;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    
    [DataContract]
    public class SelectableStringCapabilityDto : ImageCapabilityDto
    {
        [DataMember]
        public IEnumerable<SelectableStringDto> SelectableStrings { get; set; }
    }
}
