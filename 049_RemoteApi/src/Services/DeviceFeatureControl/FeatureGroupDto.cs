/*
 * A named node in a feature tree that holds its own features plus nested groups of the same type.
 * The tree can therefore be any depth, and GetDeviceFeaturesAsync returns its root.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

using WindowsClientApi.Common;

namespace WindowsClientApi.Services.DeviceFeatureControl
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

        /// <summary>
        /// Walk this property recursively to reach every feature in the tree.
        /// </summary>
        [DataMember]
        public IList<FeatureGroupDto> FeatureGroups { get; set; }
    }
}
