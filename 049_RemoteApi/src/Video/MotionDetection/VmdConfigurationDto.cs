/*
 * Bundles the area configuration for motion detection with settings that only VMD4 uses.
 */
namespace WindowsClientApi.Video.MotionDetection
{
    using System.Runtime.Serialization;

    using WindowsClientApi.Video.MotionDetection.AcapVmd;

    [DataContract]
    public class VmdConfigurationDto
    {
        /// <summary>
        /// vmd4SpecificConfiguration defaults to null, so callers that configure areas only can
        /// omit it and Vmd4SpecificConfiguration then stays null.
        /// </summary>
        public VmdConfigurationDto(
            VmdAreaConfigurationDto vmdAreaConfiguration,
            Vmd4SpecificConfigurationDto vmd4SpecificConfiguration = null)
        {
            this.VmdAreaConfiguration = vmdAreaConfiguration;
            this.Vmd4SpecificConfiguration = vmd4SpecificConfiguration;
        }

        [DataMember]
        public VmdAreaConfigurationDto VmdAreaConfiguration { get; set; }

        [DataMember]
        public Vmd4SpecificConfigurationDto Vmd4SpecificConfiguration { get; set; }
    }
}
