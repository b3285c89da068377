/*
 * Builds a tree of device features: each group holds its own feature list and a list of nested
 * child groups. The constructor stores both lists by reference, without copying or null checks.
 */
using System.Collections.Generic;

namespace Client.Views.OnScreenControl
{
    public class DeviceFeatureGroup
    {
        public DeviceFeatureGroup(string name, string niceName, IList<DeviceFeatureGroup> featureGroups, IList<DeviceFeature> features)
        {
            Name = name;
            NiceName = niceName;
            FeatureGroups = featureGroups;
            Features = features;
        }

        public string Name { get; set; }
        public string NiceName { get; set; }
        public IList<DeviceFeature> Features { get; set; }
        public IList<DeviceFeatureGroup> FeatureGroups { get; set; }
    }
}
