/*
 * Wraps the detail view model in a dialog. In edit mode OK needs UpdateCommand to be runnable and
 * then starts the update. With editCategory false, OK needs only a valid name and saves nothing
 * itself.
 */
using Telvonex.UI.Mvvm;
using Client.Configuration.EventCategories.EventCategoriesDetails;

namespace Client.Configuration.EventCategories;

public class EventCategoryEditorDialogViewModel : DialogViewModelBase
{
    private readonly bool editCategory;

    public EventCategoryEditorDialogViewModel(
        EventCategoriesDetailViewModel eventCategoriesDetailViewModel,
        bool editCategory = true)
    {
        EventCategoriesDetailViewModel = eventCategoriesDetailViewModel;
        this.editCategory = editCategory;
    }

    public EventCategoriesDetailViewModel EventCategoriesDetailViewModel
    {
        get => Get<EventCategoriesDetailViewModel>();
        private set => Set(value);
    }

    protected override bool OnOk()
    {
        // Checked again on OK, because the state may have changed since the button was last
        // enabled.
        if (editCategory ? !(EventCategoriesDetailViewModel.UpdateCommand.CanExecute(null)) : 
                           !(EventCategoriesDetailViewModel.IsNameValid()))
        {
            return false;
        }

        if (editCategory)
        {
            // ICommand.Execute returns void, so the dialog returns true without awaiting the save.
            EventCategoriesDetailViewModel.UpdateCommand.Execute(null);
        }

        return true;
    }

    protected override bool OnOkCanExecute(object? parameter)
    {
        return !editCategory ? EventCategoriesDetailViewModel.IsNameValid() : EventCategoriesDetailViewModel.UpdateCommand.CanExecute(parameter);
    }
}
