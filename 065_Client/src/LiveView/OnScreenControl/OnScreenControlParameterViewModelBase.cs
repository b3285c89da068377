/*
 * Shared shape of each input view model: its parameter, label text and whether the user may
 * continue.
 */
using Telvonex.UI.Mvvm;

namespace Client.LiveView.OnScreenControl
{
    public abstract class OnScreenControlParameterViewModelBase : ViewModelBase
    {
        public bool CanNavigateToNext { get; set; }

        public ParameterBase Parameter { get; set; }
        public string InfoText { get; set; }
    }
}
