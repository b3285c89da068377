/*
 * Wraps a parameter for the polygon view and starts with moving to the next step disabled.
 */
using Client.Views.OnScreenControl;

namespace Client.Views.OnScreenControl.UI.Parameters
{
    public class PolygonParameterViewModel : OnScreenControlParameterViewModelBase
    {
        public PolygonParameterViewModel(ParameterBase parameter)
        {
            Parameter = parameter;
            CanNavigateToNext = false;
        }
    }
}
