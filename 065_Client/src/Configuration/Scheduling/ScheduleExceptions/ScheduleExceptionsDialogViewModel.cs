/*
 * View model for the dialog that adds or removes a schedule exception over a local date range. The
 * isAdd flag chooses the title, and only in add mode is a day-schedule editor created to describe
 * the exception. OnOk rejects a range that ends before it starts.
 */
namespace Client.Configuration.Scheduling.ScheduleExceptions
{
    using System;
    using System.Windows;

    using Telvonex.UI.Mvvm;
    using Telvonex.UI.Telemetry;

    using Client.Common.Telemetering;
    using Client.Properties;

    public class ScheduleExceptionsDialogViewModel : DialogViewModelBase
    {
        private readonly IViewService viewService;

        private readonly bool isAdd;
        public ScheduleExceptionsDialogViewModel(
            IViewService viewService,
            Func<DayOfWeek?, DayScheduleViewModel> dayScheduleViewModelProvider,
            bool isAdd)
        {
            this.viewService = viewService;
            this.isAdd = isAdd;

            // In add mode the day-schedule editor is created with no weekday; in remove mode there
            // is no editor, and ScheduleException stays null.
            this.ScheduleException = isAdd ? dayScheduleViewModelProvider.Invoke(null) : null;
        }

        public DateTime StartDateLocal
        {
            get => this.Get<DateTime>();
            set => this.Set(value);
        }

        public DateTime EndDateLocal
        {
            get => this.Get<DateTime>();
            set => this.Set(value);
        }

        public DayScheduleViewModel ScheduleException
        {
            get => this.Get<DayScheduleViewModel>();
            set => this.Set(value);
        }

        public string Title => this.isAdd ? Resources.AddScheduleException : Resources.RemoveScheduleException;

        protected override bool OnOk()
        {
            // Only the date parts are compared, so the times of day are ignored. For example, a
            // start on day 10 and an end on day 9 give -1 days and are rejected, while equal dates
            // give 0 and pass.
            var timeSpan = this.EndDateLocal.Date - this.StartDateLocal.Date;
            if (timeSpan.Days < 0)
            {
                this.viewService.ShowMessageBoxWithTelemetry(
                    this,
                    Resources.StartDateMustBeBeforeEndDate,
                    this.isAdd ? Resources.AddScheduleException : Resources.RemoveScheduleException,
                    MessageBoxButton.OK,
                    MessageBoxImage.Information,
                    UserInteractionTelemetryResources.StartDateMustBeBeforeEndDate);

                // Returns false after the message to refuse the OK. Any non-negative span returns
                // true.
                return false;
            }

            return true;
        }
    }
}
