/*
 * Base view model for one on-screen-control input step, holding the parameter it edits, info text
 * and the tab group it belongs to.
 */
using Telvonex.UI.Mvvm;

namespace Client.Views.OnScreenControl
{
    public abstract class OnScreenControlParameterViewModelBase : ViewModelBase
    {
        public bool CanNavigateToNext { get; set; }

        public ParameterBase Parameter { get; set; }

        public string InfoText { get; set; }

        public Guid GroupTabId { get; set; }
    }
}
