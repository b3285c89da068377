/*
 * Base for every image capability: whether the setting is supported and whether it is read-only.
 * The KnownType list lets the data contract serializer carry the four subclasses wherever this
 * base type is declared.
 */
namespace WindowsClientApi.Video.ImageConfiguration
{
    using WindowsClientApi.Common;
    using System.Runtime.Serialization;
    
    [DataContract]
    [KnownType(typeof(BoolCapabilityDto))]
    [KnownType(typeof(IntegerCapabilityDto))]
    [KnownType(typeof(SelectableStringCapabilityDto))]
    [KnownType(typeof(StringCapabilityDto))]
    public class ImageCapabilityDto : Dto
    {
        [DataMember]
        public bool IsSupported { get; set; }

        [DataMember]
        public bool IsReadOnly { get; set; }
    }
}
