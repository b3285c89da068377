/*
 * Holds a line parameter for the input window, with CanNavigateToNext starting false.
 */
namespace Client.LiveView.CameraFeatures.UI
{
    public class LineParameterViewModel : CameraFeatureParameterViewModelBase
    {
        public LineParameterViewModel(ParameterBase parameter)
        {
            Parameter = parameter;
            CanNavigateToNext = false;
        }
    }
}
