/*
 * Bundles what a camera feature menu command hands its handler: the input view models to show,
 * null for preset option entries, the feature to send, and a camera frame.
 */
using System.Collections.Generic;
using Client.LiveView.CameraFeatures.UI;
using Client.LiveView.Views.UI;

namespace Client.LiveView.CameraFeatures.Private
{
    public class CameraFeatureCommandParameter
    {
        public CameraFeatureCommandParameter(
            IList<CameraFeatureParameterViewModelBase> parameters,
            CameraFeature feature,
            CameraViewFrameViewModel cameraViewFrameViewModel)
        {
            Parameters = parameters;
            Feature = feature;
            CameraViewFrameViewModel = cameraViewFrameViewModel;
        }

        public IList<CameraFeatureParameterViewModelBase> Parameters { get; set; }

        public CameraFeature Feature { get; set; }

        public CameraViewFrameViewModel CameraViewFrameViewModel { get; set; }
    }
}
