/*
 * Wraps a box parameter for the input sequence. Next starts disabled, and nothing in this class
 * enables it.
 */
namespace Client.LiveView.OnScreenControl.UI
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
