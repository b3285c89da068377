using System.ComponentModel;
using Telvonex.UI.Mvvm;

namespace Client.Application.Alarms
{
    /// <summary>
    /// Interface for <see cref="AlarmCounterControlViewModel"/>.
    /// </summary>
    public interface IAlarmCounterControlViewModel : IViewModelBase, INotifyPropertyChanged
    {
        /// <summary>
        /// Gets the new alarms count.
        /// </summary>
        int NewAlarmsCount { get; }
    }
}
