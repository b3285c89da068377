/*
 * Bundles the values a schedule detail view model is opened with: two tab flags, the schedule
 * itself and the list of override schedules.
 */
namespace Client.Configuration.Schedules.Models
{
    public class ScheduleDetailViewModelParameters
    {
        public ScheduleDetailViewModelParameters(bool isSchedulesConfigurationTab, bool isMainSchedulesTab, ScheduleModel scheduleModel, IList<ScheduleModel> allOverrideSchedules = null)
        {
            this.IsSchedulesConfigurationTab = isSchedulesConfigurationTab;
            this.IsMainSchedulesTab = isMainSchedulesTab;
            this.ScheduleModel = scheduleModel;
            // A missing override list becomes an empty one, so readers of AllOverrideSchedules
            // never get null.
            this.AllOverrideSchedules = allOverrideSchedules ?? new List<ScheduleModel>();
        }

        public bool IsSchedulesConfigurationTab { get; }

        public bool IsMainSchedulesTab { get; }

        public ScheduleModel ScheduleModel { get; }

        public IList<ScheduleModel> AllOverrideSchedules { get; }
    }
}
