/*
 * An observable collection of device view models that keeps a per-server index in step with every
 * add, remove, replace and clear, so devices can be looked up by server and id. The index is
 * updated as soon as an item changes, but subscribers get no per-item events: each burst of
 * changes becomes one Reset, raised 500 ms after the burst's first change. Selection lives in a
 * separate, lazily created collection, and its changes are coalesced the same way into
 * SelectedChanged after 100 ms.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.Core.Threading;
using WindowsClientApi.Common;

// ReSharper disable once CheckNamespace
namespace Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList
{
    public class ObservableDeviceCollection : ObservableCollection<DeviceViewModel>
    {
        private ObservableCollection<object> selectedItems;
        private readonly TimeSpan collectionChangedInterval = TimeSpan.FromMilliseconds(500);
        private readonly TimeSpan selectedChangedInterval = TimeSpan.FromMilliseconds(100);

        private readonly DevicesOnServerDictionary devicesOnServerDictionary = new DevicesOnServerDictionary();
        private Task refreshTask = TaskBuilder.FromIsCompleted();
        private Task refreshSelectedTask = TaskBuilder.FromIsCompleted();

        public ObservableDeviceCollection()
        {
        }

        public ObservableDeviceCollection(IEnumerable<DeviceViewModel> collection)
            : base(collection)
        {
            // The base constructor copies the items without raising CollectionChanged, so they
            // must be indexed here. ToList supplies the IList the helper expects.
            AddToDevicesOnServer(this.ToList());
        }

        internal event EventHandler SelectedChanged;

        public ObservableCollection<object> SelectedItems
        {
            get
            {
                if (this.selectedItems == null)
                {
                    this.selectedItems = new ObservableCollection<object>();
                    this.selectedItems.CollectionChanged += SelectedItems_CollectionChanged;
                }

                return this.selectedItems;
            }
        }

        /// <summary>
        /// Builds a new snapshot on each access. The cast throws if SelectedItems holds anything
        /// other than a DeviceViewModel.
        /// </summary>
        public ReadOnlyCollection<DeviceViewModel> SelectedDevices => new ReadOnlyCollection<DeviceViewModel>(this.SelectedItems.Cast<DeviceViewModel>().ToList());

        public IEnumerable<DeviceViewModel> GetDeviceViewModels(IEnumerable<IdDto> deviceIds)
        {
            Parameter.RequiresNotNull(deviceIds);

            // Ids with no matching device yield null and are skipped. ToList fixes the result, so
            // later changes to the collection don't alter what the caller holds.
            var devices = from deviceId in deviceIds
                          let device = GetDeviceViewModel(deviceId.ServerId, deviceId.Id)
                          where device != null
                          select device;

            return devices.ToList();
        }

        public DeviceViewModel GetDeviceViewModel(ServerId serverId, int deviceId)
        {
            Parameter.Requires(serverId != ServerId.Empty);
            return this.devicesOnServerDictionary.Get(serverId, deviceId);
        }

        public IEnumerable<DeviceViewModel> GetDeviceViewModels(ServerId serverId)
        {
            // Unlike the lookup by id, this overload does not check serverId against
            // ServerId.Empty.
            return this.devicesOnServerDictionary.Get(serverId);
        }

        public void Refresh()
        {
            // Goes through the overridden handler, so this Reset is throttled like every other
            // change.
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        protected virtual void OnSelectedChanged(EventArgs e)
        {
            RaiseEvent(this.SelectedChanged, e);
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            // Reset is deliberately not handled, so a clear does not touch the index here.
            // ClearItems removes the cleared devices itself.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    AddToDevicesOnServer(e.NewItems);
                    break;

                case NotifyCollectionChangedAction.Remove:
                    RemoveFromDevicesOnServer(e.OldItems);
                    break;

                case NotifyCollectionChangedAction.Replace:
                    RemoveFromDevicesOnServer(e.OldItems);
                    AddToDevicesOnServer(e.NewItems);
                    break;
            }

            // Replaces the base notification. Subscribers only ever see the delayed Reset, never
            // individual Add or Remove events.
            ThrottledOnCollectionChangedAsync().FailOnFaulted();
        }

        protected override void ClearItems()
        {
            // Snapshot taken before clearing, because the Reset event carries no OldItems to
            // remove from the index.
            var clearedDevices = this.ToList();
            base.ClearItems();
            RemoveFromDevicesOnServer(clearedDevices);
        }

        private async Task ThrottledOnCollectionChangedAsync()
        {
            if (!this.refreshTask.IsCompleted)
            {
                return;
            }

            // Assigned before the await, so calls made while the delay is pending see an
            // unfinished task and return. For example, changes at 0, 200 and 400 ms give one Reset
            // at about 500 ms, while a change at 600 ms starts a new delay.
            this.refreshTask = TaskEx.Delay(this.collectionChangedInterval);

            await this.refreshTask;

            // Calls the base implementation directly so this Reset is not throttled again.
            base.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        private async Task ThrottledOnSelectedChangedAsync()
        {
            if (!this.refreshSelectedTask.IsCompleted)
            {
                return;
            }

            this.refreshSelectedTask = TaskEx.Delay(this.selectedChangedInterval);

            await this.refreshSelectedTask;

            OnSelectedChanged(EventArgs.Empty);
        }

        private void SelectedItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            ThrottledOnSelectedChangedAsync().FailOnFaulted();
        }

        private void AddToDevicesOnServer(IList devices)
        {
            // The foreach casts each item, so a non-DeviceViewModel item throws
            // InvalidCastException.
            foreach (DeviceViewModel device in devices)
            {
                this.devicesOnServerDictionary.Add(device);
            }
        }

        private void RemoveFromDevicesOnServer(IList devices)
        {
            foreach (DeviceViewModel device in devices)
            {
                this.devicesOnServerDictionary.Remove(device);
            }
        }

        private void RaiseEvent(EventHandler handler, EventArgs e)
        {
            // Taking the handler as a parameter means the null check and the invocation use the
            // same delegate. A null handler means no subscribers, and nothing is raised.
            handler?.Invoke(this, e);
        }
    }
}
