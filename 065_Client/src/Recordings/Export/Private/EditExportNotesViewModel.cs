/*
 * Dialog view model whose only state is the notes text that ExportRecordingViewModel copies in and
 * reads back.
 */
using Telvonex.UI.Mvvm;
using Client.Recordings.Export.Private;

namespace Client.Recordings.Export.Private
{
    public class EditExportNotesViewModel : DialogViewModelBase
    {
        public string Notes
        {
            get { return Get<string>(); }
            set { Set(value); }
        }
    }
}
