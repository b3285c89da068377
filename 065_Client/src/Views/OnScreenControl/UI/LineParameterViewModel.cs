/*
 * Wraps a line parameter and starts with moving to the next step disabled.
 */
namespace Client.Views.OnScreenControl.UI
{
    public class LineParameterViewModel : OnScreenControlParameterViewModelBase
    {
        public LineParameterViewModel(ParameterBase parameter)
        {
            Parameter = parameter;
            CanNavigateToNext = false;
        }
    }
}
