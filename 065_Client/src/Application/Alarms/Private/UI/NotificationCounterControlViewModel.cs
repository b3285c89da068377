using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using Telvonex.UI.Mvvm;

namespace Client.Application.Alarms.Private.UI
{
    /// <inheritdoc cref="INotificationCounterControlViewModel"/>
    public class NotificationCounterControlViewModel : ViewModelBase, INotificationCounterControlViewModel
    {
        private readonly IAlarmConcurrentObservableCollection alarmConcurrentObservableCollection;

        private bool newAlarmArrived;

        /// <summary>
        /// Initializes a new instance of the <see cref="NotificationCounterControlViewModel" /> class.
        /// </summary>
        public NotificationCounterControlViewModel(IAlarmConcurrentObservableCollection alarmConcurrentObservableCollection)
        {
            this.alarmConcurrentObservableCollection = alarmConcurrentObservableCollection;
        }

        /// <inheritdoc />
        public string CounterText
        {
            get => Get<string>();
               private set => Set(value);
        }

        /// <inheritdoc />
        public bool HasAlarms
        {
            get => Get<bool>();
            private set => Set(value);
        }

        /// <summary>
        /// Gets a value indicating whether a new alarm has arrived.
        /// </summary>
        public bool HasNewAlarm
        {
            get => Get<bool>();
            private set => Set(value);
        }

        /// <inheritdoc />
        public override void OnLoaded()
        {
            // Subscriptions here are paired with removals in OnUnloaded. The update runs after
            // subscribing, so no change is missed between the two.
            alarmConcurrentObservableCollection.CollectionChanged += OnAlarmCollectionChanged;
            alarmConcurrentObservableCollection.AlarmsChanged += OnAlarmsChanged;

            UpdateAllProperties();
        }

        /// <inheritdoc />
        public override void OnUnloaded()
        {
            // Detaches both handlers so the collection keeps no reference to an unloaded view
            // model.
            alarmConcurrentObservableCollection.CollectionChanged -= OnAlarmCollectionChanged;
            alarmConcurrentObservableCollection.AlarmsChanged -= OnAlarmsChanged;
        }

        /// <summary>
        /// Called when events are acknowledged
        /// </summary>
        private void OnAlarmsChanged(object sender, System.EventArgs e)
        {
            UpdateAllProperties();
        }

        /// <summary>
        /// Called when events are added or removed to the events collection
        /// </summary>
        private void OnAlarmCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            newAlarmArrived = e.Action == NotifyCollectionChangedAction.Add;
            UpdateAllProperties();
        }

        private void UpdateAllProperties()
        {
             // Copied once so that HasAlarms and CounterText come from the same set of alarms.
             var alarmList = alarmConcurrentObservableCollection.ToList();

            HasAlarms = alarmList.Any(alarm => !alarm.IsAcknowledged);
            // Counts only unacknowledged alarms and shows "0" when there are none.
            CounterText = alarmList.Count(alarm => !alarm.IsAcknowledged).ToString(CultureInfo.InvariantCulture);

            // Toggled so observers see a rise when a new alarm has arrived. The stored value
            // always ends false.
            if (newAlarmArrived)
            {
                newAlarmArrived = false;
                HasNewAlarm = true;
                HasNewAlarm = false;
            }
        }
    }
}
