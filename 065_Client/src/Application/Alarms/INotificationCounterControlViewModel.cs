using Telvonex.UI.Mvvm;

namespace Client.Application.Alarms
{
    /// <summary>
    /// View Model for the Alarm notification counter
    /// </summary>
    public interface INotificationCounterControlViewModel : IViewModelBase
    {
        /// <summary>
        /// Gets the counter text for the number of alarms.
        /// </summary>
        string CounterText { get; }

        /// <summary>
        /// Gets a value indicating whether there are unacknowledged alarms.
        /// </summary>
        bool HasAlarms { get; }

    }
}
