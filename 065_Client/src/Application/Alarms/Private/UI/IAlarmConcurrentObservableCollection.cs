using System;
using System.Collections.Generic;
using Telvonex.UI.Mvvm.ConcurrentCollection;

namespace Client.Application.Alarms.Private.UI
{
    /// <summary>
    /// Interface for <see cref="AlarmConcurrentObservableCollection"/>.
    /// </summary>
    public interface IAlarmConcurrentObservableCollection : IConcurrentObservableCollection<AlarmLogItemViewModel>
    {
        /// <summary>
        /// Triggered when the alarms collection changes.
        /// </summary>
        event EventHandler<EventArgs> AlarmsChanged;

        /// <summary>
        /// Removes alarms.
        /// </summary>
        /// <param name="alarms">The alarms collection.</param>
        void RemoveAlarms(IEnumerable<AlarmLogItemViewModel> alarms);
    }
}
