/*
 * Holds a polygon parameter for the input window, with CanNavigateToNext starting false.
 */
namespace Client.LiveView.CameraFeatures.UI
{
    public class PolygonParameterViewModel : CameraFeatureParameterViewModelBase
    {
        public PolygonParameterViewModel(ParameterBase parameter)
        {
            Parameter = parameter;
            CanNavigateToNext = false;
        }
    }
}
