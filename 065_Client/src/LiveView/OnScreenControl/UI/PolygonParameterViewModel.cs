namespace Client.LiveView.OnScreenControl.UI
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
