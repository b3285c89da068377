using Client.Application.Alarms.Private.UI;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Concurrent;
using Telvonex.UI.Mvvm;

namespace Client.Application.Alarms.Private
{
    /// <summary>
    /// Manages a collection of <see cref="AlarmLogItemViewModel"/> viewmodels 
    /// </summary>
    public interface IAlarmLogService
    {
        /// <summary>
        /// Raised after alarms are acknowledged so listeners can refresh counts or state.
        /// </summary>
        event EventHandler AlarmAcknowledged;
        IAlarmCollection AlarmViewModels { get; }

        /// <summary>
        /// Collection of selected items in the usual <see cref="DataGrid.SelectedItems"/> format.
        /// </summary>
        ObservableCollection<object> SelectedItems { get; }

        /// <summary>
        /// Method for getting selected ctx's  for GUI to use when ack:ing, playing or exporting. 
        /// </summary>
        IEnumerable<AlarmLogItemViewModel> SelectedViewModels { get; }
        /// <summary>
        /// The owner is passed on to any dialog or message shown during acknowledgement.
        /// </summary>
        void AcknowledgeSelectedAlarms(IViewModelBase owner);
        void RemoveSelectedAlarms();

        bool CanPlayRecordings();
        bool CanAccessLogsOnServer();
        /// <summary>
        /// True while at least one alarm in the collection is still unacknowledged.
        /// </summary>
        bool HasUnacknowledgedAlarms();
     }
}
