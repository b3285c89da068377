/*
 * Shows how many alarms in the shared collection are not yet acknowledged. The count is recomputed
 * from a full snapshot whenever the collection adds or removes items, or raises AlarmsChanged
 * after an alarm is replaced. It listens only while loaded. On load it counts at once, so changes
 * made while unloaded are picked up.
 */
using System.Collections.Specialized;
using Telvonex.UI.Mvvm;

namespace Client.Application.Alarms.Private.UI;

public class AlarmCounterControlViewModel : ViewModelBase, IAlarmCounterControlViewModel
{
    private readonly IAlarmConcurrentObservableCollection alarmConcurrentObservableCollection;

    public AlarmCounterControlViewModel(IAlarmConcurrentObservableCollection alarmConcurrentObservableCollection)
    {
        this.alarmConcurrentObservableCollection = alarmConcurrentObservableCollection;
    }

    public int NewAlarmsCount
    {
        get => Get<int>();
        private set => Set(value);
    }

    public override void OnLoaded()
    {
        alarmConcurrentObservableCollection.CollectionChanged += OnAlarmCollectionChanged;
        // This subscription is also needed because replacing an alarm can change its acknowledged
        // state without raising CollectionChanged.
        alarmConcurrentObservableCollection.AlarmsChanged += OnAlarmsChanged;

        UpdateAllProperties();
    }

    public override void OnUnloaded()
    {
        alarmConcurrentObservableCollection.CollectionChanged -= OnAlarmCollectionChanged;
        alarmConcurrentObservableCollection.AlarmsChanged -= OnAlarmsChanged;
    }

    private void OnAlarmsChanged(object? sender, EventArgs e)
    {
        UpdateAllProperties();
    }

    private void OnAlarmCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        UpdateAllProperties();
    }

    private void UpdateAllProperties()
    {
        // Counts over a copy of the collection. For example, three alarms with one acknowledged
        // give 2.
        IList<AlarmLogItemViewModel> alarms = alarmConcurrentObservableCollection.ToList();

        NewAlarmsCount = alarms.Count(alarm => !alarm.IsAcknowledged);
    }
}
