/*
 * A named node in a tree of on-screen control features: it holds features and nested groups of the
 * same type, both starting as empty lists, and nesting depth is not limited here.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.Services.OnScreenControl
{
    [DataContract]
    public class FeatureGroupDto : Dto
    {
        public FeatureGroupDto()
        {
            FeatureGroups = new List<FeatureGroupDto>();
            Features = new List<FeatureDto>();
        }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string NiceName { get; set; }

        [DataMember]
        public IList<FeatureDto> Features { get; set; }

        [DataMember]
        public IList<FeatureGroupDto> FeatureGroups { get; set; }
    }
}
