using System.Diagnostics.CodeAnalysis;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Mvvm;
using Client.Application.Alarms.Private.UI;
using Client.Logs.Data;

namespace Client.Application.Alarms.Private.Process
{
    /// <summary>
    /// Shows an alarm's procedure through the alarm handling (<see cref="IAlarm"/>), in a dialog
    /// owned by the window of the given view model.
    /// </summary>
    public class AlarmProcedureDisplay : IAlarmProcedureDisplay
    {
        private readonly IAlarm alarmHandling;
        private readonly IViewService viewService;

        public AlarmProcedureDisplay(IAlarm alarmHandling, IViewService viewService)
        {
            this.alarmHandling = alarmHandling;
            this.viewService = viewService;
        }

        public void ShowAlarmProcedure([NotNull] IViewModelBase owner, AlarmLogItemViewModel alarm, bool canAccessRecordings)
        {
            var alarmLogModel = (AlarmLogModel)LogConverter.Convert(alarm.Alarm);
            alarmLogModel.ServerName = alarm.ServerName;

            alarmHandling.ShowAlarmProcedureAsync(viewService.FindOwnerWindow(owner), alarmLogModel, canAccessRecordings).CrashOnFaulted();
        }
    }
}
