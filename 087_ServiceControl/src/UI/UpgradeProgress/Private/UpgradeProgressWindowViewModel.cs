/*
 * Keeps the upgrade progress window's list of rows in step with status batches from the service
 * status source. On load it clears the list, subscribes to UpgradeStatusChanged and replays the
 * current UpgradeProgress snapshot; on unload it unsubscribes. Every batch goes through
 * AddOrUpdateProgressItems under itemsLock. There, statuses are grouped by event id. Known ids get
 * their newest status, and new ids become rows added to both the id map and the observable
 * collection. HasFailItem turns true once any added row is in a fail state, and a batch holding a
 * Begin status restarts the list.
 */
namespace ServiceControl.UI.UpgradeProgress.Private
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Input;
    using Components.StatusReceiving;
    using Telvonex.Core.Logging;
    using Telvonex.UI.Mvvm;
    using Telvonex.UI.Mvvm.ConcurrentCollection;
    using Help;
    using Process;

    public class UpgradeProgressWindowViewModel : WindowViewModelBase, IUpgradeProgressWindowViewModel
    {
        /// <summary>
        /// Help topic key that OpenHelpCommand passes to the help service.
        /// </summary>
        private const string DatabaseTopic = "database";

        private readonly ConcurrentObservableCollection<IUpgradeProgressItemViewModel> progressItems = new ConcurrentObservableCollection<IUpgradeProgressItemViewModel>();
        private readonly IAcsServiceStatus acsServiceStatus;
        /// <summary>
        /// Guards itemsById, progressItems and HasFailItem together, so event batches arriving
        /// concurrently are applied one at a time.
        /// </summary>
        private readonly object itemsLock = new object();
        /// <summary>
        /// Mirrors progressItems, keyed by event id, to find a status's row without scanning the
        /// collection.
        /// </summary>
        private readonly Dictionary<Guid, IUpgradeProgressItemViewModel> itemsById = new Dictionary<Guid, IUpgradeProgressItemViewModel>();

        public UpgradeProgressWindowViewModel(IAcsServiceStatus acsServiceStatus, IServiceControlHelpService serviceControlHelpService)
        {
            this.acsServiceStatus = acsServiceStatus;
            this.OpenHelpCommand = new RelayCommand(() => serviceControlHelpService.ShowHelpTopic(DatabaseTopic));
        }

        public ConcurrentObservableCollection<IUpgradeProgressItemViewModel> ProgressItems
        {
            get { return this.progressItems; }
        }

        public bool HasFailItem
        {
            get { return this.Get<bool>(nameof(this.HasFailItem)); }
            set { this.Set(value, nameof(this.HasFailItem)); }
        }

        /// <summary>
        /// True only between OnLoaded and OnUnloaded.
        /// </summary>
        public bool IsLoaded { get; private set; }

        public ICommand OpenHelpCommand { get; }

        public override void OnLoaded()
        {
            base.OnLoaded();

            // Clearing first drops rows from an earlier showing, so reopening rebuilds the list
            // from the snapshot.
            this.ClearItems();

            // The handler is subscribed before the snapshot is replayed, so no batch can arrive
            // between the two unseen; a status seen both ways maps to the same row by event id.
            this.acsServiceStatus.UpgradeStatusChanged += this.UpgradeStatusChanged;
            this.AddOrUpdateProgressItems(this.acsServiceStatus.UpgradeProgress.ToArray());

            this.IsLoaded = true;
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();

            // After unsubscribing, the rows stay in place until the next OnLoaded clears them.
            this.acsServiceStatus.UpgradeStatusChanged -= this.UpgradeStatusChanged;

            this.IsLoaded = false;
        }

        private void UpgradeStatusChanged(object sender, UpgradeStatusEventArgs e)
        {
            this.AddOrUpdateProgressItems(e.UpgradeStatuses);
        }

        private void ClearItems()
        {
            lock (this.itemsLock)
            {
                this.itemsById.Clear();
                this.ProgressItems.Clear();
                this.HasFailItem = false;
            }
        }

        private void AddOrUpdateProgressItems(IReadOnlyCollection<UpgradeStatus> upgradeStatuses)
        {
            lock (this.itemsLock)
            {
                // A batch with a Begin status starts a new run: statuses earlier in time than its
                // first Begin are discarded and every existing row is removed. For example,
                // Done@1, Begin@2, BackingUp@3 keeps Begin and BackingUp.
                if (upgradeStatuses.Any(status => status.Mode == UpgradeMode.Begin))
                {
                    upgradeStatuses = upgradeStatuses.OrderBy(status => status.TimestampUtc).SkipWhile(status => status.Mode != UpgradeMode.Begin).ToArray();
                    // This nested call takes itemsLock again, which works because Monitor locks
                    // are reentrant on the same thread.
                    this.ClearItems();
                }

                // Each group is sorted by time so that the row's first and last statuses are the
                // earliest and latest.
                var statusesByEventId = upgradeStatuses
                                        .GroupBy(status => status.EventId, (eventId, statuses) => new
                                                                                                  {
                                                                                                      EventId = eventId,
                                                                                                      Statuses = statuses.OrderBy(status => status.TimestampUtc).ToArray()
                                                                                                  })
                                        .ToArray();

                // Deferred query, run by the foreach below before new ids enter itemsById, so
                // fresh rows are not updated twice. Only a known row's latest status is applied,
                // and only if newer than the row's start.
                var itemsToUpdate = statusesByEventId
                                    .Select(x => this.itemsById.TryGetValue(x.EventId, out var itemViewModel)
                                                     ? new { ViewModel = itemViewModel, NewStatus = x.Statuses.Last() }
                                                     : null)
                                    .Where(x => x != null)
                                    .Select(x => new
                                                 {
                                                     Item = x.ViewModel,
                                                     NewStatus = x.NewStatus,
                                                 })
                                    .Where(x => x.NewStatus.TimestampUtc > x.Item.StartTimeUtc);

                foreach (var itemToUpdate in itemsToUpdate)
                {
                    var item = itemToUpdate.Item;
                    var newStatus = itemToUpdate.NewStatus;

                    Log.Trace($"Updating: {newStatus}");
                    item.UpdateUpgradeStatus(newStatus);
                }

                // ToArray evaluates the query once, so the same instances go into both the map and
                // the collection.
                var itemsToAdd = statusesByEventId
                                 .Where(x => !this.itemsById.ContainsKey(x.EventId))
                                 .Select(x =>
                                         {
                                             Log.Trace($"Adding: {x.Statuses.Last()}");
                                             return new UpgradeProgressItemViewModel(x.Statuses);
                                         }
                                        )
                                 .ToArray();

                // Add would throw on a duplicate key, but GroupBy makes ids unique per batch and
                // the Where above excludes ids already present.
                foreach (var item in itemsToAdd)
                    this.itemsById.Add(item.EventId, item);

                this.progressItems.AddRange(itemsToAdd);

                // The OR only ever sets the flag; just ClearItems resets it, and updates to
                // existing rows never affect it.
                this.HasFailItem |= itemsToAdd.Any(item => item.IsFailState);
            }
        }
    }
}
