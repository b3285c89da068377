using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;
using Telvonex.UI.Mvvm;
using Client.Application.Alarms.Private.UI;

namespace Client.Application.Alarms
{
    /// <summary>
    /// Interface for <see cref="AlarmLogControlViewModel"/>.
    /// </summary>
    public interface IAlarmLogControlViewModel : IViewModelBase, INotifyPropertyChanged
    {
        /// <summary>
        /// Gets the play recordings command.
        /// </summary>
        ICommand PlayRecordingsCommand { get; }

        /// <summary>
        /// Gets the acknowledge alarms command.
        /// </summary>
        ICommand AcknowledgeAlarmsCommand { get; }

        /// <summary>
        /// Gets the remove alarms command.
        /// </summary>
        ICommand RemoveAlarmsCommand { get; }

        /// <summary>
        /// Gets the alarm procedure command.
        /// </summary>
        ICommand AlarmProcedureCommand { get; }

        /// <summary>
        /// Gets the view help topic command.
        /// </summary>
        ICommand ShowHelpTopicForAlarmCommand { get; }

        /// <summary>
        /// Gets the alarm log list.
        /// </summary>
        IAlarmConcurrentObservableCollection Alarms { get; }

        /// <summary>
        /// Gets the selected items.
        /// </summary>
        ObservableCollection<object> SelectedItems { get; }
    }
}
