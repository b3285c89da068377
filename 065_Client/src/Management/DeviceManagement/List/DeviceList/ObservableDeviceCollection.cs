/*
 * A device collection that keeps a per-server lookup in step with its items and throttles its
 * notifications. Add, Remove and Replace update devicesOnServerDictionary, and ClearItems empties
 * it. The original change events are never forwarded to listeners. Instead, any change schedules a
 * single delayed Reset, so listeners see at most one Reset per 500 ms window. Changes to
 * SelectedItems raise SelectedChanged in the same way, at most once per 100 ms window.
 */
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.Core.Extensions;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.Devices;

namespace Client.Management.DeviceManagement.List.DeviceList
{
	public class ObservableDeviceCollection : ObservableCollection<DeviceViewModel>
	{
		private readonly TimeSpan collectionChangedInterval = TimeSpan.FromMilliseconds(500);
		private readonly TimeSpan selectedChangedInterval = TimeSpan.FromMilliseconds(100);
		private readonly DevicesOnServerDictionary devicesOnServerDictionary = new();
		private ObservableCollection<object> selectedItems;
		/// <summary>
		/// Both tasks start completed, so the first change opens a throttle window at once.
		/// </summary>
		private Task refreshTask = TaskBuilder.FromIsCompleted();
		private Task refreshSelectedTask = TaskBuilder.FromIsCompleted();


		#region Constructors

		public ObservableDeviceCollection()
		{
		}

		/// <summary>
		/// The base constructor copies the items without raising CollectionChanged, so they must be
		/// registered in the lookup here.
		/// </summary>
		public ObservableDeviceCollection(IEnumerable<DeviceViewModel> collection)
			: base(collection)
		{
			AddToDevicesOnServer(this);
		}

		#endregion

		#region Internal events

		internal event EventHandler SelectedChanged;

		#endregion

		#region Properties

		/// <summary>
		/// Gets the observable collection of items which are selected in the collection.
		/// One can bind the collection view's Selection property to this property to
		/// recieve change notifications when items are selected or deselected.
		/// </summary>
		public ObservableCollection<object> SelectedItems
		{
			// The collection is created lazily, and the handler is attached exactly once, on the
			// first get.
			get
			{
				if (selectedItems == null)
				{
					selectedItems = new ObservableCollection<object>();
					selectedItems.CollectionChanged += SelectedItems_CollectionChanged;
				}
				return selectedItems;
			}
		}

		/// <summary>
		/// This returns a snapshot copy. Cast throws if any selected item is not a DeviceViewModel.
		/// </summary>
		public ReadOnlyCollection<DeviceViewModel> SelectedDevices => SelectedItems.Cast<DeviceViewModel>().ToList().AsReadOnly();

		#endregion

		#region Methods

		/// <summary>
		/// Ids with no match are dropped, so three ids with one unknown give two view models.
		/// </summary>
		public IEnumerable<DeviceViewModel> GetDeviceViewModels(IEnumerable<IdDto> deviceIds)
		{
			Parameter.RequiresNotNull(deviceIds);

			return deviceIds.
					Select(deviceId => new { deviceId, device = GetDeviceViewModel((ServerId)deviceId.ServerId, deviceId.Id) }).
					Where(a => a.device != null).
					Select(a => a.device).
					ToList();
		}

		public DeviceViewModel GetDeviceViewModel(Telvonex.ClientCommunication.Servers.ServerId serverId, int deviceId)
		{
			Parameter.Requires(serverId != ServerId.Empty);

			return devicesOnServerDictionary.Get(serverId, deviceId);
		}

		public IEnumerable<DeviceViewModel> GetDeviceViewModels(ServerId serverId) => devicesOnServerDictionary.Get(serverId);

		/// <summary>
		/// The Reset goes through the override below. It clears the selection and schedules a
		/// throttled Reset, but it leaves the lookup untouched because the items remain.
		/// </summary>
		public void Refresh() => OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));

		protected virtual void OnSelectedChanged(EventArgs e) => SelectedChanged?.Invoke(this, e);

		/// <summary>
		/// base.OnCollectionChanged is never called with e itself. Only the delayed Reset reaches
		/// subscribers.
		/// </summary>
		protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
		{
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
				// Clear runs ClearItems first, so the lookup is already emptied by the time this
				// Reset arrives.
				case NotifyCollectionChangedAction.Reset:
					// Unselect when clearing to avoid unnecessary selection update to the UI. 
					selectedItems?.Clear(); // Will result in a Remove of the selected items in selectedItems.CollectionChanged.
					break;
			}

			// The task is not awaited, so this method returns before the delayed Reset fires.
			ThrottledOnCollectionChangedAsync().CrashOnFaulted();
		}

		protected override void ClearItems()
		{
			RemoveFromDevicesOnServer(this);
			base.ClearItems();
		}

		#endregion

		#region Private methods

		/// <summary>
		/// While a delay is pending, further calls return at once. Changes at 0, 200 and 400 ms
		/// therefore produce one Reset at about 500 ms, and a change at 600 ms opens a new window.
		/// </summary>
		private async Task ThrottledOnCollectionChangedAsync()
		{
			if (!refreshTask.IsCompleted)
			{
				return;
			}

			refreshTask = Task.Delay(collectionChangedInterval);
			await refreshTask;
			base.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
		}

		/// <summary>
		/// This follows the same pattern with 100 ms, folding rapid selection edits into a single
		/// SelectedChanged.
		/// </summary>
		private async Task ThrottledOnSelectedChangedAsync()
		{
			if (!refreshSelectedTask.IsCompleted)
			{
				return;
			}

			refreshSelectedTask = Task.Delay(selectedChangedInterval);
			await refreshSelectedTask;
			OnSelectedChanged(EventArgs.Empty);
		}

		#endregion

		#region Event handlers

		void SelectedItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => ThrottledOnSelectedChangedAsync().CrashOnFaulted();

		private void AddToDevicesOnServer(IList devices)
		{
			foreach (var device in devices.Cast<DeviceViewModel>())
			{
				devicesOnServerDictionary.Add(device);
			}
		}

		private void RemoveFromDevicesOnServer(IList devices)
		{
			foreach (var device in devices.Cast<DeviceViewModel>())
			{
				devicesOnServerDictionary.Remove(device);
			}
		}

		#endregion
	}
}
