/*
 * Models a named group of device features that can hold further nested groups, forming a tree; the
 * constructor stores the given lists as they are, without copying them.
 */
using System.Collections.Generic;

namespace Client.LiveView.OnScreenControl
{
    public class DeviceFeatureGroup
    {
        public DeviceFeatureGroup(string name, string niceName, IList<DeviceFeatureGroup> featureGroups,
            IList<DeviceFeature> features)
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
