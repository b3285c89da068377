/*
 * Wraps a box parameter and starts with moving to the next step disabled.
 */
namespace Client.Views.OnScreenControl.UI
{
    public class BoxParameterViewModel : OnScreenControlParameterViewModelBase
    {
        public BoxParameterViewModel(ParameterBase parameter)
        {
            Parameter = parameter;
            CanNavigateToNext = false;
        }
    }
}
