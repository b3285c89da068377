/*
 * Pairs what a camera's image settings allow (Capabilities) with their current values (Settings),
 * so both travel in one message.
 */
namespace WindowsClientApi.Video.ImageConfiguration
{
    using WindowsClientApi.Common;
    using System.Runtime.Serialization;
    
    [DataContract]
    public class ImageConfigurationDto : Dto
    {
        [DataMember]
        public ImageCapabilitiesDto Capabilities { get; set; }

        [DataMember]
        public ImageSettingsDto Settings { get; set; }
    }
}
