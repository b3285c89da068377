/*
 * Wraps a line parameter for the input sequence. Next starts disabled, and nothing here enables
 * it.
 */
namespace Client.LiveView.OnScreenControl.UI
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
