/*
 * Holds the state behind a sidebar tab that lists devices: a thread-safe observable list of device
 * items, the current selection, a filter string and an optional server to filter on. Each
 * DeviceItemModel wraps one DeviceModel and exposes a server name that is looked up through the
 * server information service on every read and is used both for display and for filtering. The
 * view model raises DoubleClick with the chosen items when OnDoubleClick is called, and it
 * re-announces all of its properties once it has loaded.
 */
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentObservableCollection;
using Client.Common;
using Client.Management.Common.Devices;
using Client.Views.Navigation;
using Client.Views.Navigation.Tree;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Client.Properties;
using System.Collections.Generic;

namespace Client.Views.Add.Map.Private.AuxDevices
{
    public class AuxDeviceNavigationViewModel : ViewModelBase, IAuxDeviceNavigationViewModel, ISidebarNavigationTab
    {
        public event EventHandler<DoubleClickEventArgs> DoubleClick;

        /// <summary>
        /// The collections are created here so that bindings never meet a null list, and the tab
        /// title comes from the localized resources.
        /// </summary>
        public AuxDeviceNavigationViewModel()
        {
            Devices = new ConcurrentObservableCollection<DeviceItemModel>();
            SelectedItems = new ObservableCollection<object>();
            Name = Resources.AuxDeviceNavigationTabName;
        }

        public string Name
        {
            get => Get<string>();
            set => Set(value);
        }

        public string AutomationId => "other_devices_tab";

        public bool IsBeta => false;

        public IConcurrentObservableCollection<DeviceItemModel> Devices
        {
            get => Get<IConcurrentObservableCollection<DeviceItemModel>>();
            set => Set(value);
        }

        public ObservableCollection<object> SelectedItems
        {
            get => Get<ObservableCollection<object>>();
            set => Set(value);
        }

        public string Filter
        {
            get => Get<string>();
            set => Set(value);
        }

        /// <summary>
        /// This is a plain auto-property, so unlike the properties around it, setting it raises no
        /// change notification.
        /// </summary>
        public ServerId? FilterOnServerId { get; set; }

        /// <summary>
        /// After the base load handling, a change notification is raised for every property so that
        /// the view reads the current values.
        /// </summary>
        public override void OnLoaded()
        {
            base.OnLoaded();
            NotifyAllPropertiesChanged();
        }

        /// <summary>
        /// The view model is the sender, and the event is skipped when no handler is attached.
        /// </summary>
        internal void OnDoubleClick(IEnumerable<DeviceItemModel> items) => DoubleClick?.Invoke(
            this,
            new DoubleClickEventArgs(items));
    }

    public class DeviceItemModel : Notifier, IFilterable
    {
        private readonly IServerInformationService serverInformationService;

        public DeviceItemModel(
            IServerInformationService serverInformationService, 
            DeviceModel device)
        {
            this.serverInformationService = serverInformationService;
            Device = device;
        }

        public DeviceModel Device
        {
            get => Get<DeviceModel>();
            private set => Set(value);
        }

        public bool IsMultiSelected
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool IsSelected
        {
            get => Get<bool>();
            set => Set(value);
        }

        public string ServerName 
        {
            get
            {
                // The name is null when there is only one server, when no information is found for
                // the device's server, or when the found name is empty. A null Device is looked up
                // as ServerId.Empty. For example, with two servers and a device whose server has
                // the name "", the result is null.
                var name = !serverInformationService.HasMoreThanOneServer ? null : serverInformationService.TryGetServerInformation(Device?.ServerId ?? ServerId.Empty)?.Name;
                return string.IsNullOrEmpty(name) ? null : name;
            }
        }

        /// <summary>
        /// ServerName is computed rather than stored, so callers must raise its change here after
        /// the server information changes for bindings to read it again.
        /// </summary>
        public void RefreshServerName()
        {
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(ServerName)));
        }

        public object[] GetFilterableObjects()
        {
            // A filter matches on the device name or the server name, and the server name may be
            // null here.
            return new object[] { Device.Name, ServerName };
        }
    }
}
