/*
 * Shows one non-modal window that lists the I/O ports of the server chosen in a server selection
 * view model, grouped by device, filtered and sorted, and lets the user toggle writable output
 * ports. Setting ServerSelectionViewModel starts a load. The dialog subscribes to flush and
 * state-change events for the current server, fetches that server's ports and replaces Ports.
 * Replacing Ports makes its change callback build a new view with grouping, filter and sorter.
 * Flush events refill the list in place, while state events update a single port when their
 * revision is not older. Event subscriptions and the server-removed handler are released when the
 * window unloads.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.UI;
using Client.Common.RenderWindow;
using Client.Common.UI.Controls;
using Client.Common.UI.Controls.ServerSelection;
using Client.Common.UI.UIHelpers;
using Client.Configuration.Application.Settings.DialogConfiguration;
using Client.Configuration.Devices.IO.Data;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.IO;

namespace Client.Configuration.Devices.IO.UI
{
    /// <summary>
    /// Interaction logic for IOMonitoringDialog.xaml
    /// </summary>
    public partial class IOMonitoringDialog : ChromeWindow
    {
        /// <summary>
        /// Replacing the collection, rather than adding to it, fires Ports_PropertyChanged, which
        /// builds a new grouped, filtered and sorted view over the new collection.
        /// </summary>
        public static readonly DependencyProperty PortsProperty =
            DependencyProperty.Register("Ports",
                                        typeof(ObservableCollection<IOPortDO>),
                                        typeof(IOMonitoringDialog),
                                        new PropertyMetadata(Ports_PropertyChanged));

        /// <summary>
        /// Assigning a view model detaches the old one, loads ports for the new selection and
        /// follows its later selection changes.
        /// </summary>
        public static readonly DependencyProperty ServerSelectionViewModelProperty =
            DependencyProperty.Register("ServerSelectionViewModel",
                                        typeof(IServerSelectionControlViewModel),
                                        typeof(IOMonitoringDialog),
                                        new PropertyMetadata(ServerSelectionViewModelChanged));

        /// <summary>
        /// Holds the column settings created in the constructor.
        /// </summary>
        public static readonly DependencyProperty DialogSettingsProperty =
            DependencyProperty.Register("DialogSettings",
                                        typeof(IDialogSettings),
                                        typeof(IOMonitoringDialog));

        /// <summary>
        /// Holds the view over the current Ports. It is replaced, not changed, each time Ports is
        /// replaced.
        /// </summary>
        private static readonly DependencyProperty PortsCollectionViewProperty =
            DependencyProperty.Register("PortsCollectionView", typeof(ListCollectionView), typeof(IOMonitoringDialog));

        /// <summary>
        /// Allows one dialog at a time: ShowIOMonitoringDialog sets it and the Closed handler
        /// clears it, so a second call brings the open window forward instead of creating another.
        /// </summary>
        private static IOMonitoringDialog staticInstance;

        private readonly IEventMessenger eventMessenger;
        private readonly IServerInformationService serverInformationService;
        private readonly IIOPorts ioPorts;

        /// <summary>
        /// Created by the first SetSorter call that runs after InitializeComponent, and reused for
        /// every later view.
        /// </summary>
        private GridViewSorter portsSorter;
        /// <summary>
        /// Server whose events are currently subscribed. ServerId.Empty means no subscription, and
        /// that guards the unsubscribe calls.
        /// </summary>
        private ServerId currentServerId;

        public IOMonitoringDialog()
        {
            // The lambda builds the defaults: three column keys, each with its default width.
            DialogSettings =
                Configuration.Application.Settings.DialogConfiguration.DialogSettingsFactory.Acquire<IOMonitoringDialog>(() =>
                {
                    var settings = new DialogSettings();

                    settings.Register("PortType", DefaultColumnWidths.IOPortTypeWithIcon, true);
                    settings.Register("PortName", DefaultColumnWidths.IOPortName, true);
                    settings.Register("PortState", DefaultColumnWidths.IOPortActiveState, true);

                    return settings;
                });

            eventMessenger = ServiceLocator.Get<IEventMessenger>();
            serverInformationService = ServiceLocator.Get<IServerInformationService>();
            ioPorts = ServiceLocator.Get<IIOPorts>();
            currentServerId = ServerId.Empty;
            // This assignment fires Ports_PropertyChanged before InitializeComponent, so the
            // SetSorter call inside it returns early because the columns do not exist yet. The
            // SetSorter call two lines below then creates the sorter for this first view.
            Ports = new ObservableCollection<IOPortDO>();
            InitializeComponent();
            SetSorter();
        }

        public ObservableCollection<IOPortDO> Ports
        {
            get { return (ObservableCollection<IOPortDO>)GetValue(PortsProperty); }
            set { SetValue(PortsProperty, value); }
        }

        public IServerSelectionControlViewModel ServerSelectionViewModel
        {
            get { return (IServerSelectionControlViewModel)GetValue(ServerSelectionViewModelProperty); }
            set { SetValue(ServerSelectionViewModelProperty, value); }
        }

        public IDialogSettings DialogSettings
        {
            get { return (IDialogSettings)GetValue(DialogSettingsProperty); }
            set { SetValue(DialogSettingsProperty, value); }
        }

        private ListCollectionView PortsCollectionView
        {
            get { return (ListCollectionView)GetValue(PortsCollectionViewProperty); }
            set { SetValue(PortsCollectionViewProperty, value); }
        }

        /// <summary>
        /// Either brings the existing dialog to the front or creates a new one bound to the given
        /// owner and view model.
        /// </summary>
        public static void ShowIOMonitoringDialog(Window owner, IServerSelectionControlViewModel viewModel)
        {
            if (staticInstance != null)
            {
                //bring to front
                staticInstance.Activate();
            }
            else
            {
                // Setting ServerSelectionViewModel in the initializer starts the first port load
                // before Show. The load finishes asynchronously.
                staticInstance = new IOMonitoringDialog
                {
                    Owner = owner,
                    ServerSelectionViewModel = viewModel
                };

                // Clearing the static reference on close lets the next call create a fresh window.
                staticInstance.Closed += (a, b) => { staticInstance = null; };
                staticInstance.Show();
            }
        }

        /// <summary>
        /// Filter and sorter belong to the old view, so both are applied again to the view built
        /// for each new collection.
        /// </summary>
        private static void Ports_PropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var dialog = (IOMonitoringDialog)sender;

            dialog.PortsCollectionView = new ListCollectionView(
                (ObservableCollection<IOPortDO>)e.NewValue);

            // The "Device.Name" path groups ports under the name of their device.
            dialog.PortsCollectionView.GroupDescriptions.Add(new PropertyGroupDescription("Device.Name"));

            dialog.SetFilter();
            dialog.SetSorter();
        }

        private static void ServerSelectionViewModelChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var dialog = (IOMonitoringDialog)sender;

            // The old view model and server subscriptions are released first, so handlers are not
            // attached twice.
            if (e.OldValue != null)
            {
                var vm = (IServerSelectionControlViewModel)e.OldValue;
                vm.ServerSelectionChanged -= dialog.ServerSelectionChanged;
                dialog.UnSubscribeToServerEvents();
            }

            var viewModel = (IServerSelectionControlViewModel)e.NewValue;
            // The null arguments are unused. The call runs the same reload as a real selection
            // change, and its synchronous part subscribes and sets currentServerId before the
            // first await.
            dialog.ServerSelectionChanged(null, null);

            viewModel.ServerSelectionChanged += dialog.ServerSelectionChanged;

            // Subscribes only if ServerSelectionChangedAsync has not already subscribed for this
            // server; Unsubscribe is called once per event type.
            if (dialog.currentServerId != dialog.ServerSelectionViewModel.SelectedServerId)
            {
                dialog.SubscribeToServerEvents(dialog.ServerSelectionViewModel.SelectedServerId);
            }
        }

        private void ServerSelectionChanged(object sender, ServerSelectionChangedEventArgs e)
        {
            // Starts the reload without awaiting it and hands the task to FailOnFaulted.
            ServerSelectionChangedAsync().FailOnFaulted();
        }

        /// <summary>
        /// Steps run in order: drop the old subscriptions, subscribe for the new server, fetch its
        /// ports, replace Ports, then clear the search text.
        /// </summary>
        private async Task ServerSelectionChangedAsync()
        {
            // When currentServerId is Empty nothing is subscribed, so the first load skips
            // unsubscribing.
            if (currentServerId != ServerId.Empty)
            {
                UnSubscribeToServerEvents();
            }

            SubscribeToServerEvents(ServerSelectionViewModel.SelectedServerId);

            IList<IOPortDO> ports = await ioPorts.GetIOPortsAsync(this, ServerSelectionViewModel.SelectedServerId);
            // A null result becomes an empty list, so Ports is never set to null. Replacing the
            // collection rebuilds the view through Ports_PropertyChanged.
            Ports = new ObservableCollection<IOPortDO>(ports ?? new List<IOPortDO>());
            // Resets the free-text filter for the newly loaded server.
            searchControl.Text = string.Empty;
        }

        private void SearchControl_TextChanged(object sender, TextEventArgs e)
        {
            // The filter reads searchControl.Text each time it runs, so a refresh is enough to
            // apply the new text.
            PortsCollectionView.Refresh();
        }

        private void SubscribeToServerEvents(ServerId serverId)
        {
            // Set before subscribing because both predicates read the field when an event arrives,
            // not a captured value. For example, after switching from server A to server B, a late
            // event for A fails the check.
            currentServerId = serverId;
            eventMessenger.Subscribe<IOPortFlushRequiredEventArgs>(
                HandleFlushRequired,
                e => e.ServerId == currentServerId);
            eventMessenger.Subscribe<IOPortStateChangedEventArgs>(HandlePortChanged, e => e.ServerId == currentServerId);
        }

        /// <summary>
        /// Removes both handlers and leaves currentServerId unchanged.
        /// </summary>
        private void UnSubscribeToServerEvents()
        {
            eventMessenger.Unsubscribe<IOPortFlushRequiredEventArgs>(HandleFlushRequired);
            eventMessenger.Unsubscribe<IOPortStateChangedEventArgs>(HandlePortChanged);
        }

        private void HandleFlushRequired(IOPortFlushRequiredEventArgs e)
        {
            // BeginInvoke queues the reload on the dialog's dispatcher, so Ports is changed on the
            // UI thread.
            Dispatcher.BeginInvoke((ThreadStart)delegate
            {
                HandleFlushRequiredAsync().FailOnFaulted();
            });
        }

        /// <summary>
        /// Refills the existing Ports instead of replacing it, so the current view keeps its
        /// grouping, filter and sort. A null result leaves the list unchanged.
        /// InvalidOperationException is logged, and other exceptions reach FailOnFaulted.
        /// </summary>
        private async Task HandleFlushRequiredAsync()
        {
            try
            {
                // Uses the selection at the time the reload runs, not the server named in the
                // event.
                ServerId serverId = ServerSelectionViewModel.SelectedServerId;
                IList<IOPortDO> devicePorts = await ioPorts.GetIOPortsAsync(this, serverId);

                if (devicePorts != null)
                {
                    Ports.Clear();

                    foreach (IOPortDO port in devicePorts)
                    {
                        Ports.Add(port);
                    }
                }
            }
            catch (InvalidOperationException x)
            {
                Log.Warn("Updating IO ports failed. {0}", x);
            }
        }

        private void HandlePortChanged(IOPortStateChangedEventArgs e)
        {
            // Applies a state only when the event's revision is not older than the port's. With a
            // port at revision 7, an event with revision "9" raises it to 9 and applies the state
            // if it differs. An event with "5" is ignored, and one with "7" still applies.
            Dispatcher.BeginInvoke((ThreadStart)delegate
            {
                IOPortDO port = Ports.FirstOrDefault(p => p.Id == e.ChangedObjectsId);
                long revision = long.Parse(e.Revision, CultureInfo.InvariantCulture);
                
                if (port != null && port.Revision <= revision)
                {
                    port.Revision = revision;
                    if (port.State != e.State)
                    {
                        port.State = e.State;
                        // Refresh applies the filter and sort again, because the state text takes
                        // part in both.
                        PortsCollectionView.Refresh();
                    }
                }
            });
        }

        private void ExecuteChangeState(object sender, RoutedEventArgs e)
        {
            ExecuteChangeStateAsync().FailOnFaulted();
        }

        /// <summary>
        /// Toggles the selected port: Off becomes On and On becomes Off. Any other state maps to
        /// Undefined, and then nothing is sent.
        /// </summary>
        private async Task ExecuteChangeStateAsync()
        {
            var port = PortsListView.SelectedItem as IOPortDO;

            if (IsPortChangeable(port))
            {
                IOStateDto newState;

                switch (port.State)
                {
                    case IOStateDto.Off:
                        newState = IOStateDto.On;
                        break;
                    case IOStateDto.On:
                        newState = IOStateDto.Off;
                        break;
                    default:
                        newState = IOStateDto.Undefined;
                        break;
                }

                if (newState != IOStateDto.Undefined)
                {
                    // The port shows Pending while the call runs. On success it stays Pending
                    // until a state event or a reload replaces it.
                    port.State = IOStateDto.Pending;
                    PortsCollectionView.Refresh();

                    var success = await ioPorts.SetStateAsync(
                        this, 
                        ServerSelectionViewModel.SelectedServerId, 
                        port.Id.Value, 
                        newState);

                    if (!success)
                    {
                        // Undefined makes IsPortChangeable false, so the port cannot be toggled
                        // again until a new state arrives.
                        port.State = IOStateDto.Undefined;
                        PortsCollectionView.Refresh();
                    }
                }
            }
        }

        private void CanExecuteIsChangeablePortSelected(object sender, CanExecuteRoutedEventArgs e)
        {
            // Enables the toggle command only for a selected, writable output port in a known
            // state.
            e.CanExecute = IsPortChangeable(PortsListView.SelectedItem as IOPortDO);
            e.Handled = true;
        }

        private void ExecuteCloseWindow(object sender, ExecutedRoutedEventArgs e)
        {
            Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            WindowHelper.SetupResizing(this);
            PortsListView.MaxHeight = Double.PositiveInfinity;
            // Pairs with the removal in Window_Unloaded.
            serverInformationService.ServerRemoved += HandleServerRemoved;
        }

        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribes only when a server was subscribed, matching the Empty check in
            // ServerSelectionChangedAsync.
            if (currentServerId != ServerId.Empty)
            {
                UnSubscribeToServerEvents();
            }
            if (ServerSelectionViewModel != null)
            {
                ServerSelectionViewModel.ServerSelectionChanged -= ServerSelectionChanged;
            }

            serverInformationService.ServerRemoved -= HandleServerRemoved;
        }

        private void HandleServerRemoved(object sender, ServersChangedEventArgs e)
        {
            // Closes only when no server remains at all. Removing one of several servers leaves
            // the dialog open.
            if (!serverInformationService.HasAnyServer)
            {
                Close();
            }
        }

        private void OnPortsColumnHeaderClicked(object sender, RoutedEventArgs e)
        {
            // Sorts by the property registered for the clicked column header.
            portsSorter.PerformSort(this, e.OriginalSource as GridViewColumnHeader);
        }

        private static bool IsPortChangeable(IOPortDO port)
        {
            // A null selection returns false. The port must be an output, in a known state and
            // writable by the user.
            return port != null && port.IsOutput && port.State != IOStateDto.Undefined && port.UserPrivileges.HasWriteAccess;
        }

        private void SetSorter()
        {
            // The sorter is built once, and each new view is attached to it; the view is always
            // sorted by device first and then by type. Columns exist only after InitializeComponent.
            if (PortsTypeColumn == null)
            {
                return;
            }

            if (portsSorter == null)
            {
                portsSorter = new GridViewSorter();
                // Maps each column to the property its header click sorts by.
                portsSorter.RegisterSortCombination(PortsTypeColumn, "TypeAsString");
                portsSorter.RegisterSortCombination(PortsNameColumn, "SortableName");
                portsSorter.RegisterSortCombination(PortsStateColumn, "StateAsString");
                portsSorter.CollectionView = PortsCollectionView;
                portsSorter.PrimaryProperty = "Device.SortableName";
                portsSorter.SetSecondaryItem(PortsTypeColumn);
                portsSorter.PerformSort(this, PortsTypeColumn);
            }
            else
            {
                portsSorter.CollectionView = PortsCollectionView;
                portsSorter.PrimaryProperty = "Device.SortableName";
                portsSorter.SetSecondaryItem(PortsTypeColumn);
                portsSorter.PerformSort(this, PortsTypeColumn);
            }
        }

        private void SetFilter()
        {
            // Ports that are disabled or lack read access are hidden. Any other port must match
            // the free text in its device name, port name or state text. Items that are not
            // IOPortDO are excluded.
            PortsCollectionView.Filter = o =>
            {
                var port = o as IOPortDO;
                if (port != null)
                {
                    if (!port.IsEnabled)
                    {
                        return false;
                    }

                    if (!port.UserPrivileges.HasReadAccess)
                    {
                        return false;
                    }

                    return SearchControl.FreeTextSearch(
                        searchControl.Text,
                        port.Device.Name,
                        port.Name,
                        port.StateAsString);
                }

                return false;
            };
        }
    }
}
