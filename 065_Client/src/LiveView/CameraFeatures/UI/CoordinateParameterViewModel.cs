/*
 * Holds a coordinate parameter for the input window, with CanNavigateToNext starting false.
 */
namespace Client.LiveView.CameraFeatures.UI
{
    public class CoordinateParameterViewModel : CameraFeatureParameterViewModelBase
    {
        public CoordinateParameterViewModel(ParameterBase parameter)
        {
            Parameter = parameter;
            CanNavigateToNext = false;
        }
    }
}
