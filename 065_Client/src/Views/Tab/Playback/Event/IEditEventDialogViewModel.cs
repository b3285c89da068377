/*
 * Extends the dialog view model contract with a read-only list of the event categories assigned in
 * the dialog.
 */
using Telvonex.UI.Mvvm;
using Client.Configuration.EventCategories;

namespace Client.Views.Tab.Playback.Event;

public interface IEditEventDialogViewModel : IDialogViewModelBase
{
    IReadOnlyList<EventCategoryViewModel> GetAssignedEventCategories();
}
