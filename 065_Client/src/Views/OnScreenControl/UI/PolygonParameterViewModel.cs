/*
 * Wraps a polygon parameter and starts with moving to the next step disabled.
 */
namespace Client.Views.OnScreenControl.UI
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
