/*
 * Forms a tree of controls: each group holds its own features and child groups, which can nest to
 * any depth. Name, NiceName and both lists are serialized through DataMember and are set once in
 * the constructor.
 */
using System.Collections.Generic;

namespace ExternalApi.AcsApi.Services.OnScreenControls.Dtos
{
    [System.Runtime.Serialization.DataContract]
    public class FeatureGroupDto
    {
        public FeatureGroupDto(string name, string niceName, IList<FeatureDto> features, IList<FeatureGroupDto> featureGroups)
        {
            Name = name;
            NiceName = niceName;
            FeatureGroups = featureGroups;
            Features = features;
        }

        [System.Runtime.Serialization.DataMember]
        public string Name { get; }

        [System.Runtime.Serialization.DataMember]
        public string NiceName { get; }

        [System.Runtime.Serialization.DataMember]
        public IList<FeatureDto> Features { get; }

        [System.Runtime.Serialization.DataMember]
        public IList<FeatureGroupDto> FeatureGroups { get; }
    }
}
