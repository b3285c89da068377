/*
 * Shows the I/O ports configured on the selected server in a list that is grouped by device name,
 * filtered by free-text search and sorted through column headers. Assigning a new Ports collection
 * rebuilds the collection view and reapplies the filter and sort. A server selection change
 * fetches that server's ports and assigns them as a new collection. The add, edit, reload and
 * remove commands send their changes through the IIOPorts service and then refill the existing
 * collection with the ports it returns. Whether a command is enabled depends on the permission
 * cache for the selected server and on how many list items are selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using Telvonex.ClientCommunication.Servers;
using Client.Common.UI;
using Client.Common.UI.Controls;
using Client.Common.UI.Controls.ServerSelection;
using Client.Common.UI.UIHelpers;
using Client.Common.Cache;
using Client.Configuration.Devices.IO.Data;
using Telvonex.ClientCommunication.Prism;
using Telvonex.UI;
using Client.Configuration.Application.Settings.DialogConfiguration;
using Telvonex.UI.Mvvm;
using System.Windows.Data;

namespace Client.Configuration.Devices.IO.UI
{
    /// <summary>
    /// Contains io ports that have been added to the server
    /// </summary>
    public partial class AddedPortsDialog
    {
        /// <summary>
        /// Its change callback runs only when a different collection instance is assigned. Clearing
        /// or adding items to the current collection keeps the existing view, with its filter and
        /// sort.
        /// </summary>
        public static readonly DependencyProperty PortsProperty = DependencyProperty.Register(
            "Ports",
            typeof(ObservableCollection<IOPortDO>),
            typeof(AddedPortsDialog),
            new PropertyMetadata(Ports_PropertyChanged));

        /// <summary>
        /// Its change callback moves the ServerSelectionChanged subscription from the old view
        /// model to the new one.
        /// </summary>
        public static readonly DependencyProperty ServerSelectionViewModelProperty = DependencyProperty.Register(
            "ServerSelectionViewModel",
            typeof(IServerSelectionControlViewModel),
            typeof(AddedPortsDialog),
            new PropertyMetadata(ServerSelectionViewModelChanged));

        public static readonly DependencyProperty SettingsProperty = DependencyProperty.Register(
            "Settings",
            typeof(IDialogSettings),
            typeof(AddedPortsDialog));

        /// <summary>
        /// Holds the grouped, filtered and sorted view over Ports. A new view replaces it whenever
        /// Ports is replaced.
        /// </summary>
        private static readonly DependencyProperty PortsCollectionViewProperty = DependencyProperty.Register(
            "PortsCollectionView",
            typeof(ListCollectionView),
            typeof(AddedPortsDialog));

        private readonly IIOPorts ioPorts;
        private readonly ICacheService cacheService;
        private readonly IViewService viewService;
        /// <summary>
        /// Created on the first Ports assignment and kept afterwards, so its column registrations
        /// happen once. Each later view is attached to the same instance.
        /// </summary>
        private GridViewSorter sorter;

        public AddedPortsDialog()
        {
            // The lambda supplies dialog settings with the Type, Name and State columns registered
            // at their default widths.
            Settings = DialogSettingsFactory.Acquire<AddedPortsDialog>(
                () =>
                {
                    var dialogSettings = new DialogSettings<AddedPortsDialog>();
                    dialogSettings.Columns.Register("Type", DefaultColumnWidths.IOPortTypeWithIcon, true);
                    dialogSettings.Columns.Register("Name", DefaultColumnWidths.IOPortName, true);
                    dialogSettings.Columns.Register("State", DefaultColumnWidths.IOPortState, true);
                    return dialogSettings;
                });

            ioPorts = ServiceLocator.Get<IIOPorts>();
            cacheService = ServiceLocator.Get<ICacheService>();
            viewService = ServiceLocator.Get<IViewService>();
            InitializeComponent();
        }

        public IDialogSettings Settings
        {
            get
            {
                return (IDialogSettings)GetValue(SettingsProperty);
            }
            set
            {
                SetValue(SettingsProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the added ports
        /// </summary>
        public ObservableCollection<IOPortDO> Ports
        {
            get
            {
                return (ObservableCollection<IOPortDO>)GetValue(PortsProperty);
            }
            set
            {
                SetValue(PortsProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the ServerSelection
        /// </summary>
        public IServerSelectionControlViewModel ServerSelectionViewModel
        {
            get
            {
                return (IServerSelectionControlViewModel)GetValue(ServerSelectionViewModelProperty);
            }
            set
            {
                SetValue(ServerSelectionViewModelProperty, value);
            }
        }

        private ListCollectionView PortsCollectionView
        {
            get
            {
                return (ListCollectionView)GetValue(PortsCollectionViewProperty);
            }
            set
            {
                SetValue(PortsCollectionViewProperty, value);
            }
        }

        /// <summary>
        /// Needs a non-null ServerSelectionViewModel, which every CanExecute handler checks before
        /// reading this. Gives false when no permission cache exists for the selected server.
        /// </summary>
        private bool CanManageIO
        {
            get
            {
                var cache = cacheService.TryGetCache<Configuration.Server.UserPermission.IUserPermissionCache>(ServerSelectionViewModel.SelectedServerId);
                return cache != null && cache.Permissions.CanManageIO;
            }
        }

        /// <summary>
        /// Reload the added ports from the server
        /// </summary>
        public async Task RefreshPortsAsync(Window owner)
        {
            // Ports must already be set. The list is emptied before the await, so it shows no
            // ports while loading and stays empty if the service returns null. Items change in
            // place, so Ports_PropertyChanged does not run and the current view is kept.
            Ports.Clear();

            var ports = await ioPorts.GetIOPortsAsync(owner, ServerSelectionViewModel.SelectedServerId);
            if (ports != null)
            {
                foreach (var port in ports)
                {
                    Ports.Add(port);
                }
            }
        }

        private static void Ports_PropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var dialog = (AddedPortsDialog)sender;

            // Grouping on the device name places all ports of one device under a shared group
            // header.
            dialog.PortsCollectionView = new ListCollectionView((ObservableCollection<IOPortDO>)e.NewValue);
            dialog.PortsCollectionView.GroupDescriptions.Add(new PropertyGroupDescription("Device.Name"));

            // A new view starts without filter or sort, so both must be applied to it here.
            dialog.SetFilter();
            dialog.SetSorter();
        }

        private static void ServerSelectionViewModelChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var dialog = (AddedPortsDialog)sender;

            // Detaching from the old view model stops a view model that is no longer shown from
            // reloading this dialog.
            var server = (IServerSelectionControlViewModel)e.OldValue;
            if (server != null)
            {
                server.ServerSelectionChanged -= dialog.HandleServerSelectionChanged;
            }

            server = (IServerSelectionControlViewModel)e.NewValue;
            if (server != null)
            {
                server.ServerSelectionChanged += dialog.HandleServerSelectionChanged;
            }
        }

        private void SetSorter()
        {
            if (sorter == null)
            {
                sorter = new GridViewSorter();
                sorter.RegisterSortCombination(TypeColumn, "PortType");
                sorter.RegisterSortCombination(NameColumn, "SortableName");
                sorter.RegisterSortCombination(InactiveStateColumn, "ActiveStateName");
                sorter.RegisterSortCombination(ActiveStateColumn, "InactiveStateName");
            }

            // Each new view gets the sorter's state again: Device.SortableName as the primary
            // property, Name as the secondary column, and an initial sort on the Name column.
            sorter.CollectionView = PortsCollectionView;
            sorter.PrimaryProperty = "Device.SortableName";
            sorter.SetSecondaryItem(NameColumn);
            sorter.PerformSort(this, NameColumn);
        }

        private void SetFilter()
        {
            // Hides items that are not IOPortDO, disabled ports, and ports without read access.
            // Remaining ports must match the search text in their name, type text, active state
            // name or inactive state name. The filter reruns only when the view is refreshed.
            PortsCollectionView.Filter = o =>
            {
                var port = o as IOPortDO;
                if (port != null && port.IsEnabled && port.UserPrivileges.HasReadAccess)
                {
                    return SearchControl.FreeTextSearch(
                        searchControl.Text,
                        new[]
                        {
                            port.Name,
                            port.TypeAsString,
                            port.ActiveStateName,
                            port.InactiveStateName
                        });
                }

                return false;
            };
        }

        /// <summary>
        /// Refilling the same collection keeps the view with its grouping, filter and sort. The
        /// first item in the filtered and sorted order is then made current.
        /// </summary>
        private void ReplacePorts(IEnumerable<IOPortDO> ports)
        {
            Ports.Clear();

            foreach (var port in ports)
            {
                Ports.Add(port);
            }

            PortsCollectionView.MoveCurrentToFirst();
        }

        private void HandleServerSelectionChanged(object sender, ServerSelectionChangedEventArgs e)
        {
            // Event handlers cannot await, so the task is started here and handed to
            // FailOnFaulted. The command handlers below use the same pattern.
            HandleServerSelectionChangedAsync().FailOnFaulted();
        }

        private async Task HandleServerSelectionChangedAsync()
        {
            var ports =
                await ioPorts.GetIOPortsAsync(this, ServerSelectionViewModel.SelectedServerId);

            // Unlike ReplacePorts, this assigns a new collection, so Ports_PropertyChanged builds
            // a new view for the newly selected server. A null result gives an empty list.
            Ports = ports != null
                ? new ObservableCollection<IOPortDO>(ports)
                : new ObservableCollection<IOPortDO>();

            // Clears the search text so the previous server's search does not filter the new list.
            searchControl.Text = string.Empty;
        }

        private void ExecuteAddPort(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            ExecuteAddPortAsync().FailOnFaulted();
        }

        private async Task ExecuteAddPortAsync()
        {
            // The server id is read once, so the update goes to the server the add dialog was
            // opened for.
            var serverId = ServerSelectionViewModel.SelectedServerId;
            // The port list passed to the add dialog comes fresh from the service rather than from
            // Ports. A null result becomes an empty list.
            var ports = await ioPorts.GetIOPortsAsync(this, serverId);

            if (ports == null)
            {
                ports = new List<IOPortDO>();
            }

            var dlg = new AddPortsDialog(serverId, viewService)
            {
                Owner = this,
                Title = Properties.Resources.IOPortDialog_AddTitle,
                Ports = new ObservableCollection<IOPortDO>(ports),
                RefreshAddedPorts = window => RefreshPortsAsync(window).FailOnFaulted()
            };

            var result = dlg.ShowDialog();
            if (result.HasValue && result.Value)
            {
                // Only the ports chosen in the add dialog are sent. The list the service returns
                // then replaces the shown ports.
                var updatedports = await ioPorts.UpdateAsync(this, serverId, dlg.AddedPorts);
                if (updatedports != null)
                {
                    ReplacePorts(updatedports);
                }
            }
        }

        private void ExecuteEditPort(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            ExecuteEditPortAsync().FailOnFaulted();
        }

        private async Task ExecuteEditPortAsync()
        {
            // CanExecuteEditPort enables this command only when exactly one item is selected. The
            // edit works on a clone, so cancelling leaves the listed port unchanged.
            var port = ListViewPorts.SelectedItem as IOPortDO;
            var serverId = ServerSelectionViewModel.SelectedServerId;

            var dialog = new IOPortDialog(serverId)
            {
                Owner = this,
                Title = Properties.Resources.IOPortDialog_EditTitle,
                Port = (IOPortDO)port.Clone(),
            };

            var result = dialog.ShowDialog();
            if (result.HasValue && result.Value)
            {
                var updatedports = await ioPorts.UpdateAsync(this, serverId, new List<IOPortDO> { dialog.Port });
                if (updatedports != null)
                {
                    ReplacePorts(updatedports);
                }
            }
        }

        private void ExecuteReloadDevicePorts(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            ExecuteReloadDevicePortsAsync().FailOnFaulted();
        }

        private async Task ExecuteReloadDevicePortsAsync()
        {
            // Regex.Unescape turns escape sequences in the resource text, such as \n, into real
            // characters. Any answer other than Yes cancels the reload.
            if (viewService.ShowMessageBox(this, global::System.Text.RegularExpressions.Regex.Unescape(Properties.Resources.IOPorts_ReloadIoPorts), Properties.Resources.IOPorts_ReloadIoPorts_Title, MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
            {
                return;
            }

            var devices = new List<IOPortDeviceDO>();
            // Device ids already seen are tracked so each device is sent once. For example,
            // selecting ports A1 and A2 of device 7 and B1 of device 9 sends devices 7 and 9.
            var handledDevice = new List<int>();

            foreach (IOPortDO selectedPort in ListViewPorts.SelectedItems)
            {
                if (handledDevice.Contains(selectedPort.Device.Id))
                {
                    continue;
                }

                handledDevice.Add(selectedPort.Device.Id);
                devices.Add(selectedPort.Device);
            }

            var ports = await ioPorts.ReloadDevicePortsAsync(this, ServerSelectionViewModel.SelectedServerId, devices);
            if (ports != null)
            {
                ReplacePorts(ports);
            }
        }

        private void ExecuteRemovePorts(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            ExecuteRemovePortsAsync().FailOnFaulted();
        }

        private async Task ExecuteRemovePortsAsync()
        {
            // Only an explicit No cancels.
            if (viewService.ShowMessageBox(this, Properties.Resources.AddedPortsDialog_Delete_Confirm, Title, MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.No)
            {
                return;
            }

            // The selection is copied before the await, so it cannot change while the request
            // runs.
            var selectedports = ListViewPorts.SelectedItems.Cast<IOPortDO>().ToList();
            // Removing a port disables it. The filter hides disabled ports, so they drop out of
            // the refilled list.
            var ports = await ioPorts.DisablePortsAsync(this, ServerSelectionViewModel.SelectedServerId, selectedports);
            if (ports != null)
            {
                ReplacePorts(ports);
            }
        }

        #region canEx

        private void CanExecuteAdd(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            // Returning early leaves the event unhandled and CanExecute at its default of false.
            if (ServerSelectionViewModel == null)
            {
                return;
            }

            e.CanExecute = CanManageIO;
            e.Handled = true;
        }

        private void CanExecuteEditPort(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            if (ServerSelectionViewModel == null)
            {
                return;
            }

            // Edit acts on a single port, so it is enabled only when exactly one item is selected.
            e.CanExecute = CanManageIO && ListViewPorts.SelectedItems.Count == 1;
            e.Handled = true;
        }

        private void CanExecuteExecuteRemovePorts(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            if (ServerSelectionViewModel == null)
            {
                return;
            }

            // Removal accepts any number of selected ports, but at least one.
            e.CanExecute = CanManageIO && ListViewPorts.SelectedItems.Count > 0;
            e.Handled = true;
        }

        private void CanExecuteReloadDevicePorts(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            if (ServerSelectionViewModel == null)
            {
                return;
            }

            // Each selected port contributes its device to the reload, so at least one must be
            // selected.
            e.CanExecute = CanManageIO && ListViewPorts.SelectedItems.Count > 0;
            e.Handled = true;
        }

        #endregion

        #region events

        #region dialog events

        /// <summary>
        /// Calls the edit handler directly with null arguments, which it does not read.
        /// CanExecuteEditPort is not consulted here. With several ports selected, the edit uses
        /// ListViewPorts.SelectedItem.
        /// </summary>
        private void OnEdit(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (ListViewPorts.SelectedItems.Count > 0)
            {
                ExecuteEditPort(this, null);
            }
        }

        private void SearchControl_TextChanged(object sender, TextEventArgs e)
        {
            // Rerunning the filter over every item applies the new search text.
            PortsCollectionView.Refresh();
        }

        #endregion

        private void OnColumnHeaderClicked(object sender, RoutedEventArgs e)
        {
            // The "as" cast gives null when the click did not come from a column header.
            sorter.PerformSort(this, e.OriginalSource as GridViewColumnHeader);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Enable min max
            WindowHelper.SetupResizing(this);

            // Disable ListView scrolling
            ListViewPorts.MaxHeight = double.MaxValue;
        }

        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            // Make sure we unregister view model evens to prevent memory leaks
            if (ServerSelectionViewModel != null)
            {
                ServerSelectionViewModel.ServerSelectionChanged -= HandleServerSelectionChanged;
            }
        }

        #endregion
    }
}
