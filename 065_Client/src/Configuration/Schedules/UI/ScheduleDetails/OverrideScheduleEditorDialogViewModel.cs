/*
 * Holds the title and the nested ScheduleDetailViewModel that the override schedule editor dialog
 * shows; the nested view model is set only through the constructor, because its setter is private.
 */
using Telvonex.UI.Mvvm;

namespace Client.Configuration.Schedules.UI.ScheduleDetails
{
    public class OverrideScheduleEditorDialogViewModel : DialogViewModelBase
    {
        public OverrideScheduleEditorDialogViewModel(ScheduleDetailViewModel scheduleDetailViewModel, string title)
        {
            ScheduleDetailViewModel = scheduleDetailViewModel;
            Title = title;
        }

        public string Title
        {
            get => Get<string>(nameof(Title));
            set => Set(value, nameof(Title));
        }

        public ScheduleDetailViewModel ScheduleDetailViewModel
        {
            get => Get<ScheduleDetailViewModel>(nameof(ScheduleDetailViewModel));
            private set => Set(value, nameof(ScheduleDetailViewModel));
        }
    }
}
