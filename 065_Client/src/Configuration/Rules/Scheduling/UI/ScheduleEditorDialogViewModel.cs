/*
 * Wraps one schedule detail view model for the schedule editor dialog; OK handling returns false
 * without calling the base handler while that detail holds no schedule model.
 */
namespace Client.Configuration.Rules.Scheduling.UI;

using Telvonex.UI.Mvvm;
using Client.Configuration.Schedules.UI.ScheduleDetails;

public class ScheduleEditorDialogViewModel : DialogViewModelBase
{
    public ScheduleEditorDialogViewModel(ScheduleDetailViewModel scheduleDetailViewModel)
    {
        ScheduleDetailViewModel = scheduleDetailViewModel;
    }

    public ScheduleDetailViewModel ScheduleDetailViewModel
    {
        get => Get<ScheduleDetailViewModel>();
        private set => Set(value);
    }

    protected override bool OnOk()
    {
        return ScheduleDetailViewModel.ScheduleModel != null && base.OnOk();
    }
}
