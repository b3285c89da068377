/*
 * Defines where motion is watched: one include area and a list of exclude areas, both replaceable
 * through public setters after construction.
 */
namespace WindowsClientApi.Video.MotionDetection.AcapVmd
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    [DataContract]
    public class VmdAreaConfigurationDto
    {
        public VmdAreaConfigurationDto(VmdAreaDto includeArea, IList<VmdAreaDto> excludeAreas)
        {
            this.IncludeArea = includeArea;
            this.ExcludeAreas = excludeAreas;
        }

        [DataMember]
        public VmdAreaDto IncludeArea { get; set; }

        [DataMember]
        public IList<VmdAreaDto> ExcludeAreas { get; set; }
    }
}
