/*
 * Bundles a device feature with the parameter view models chosen for it, so both travel together
 * as one command parameter.
 */
using System.Collections.Generic;

namespace Client.Views.OnScreenControl
{
    public class OnScreenControlCommandParameter
    {
        public OnScreenControlCommandParameter(IList<OnScreenControlParameterViewModelBase> parameters, DeviceFeature feature)
        {
            // The caller's list is kept by reference, not copied, so later changes to it show
            // here.
            Parameters = parameters;
            Feature = feature;
        }

        public IList<OnScreenControlParameterViewModelBase> Parameters { get; set; }

        public DeviceFeature Feature { get; set; }
    }
}
