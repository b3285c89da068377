/*
 * Thread-safe observable list of alarm log items, kept newest first and capped at MaxAlarmCount. A
 * batch is merged under the base collection's write lock, then one Reset notification tells bound
 * views to reload. An empty batch returns early and raises nothing.
 */
namespace Client.Application.Alarms.Private.UI
{
    using System.Linq;
    using System.Collections.Specialized;
    using Client.Common.Extensions.System.Threading;
    using Telvonex.Core.Contracts;
    using Telvonex.UI.Mvvm.ConcurrentObservableCollection;
    using Telvonex.UI.UIDispatcher;

    /// <summary>
    ///     Class representing a collection of alarms
    /// </summary>
    public class AlarmCollection : ConcurrentObservableCollection<AlarmLogItemViewModel>, IAlarmCollection
    {
        private readonly IDispatcherService dispatcherService;

        public AlarmCollection(IDispatcherService dispatcherService) : base(dispatcherService)
        {
            this.dispatcherService = dispatcherService;
            Parameter.RequiresNotNull(dispatcherService);
        }

        public int MaxAlarmCount => 100;

        public void InsertSortedRange(System.Collections.Generic.IEnumerable<AlarmLogItemViewModel> items)
        {
            if (!items.Any())
            {
                return;
            }

            SyncLock.Write(() =>
            {
                foreach (var item in items)
                {
                    if (Items.Any())
                    {
                        // Items run newest first, so the alarm goes before the first item not
                        // newer than it. With [10:05, 10:03, 10:01], a 10:02 alarm lands at index
                        // 2, and an alarm with an equal timestamp goes ahead of it.
                        var precedingAlarm = Items.FirstOrDefault(x => x.Alarm.Timestamp <= item.Alarm.Timestamp);
                        // If no item is that old, the alarm is older than all of them and is
                        // appended after the last.
                        var insertIndex = precedingAlarm != null ? Items.IndexOf(precedingAlarm) : Items.IndexOf(Items.Last()) + 1;

                        if (insertIndex < 0)
                        {
                            Items.Add(item);
                        }
                        else
                        {
                            Items.Insert(insertIndex, item);
                        }
                    }
                    else
                    {
                        Items.Add(item);
                    }

                    // Past the cap, the last and oldest item is dropped, which may be the one just
                    // appended.
                    if (Items.Count > MaxAlarmCount)
                    {
                        var alarmToRemove = Items.Last();
                        Items.Remove(alarmToRemove);
                    }
                }
            });

            this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }
}
