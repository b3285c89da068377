/*
 * Dialog view model holding one editable string of export notes via the base class's Get and Set.
 */
using Telvonex.UI.Mvvm;

namespace Client.Recording.Export.Private
{
    public class EditExportNotesViewModel : DialogViewModelBase
    {
        public string Notes
        {
            get => Get<string>();
            set => Set(value);
        }
    }
}
