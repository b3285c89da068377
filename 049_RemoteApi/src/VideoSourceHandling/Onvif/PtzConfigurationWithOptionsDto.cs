using System.Runtime.Serialization;

namespace WindowsClientApi.VideoSourceHandling.Onvif
{
    /// <summary>
    /// A camera's ONVIF PTZ configuration together with the options it may be set to.
    /// </summary>
    [DataContract]
    public class PtzConfigurationWithOptionsDto
    {
        public PtzConfigurationWithOptionsDto(PtzConfigurationDto ptzConfiguration, PtzConfigurationOptionsDto ptzConfigurationOptions)
        {
            PtzConfiguration = ptzConfiguration;
            PtzConfigurationOptions = ptzConfigurationOptions;
        }

        [DataMember]
        public PtzConfigurationDto PtzConfiguration { get; private set; }

        [DataMember]
        public PtzConfigurationOptionsDto PtzConfigurationOptions { get; private set; }
    }
}
