using Telvonex.Core.DependencyInjection;
namespace Client.Configuration.Server.IOSettings
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Input;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using Telvonex.UI.Mvvm;
    using Telvonex.UI.Mvvm.ConcurrentObservableCollection;
    using Telvonex.UI.UIDispatcher;
    using Client.Common.UI.Controls.ServerSelection;
    using Client.Configuration.Tab;
    using Client.Configuration.Tab.ConfigurationItems;
    using Client.Configuration.Devices.IO;
    using Client.Configuration.Devices.IO.Data;
    using Client.Configuration.Devices.IO.UI;
    using CA.Core.FeatureToggling;
    using WindowsClientApi.Common.ServerManagement;
    using WindowsClientApi.Common.UserHandling.PrincipalIdentity;
    using WindowsClientApi.DeviceHandling.IO;

    /// <summary>
    /// View model for viewing / editing port configuration
    /// </summary>
    [AcsOnly]
    public class IOPortsViewModel : RecordingConfigurationItemBase
    {
        /// <summary>
        /// Service for managing views (opening dialogs, message boxes et c)
        /// </summary>
        private readonly IViewService viewService;

        /// <summary>
        /// Service for IO ports
        /// </summary>
        private readonly IIOPorts ioPorts;

        /// <summary>
        /// IO facade.
        /// </summary>
        private readonly IIOFacade ioFacade;

        /// <summary>
        /// Service for dispatching actions on the UI thread.
        /// </summary>
        private readonly IDispatcherService dispatcherService;

        /// <summary>
        /// Handle of CancelToken for ongoing "load" command.
        /// </summary>
        private CancellationTokenSource loadCts;

        /// <summary>
        /// Initializes a new instance of the <see cref="IOPortsViewModel"/> class.
        /// </summary>
        /// <param name="viewService">The view service.</param>
        /// <param name="ioPorts">The IO ports service</param>
        /// <param name="ioFacade">IO facade</param>
        /// <param name="dispatcherService">The dispatcher service</param>
        /// <param name="serverSelectionControlViewModel">The server selection view model</param>
        public IOPortsViewModel(IViewService viewService, IIOPorts ioPorts, IIOFacade ioFacade, IDispatcherService dispatcherService, IConfigServerSelectionControlViewModel serverSelectionControlViewModel)
        {
            this.viewService = viewService;
            this.ioPorts = ioPorts;
            this.ioFacade = ioFacade;
            this.dispatcherService = dispatcherService;
            this.ServerSelectionViewModel = serverSelectionControlViewModel;
            // The server picker uses the same permission check as this page, so it only offers
            // servers where the user can manage IO.
            this.ServerSelectionViewModel.HasPermission = HasAccess;

            // initialize commands
            this.SelectedItems = new ObservableCollection<object>();
            this.Ports = new ConcurrentObservableCollection<IOPortDO>();
            // Edit only runs with exactly one row selected, and remove and reload need at least
            // one. OnSelectionChanged forces WPF to re-evaluate these predicates.
            this.EditPortCommand = new RelayCommandAsync(EditPortAsync, () => this.OneSelected);
            this.RemovePortCommand = new RelayCommandAsync(this.RemovePortsAsync, () => this.AnySelected);
            this.AddPortCommand = new RelayCommandAsync(AddPortAsync);
            this.ReloadPortsCommand = new RelayCommandAsync(this.ReloadPortsAsync, () => this.AnySelected);
            // The view applies this predicate on top of the text filter, so disabled ports and
            // ports without read access never appear in the list.
            this.FilterOnPredicate = FilterPorts;
        }

        /// <inheritdoc />
        public override string HelpTopic => "t10129650";

        /// <inheritdoc />
        public override string AutomationId => "io_ports_config_item";

        /// <inheritdoc />
        public override string Title => Properties.Resources.IOSettingsDialog_Title;

        /// <inheritdoc />
        public override string ToolTip => Properties.Resources.Configuration_IOPorts_ToolTip;

        /// <inheritdoc />
        public override ConfigureItemSortOrder Order => ConfigureItemSortOrder.ServerIOSettings;

        /// <summary>Gets the command for add IO port</summary>
        public ICommand AddPortCommand { get; }

        /// <summary>Gets the command for edit IO port</summary>
        public ICommand EditPortCommand { get; }

        /// <summary>Gets the command for remove IO port</summary>
        public ICommand RemovePortCommand { get; }

        /// <summary>Gets the command for reload IO ports</summary>
        public ICommand ReloadPortsCommand { get; }

        /// <summary>Gets the server selection view model.</summary>
        public IConfigServerSelectionControlViewModel ServerSelectionViewModel
        {
            get => this.Get<IConfigServerSelectionControlViewModel>();
            private set => this.Set(value);
        }

        /// <summary>Gets or sets a value indicating a filter description.</summary>
        public string Filter
        {
            get => this.Get<string>();
            set => this.Set(value);
        }

        /// <summary>Gets filter predicate function.</summary>
        public Predicate<object> FilterOnPredicate { get; }

        /// <summary>Gets or sets a value indicating whether there is a task loading ports.</summary>
        public bool IsLoading
        {
            get => this.Get<bool>();
            set => this.Set(value);
        }

        /// <summary>Gets a value indicating if there are any ports selected</summary>
        public bool AnySelected => this.SelectedItems?.Any() ?? false;

        /// <summary>Gets a value indicating if exactly one port is selected</summary>
        public bool OneSelected => this.SelectedItems?.Count == 1;

        /// <summary>Gets the list of ports that are currently selected.</summary>
        public ObservableCollection<object> SelectedItems
        {
            get => this.Get<ObservableCollection<object>>();
            set => this.Set(value);
        }

        /// <summary>Gets or sets the ports configured for the selected server</summary>
        public IConcurrentObservableCollection<IOPortDO> Ports
        {
            get => this.Get<IConcurrentObservableCollection<IOPortDO>>();
            private set => this.Set(value);
        }

        /// <inheritdoc />
        public override bool HasAccess(TotalUserPermissionsDto permissions)
        {
            return permissions.CanManageIO;
        }

        /// <inheritdoc />
        public override void OnLoaded()
        {
            base.OnLoaded();
            // Handlers are attached on load and detached on unload, so the page reacts to server
            // changes only while it is shown and is not kept alive by the selection view model.
            this.ServerSelectionViewModel.ServerSelectionChanged += this.OnServerSelectionChanged;
            this.ServerSelectionViewModel.SelectedServerConnectionStateChanged += this.OnSelectedServerConnectionStateChanged;
            // Loads the initial list for whichever server is already selected. Nothing happens
            // when no server is selected yet.
            this.UpdatePorts();
        }

        /// <inheritdoc />
        public override void OnUnloaded()
        {
            base.OnUnloaded();
            this.ServerSelectionViewModel.ServerSelectionChanged -= this.OnServerSelectionChanged;
            this.ServerSelectionViewModel.SelectedServerConnectionStateChanged -= this.OnSelectedServerConnectionStateChanged;

            // Cancels a load still running when the page closes, so it cannot overwrite Ports or
            // show an error box after unloading.
            this.loadCts?.Cancel();
            this.loadCts?.Dispose();
            this.loadCts = null;

            // SelectedItems can be replaced through its public setter, so it is checked for null
            // before unhooking and clearing.
            if (this.SelectedItems != null)
            {
                // The handler is removed here but never added in this class. Removing a handler
                // that was never attached has no effect.
                this.SelectedItems.CollectionChanged -= OnSelectionChanged;
                this.SelectedItems.Clear();
            }
        }

        /// <inheritdoc />
        public override object[] GetFilterableObjects()
        {
            // Adds "IO" as a search term besides the title, tooltip and group, so searching for
            // "IO" finds this page.
            return new object[] { this.Title, this.ToolTip, this.Group, "IO"};
        }

        /// <summary>
        /// Requeries the state of the commands when the selection changes.
        /// </summary>
        private static void OnSelectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// Performs 'loading' by updating the port list from the user's perspective.
        /// </summary>
        /// <remarks>
        /// Loading isn't really loading, nothing is configured on the server at this point.
        /// It's really more like a "refresh" command.
        /// </remarks>
        private void UpdatePorts()
        {
            // try to cancel any ongoing loading
            this.loadCts?.Cancel();
            // Only one load runs at a time. The previous token is cancelled before a new one
            // replaces it, so a slow earlier reply for another server is dropped rather than
            // shown.
            this.loadCts?.Dispose();
            this.loadCts = null;

            // prepare for new loading
            this.loadCts = new CancellationTokenSource();
            // This is fire and forget. FailOnFaulted handles faults, and UpdatePortsAsync catches
            // non-fatal errors itself.
            this.UpdatePortsAsync(this.ServerSelectionViewModel.SelectedServerId, this.loadCts.Token).FailOnFaulted();
        }

        /// <summary>
        /// Performs 'loading' by updating the port list from the user's perspective.
        /// </summary>
        /// <remarks>
        /// Loading isn't really loading, nothing is configured on the server at this point.
        /// It's really more like a "refresh" command.
        /// </remarks>
        /// <param name="serverId">Server whose ports are to be updated.</param>
        /// <param name="ct">CancellationToken for loading-task</param>
        /// <returns>Task for execution</returns>
        private async Task UpdatePortsAsync(ServerId serverId, CancellationToken ct)
        {
            // No server is selected, so the old list is kept as it is and IsLoading is never set.
            if (serverId == ServerId.Empty)
            {
                return;
            }

            try
            {
                // start listening for progress updates on loading
                this.IsLoading = true;

                // get data
                IOPortListDataDto dto = await this.ioFacade.GetPortsDataAsync(serverId, null, ct).ConfigureAwait(true);

                // convert data to domain objects
                IList<IOPortDO> ports = DtoDOConverter.ConvertToDOList(dto);

                // A null conversion result leaves the current list in place instead of emptying
                // it.
                if (ports != null)
                {
                    // clear old ports
                    this.Ports.Clear();

                    // add config ports to list
                    this.Ports.AddRange(ports);
                }

                // Clears the text filter so that all ports just loaded are visible.
                this.Filter = string.Empty;
            }
            catch (OperationCanceledException)
            {
                // if the 'loading' is cancelled, it's OK since it means. we can just dispose resources and continue.
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                // failed to acquire port data - we continue and use the old data, it's not important enough to abort the entire configuration loading for.
                // inform the user, though
                this.dispatcherService.DispatchOnUIThread(() => this.viewService.ShowMessageBox(Application.Current.MainWindow, Properties.Resources.IOPorts_Failed_GetAll, this.Title, MessageBoxButton.OK, MessageBoxImage.Exclamation));
                Log.Warn(ex);
            }
            finally
            {
                // Resets the flag on success, on cancel and on failure, so the progress indicator
                // never stays on.
                this.IsLoading = false;
            }
        }

        /// <summary>Filter to only display ports with read access and that are enabled.</summary>
        /// <param name="o">Port object to prefilter.</param>
        /// <returns>Entry qualifies for filtering</returns>
        private static bool FilterPorts(object o)
        {
            // Objects that are not ports are always rejected.
            return o is IOPortDO port && port.UserPrivileges.HasReadAccess && port.IsEnabled;
        }

        /// <summary>
        /// Refresh the list with ports still to be added.
        /// </summary>
        /// <param name="owner">Owner of the dialog.</param>
        /// <returns>Task for execution</returns>
        private async Task RefreshPortsAsync(AddPortsDialog owner)
        {
            // The dialog is passed as owner so progress and errors show over it rather than over
            // the main window.
            IList<IOPortDO> ports = await this.ioPorts.GetIOPortsAsync(owner, this.ServerSelectionViewModel.SelectedServerId, null).ConfigureAwait(true);
            if (ports != null)
            {
                // clear old ports
                this.Ports.Clear();

                // add config ports to list
                this.Ports.AddRange(ports);
                // The dialog gets its own copy of the list, separate from Ports, so edits in the
                // dialog do not change this page's collection.
                owner.Ports = new ObservableCollection<IOPortDO>(ports);
            }
        }

        /// <summary>
        /// Removes port(s) from the port table
        /// </summary>
        /// <returns>Task for execution</returns>
        private async Task RemovePortsAsync()
        {
            // This starts as Yes, so if the dispatch does not run the box, the removal still goes
            // ahead. Only an explicit No cancels.
            MessageBoxResult result = MessageBoxResult.Yes;
            // The dispatch is expected to run synchronously so that result is set before the check
            // below.
            this.dispatcherService.DispatchOnUIThread(() => result = this.viewService.ShowMessageBox(Application.Current.MainWindow, Properties.Resources.AddedPortsDialog_Delete_Confirm, this.Title, MessageBoxButton.YesNo, MessageBoxImage.Exclamation));
            if (result == MessageBoxResult.No)
            {
                return;
            }

            // The list is copied before the await, because the selection may change while the call
            // runs.
            IList<IOPortDO> ports = this.SelectedItems.Cast<IOPortDO>().ToList();
            // Removing a port disables it on the server. The returned list replaces the view, and
            // disabled ports are hidden by FilterPorts.
            ports = await this.ioPorts.DisablePortsAsync(this.View.FindOwner() ?? Application.Current.MainWindow, this.ServerSelectionViewModel.SelectedServerId, ports).ConfigureAwait(true);
            if (ports != null)
            {
                // clear old ports
                this.Ports.Clear();

                // add config ports to list
                this.Ports.AddRange(ports);
            }
        }

        /// <summary>
        /// Gets the ports from the server again, to enable a refresh
        /// </summary>
        /// <returns>Task for execution</returns>
        private async Task ReloadPortsAsync()
        {
            MessageBoxResult result = MessageBoxResult.Yes;
            // Regex.Unescape turns escape sequences such as \n in the resource text into real
            // characters.
            this.dispatcherService.DispatchOnUIThread(() => result = this.viewService.ShowMessageBox(Application.Current.MainWindow, Regex.Unescape(Properties.Resources.IOPorts_ReloadIoPorts), Properties.Resources.IOPorts_ReloadIoPorts_Title, MessageBoxButton.YesNo, MessageBoxImage.Question));
            // Any answer other than Yes, including closing the box, cancels the reload.
            if (result == MessageBoxResult.Yes)
            {
                List<IOPortDeviceDO> devices = new List<IOPortDeviceDO>();

                // There might be more than one selected row for one device, only send the device once.
                List<int> ids = new List<int>();
                foreach (IOPortDO port in this.SelectedItems.Cast<IOPortDO>())
                {
                    // A device with several selected ports is sent once. For example, three rows
                    // on devices 5, 5 and 7 produce two devices.
                    if (!ids.Contains(port.Device.Id))
                    {
                        ids.Add(port.Device.Id);
                        devices.Add(port.Device);
                    }
                }

                IList<IOPortDO> ports = await this.ioPorts.ReloadDevicePortsAsync(this.View.FindOwner() ?? Application.Current.MainWindow, this.ServerSelectionViewModel.SelectedServerId, devices).ConfigureAwait(true);
                if (ports != null)
                {
                    // clear old ports
                    this.Ports.Clear();

                    // add config ports to list
                    this.Ports.AddRange(ports);
                }
            }
        }

        /// <summary>
        /// Adds port(s) to the port table
        /// </summary>
        /// <returns>Task for execution</returns>
        private async Task AddPortAsync()
        {
            // dialog will adjust to the current selected server id
            ServerId selectedId = this.ServerSelectionViewModel.SelectedServerId;

            // The dialog gets a snapshot copy of Ports. RefreshAddedPorts lets it reload the list
            // while it is still open.
            var addPortsDialog = new AddPortsDialog(selectedId, this.viewService)
                             {
                                 Owner = this.View.FindOwner() ?? Application.Current.MainWindow,
                                 Title = Properties.Resources.IOPortDialog_AddTitle,
                                 Ports = new ObservableCollection<IOPortDO>(this.Ports.ToList()),
                                 RefreshAddedPorts = (Window window) => RefreshPortsAsync((AddPortsDialog)window).FailOnFaulted()
                             };

            // ShowDialog returns a nullable bool, so null and false both mean cancel.
            if (addPortsDialog.ShowDialog() == true)
            {
                // This uses the server id taken before the dialog opened, not one changed while it
                // was open.
                IList<IOPortDO> ports = await this.ioPorts.UpdateAsync(addPortsDialog.Owner, selectedId, addPortsDialog.AddedPorts).ConfigureAwait(true);
                if (ports != null)
                {
                    // clear old ports
                    this.Ports.Clear();

                    // add config ports to list
                    this.Ports.AddRange(ports);
                }
            }
        }

        /// <summary>
        /// Edit a port.
        /// </summary>
        /// <returns>Task for execution</returns>
        private async Task EditPortAsync()
        {
            // only editing when exactly one row is selected
            if (!(this.SelectedItems.FirstOrDefault() is IOPortDO port))
            {
                return;
            }

            // dialog will adjust to the current selected server id
            ServerId selectedId = this.ServerSelectionViewModel.SelectedServerId;

            // The dialog edits a clone, so cancelling leaves the listed port unchanged. Only the
            // server reply updates Ports.
            var editPortsDialog = new IOPortDialog(selectedId)
                                       {
                                           Owner = this.View.FindOwner() ?? Application.Current.MainWindow,
                                           Title = Properties.Resources.IOPortDialog_EditTitle,
                                           Port = (IOPortDO)port.Clone()
                                       };

            if (editPortsDialog.ShowDialog() == true)
            {
                var update = new List<IOPortDO> { editPortsDialog.Port };
                IList<IOPortDO> ports = await this.ioPorts.UpdateAsync(editPortsDialog.Owner, selectedId, update).ConfigureAwait(true);
                if (ports != null)
                {
                    // clear old ports
                    this.Ports.Clear();

                    // add config ports to list
                    this.Ports.AddRange(ports);
                }
            }
        }

        /// <summary>
        /// Server selection just got changed.
        /// </summary>
        /// <param name="sender">Server selection control model.</param>
        /// <param name="e">Event arguments.</param>
        private void OnServerSelectionChanged(object sender, ServerSelectionChangedEventArgs e)
        {
            // Clears the list at once, so ports from the previous server are not shown while the
            // new ones load.
            this.Ports.Clear();
            this.UpdatePorts();
        }

        /// <summary>
        /// Server connection state just got changed.
        /// </summary>
        /// <param name="sender">Server selection control model.</param>
        /// <param name="e">Event arguments.</param>
        private void OnSelectedServerConnectionStateChanged(object sender, ServerConnectionStateChangedEventArgs e)
        {
            if (e.NewConnectionState == ServerConnectionState.Connected)
            {
                // Reconnecting reloads the list. Any other state clears it, so stale ports are not
                // shown while offline.
                this.UpdatePorts();
            }
            else
            {
                this.Ports.Clear();
            }
        }
    }
}
