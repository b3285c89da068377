/*
 * Bundles a DeviceFeature with the parameter view models that go with it; the constructor stores
 * both references as given.
 */
using System.Collections.Generic;

namespace Client.LiveView.OnScreenControl
{
    public class OnScreenControlCommandParameter
    {
        public OnScreenControlCommandParameter(IList<OnScreenControlParameterViewModelBase> parameters,
            DeviceFeature feature)
        {
            Parameters = parameters;
            Feature = feature;
        }

        public IList<OnScreenControlParameterViewModelBase> Parameters { get; set; }

        public DeviceFeature Feature { get; set; }
    }
}
