using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Telvonex.Core.DependencyInjection;
using Telvonex.UI.Mvvm;
using Client.Application.Alarms.Private.UI;

namespace Client.Application.Alarms.Private
{
    /// <summary>
    /// What the alarm toolbar commands act on: the alarms of the shared alarm log control and its
    /// selection. The checks without arguments look at all alarms in the list, the actions at the
    /// selected ones; the rules themselves are those of <see cref="Alarms.IAlarmLogService"/>.
    /// </summary>
    [SingleInstance]
    public class AlarmLogItemsService : IAlarmLogService
    {
        private readonly Alarms.IAlarmLogService alarmLogService;
        private readonly Alarms.IAlarmLogControlViewModel alarmLogControlViewModel;

        public AlarmLogItemsService(Alarms.IAlarmLogService alarmLogService, Alarms.IAlarmLogControlViewModel alarmLogControlViewModel, IAlarmCollection alarmViewModels)
        {
            this.alarmLogService = alarmLogService;
            this.alarmLogControlViewModel = alarmLogControlViewModel;
            AlarmViewModels = alarmViewModels;
        }

        public event EventHandler AlarmAcknowledged;

        public IAlarmCollection AlarmViewModels { get; }

        public ObservableCollection<object> SelectedItems => alarmLogControlViewModel.SelectedItems;

        public IEnumerable<AlarmLogItemViewModel> SelectedViewModels => SelectedItems.Cast<AlarmLogItemViewModel>().ToList();

        private IEnumerable<AlarmLogItemViewModel> ListedAlarms => alarmLogControlViewModel.Alarms;

        /// <summary>
        /// The acknowledgement runs on behind a progress dialog; AlarmAcknowledged is raised once
        /// it is sent off.
        /// </summary>
        public void AcknowledgeSelectedAlarms(IViewModelBase owner)
        {
            alarmLogService.AcknowledgeSelectedAlarms(owner, SelectedViewModels);
            AlarmAcknowledged?.Invoke(this, EventArgs.Empty);
        }

        public void RemoveSelectedAlarms()
        {
            alarmLogControlViewModel.Alarms.RemoveAlarms(SelectedViewModels);
        }

        public bool CanPlayRecordings()
        {
            return alarmLogService.CanPlayRecordings(ListedAlarms);
        }

        public bool CanAccessLogsOnServer()
        {
            return alarmLogService.CanAccessLogsOnServer(ListedAlarms);
        }

        public bool HasUnacknowledgedAlarms()
        {
            return alarmLogService.HasUnacknowledgedAlarms(ListedAlarms);
        }
    }
}
