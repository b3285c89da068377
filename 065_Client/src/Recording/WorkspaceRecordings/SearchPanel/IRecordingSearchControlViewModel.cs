/*
 * Describes the search panel view model: a date-time interval selector, a searching flag, button
 * text, and one async command for searching or cancelling.
 */
using Client.Common.UI.Controls.DateTimePicker;

namespace Client.Recording.WorkspaceRecordings.SearchPanel
{
    public interface IRecordingSearchControlViewModel
    {
        IDateTimeIntervalSelectorViewModel DateTimeIntervalSelectorViewModel { get; }

        bool IsSearching { get; }

        string SearchButtonText { get; }

        Telvonex.UI.Mvvm.RelayCommandAsync SearchOrCancelCommand { get; }

    }
}
