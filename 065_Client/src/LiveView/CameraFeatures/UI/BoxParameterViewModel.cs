/*
 * Holds a box parameter for the input window, with CanNavigateToNext starting false.
 */
namespace Client.LiveView.CameraFeatures.UI
{
    public class BoxParameterViewModel : CameraFeatureParameterViewModelBase
    {
        public BoxParameterViewModel(ParameterBase parameter)
        {
            Parameter = parameter;
            CanNavigateToNext = false;
        }
    }
}
