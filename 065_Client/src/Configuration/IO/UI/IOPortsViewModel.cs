/*
 * Backs the I/O ports configuration page for the server picked in a server selection control.
 * Every load goes through UpdatePorts, which cancels any earlier load and starts UpdatePortsAsync
 * with a fresh token. UpdatePorts runs on page load, on a server change, when the selected server
 * connects, and on port flush events for the selected server. Ports is refilled in place from the
 * facade's data. The add, edit, remove and reload commands hand the selected server id and the
 * chosen ports or devices to ioPorts. OnLoaded and OnUnloaded pair up the event subscriptions, and
 * unloading also cancels a pending load.
 */
using Client.Configuration.Devices.IO;
using Telvonex.Core.Threading.CrashOnFaulted;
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
using Telvonex.ClientCommunication;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.UI.Telemetry;
using Telvonex.UI.UIDispatcher;
using Telvonex.Web;
using Client.Common.Telemetering;
using Client.Common.UI.Controls.ServerSelection;
using Client.Configuration.IO.Data;
using Client.Configuration.Tab;
using Client.Configuration.Tab.ConfigurationItems;
using Client.Properties;
using WindowsClientApi.Common;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;
using WindowsClientApi.DeviceHandling.IO;

namespace Client.Configuration.IO.UI;

public class IOPortsViewModel : RecordingConfigurationItemBase
{
    private readonly IViewService viewService;

    private readonly IIOPorts ioPorts;

    private readonly IIOFacade ioFacade;

    private readonly IDispatcherService dispatcherService;

    private readonly IEventMessenger eventMessenger;

    /// <summary>
    /// Owned by UpdatePorts. Each new load cancels and disposes the previous source, and OnUnloaded
    /// does the same, so a superseded load sees its token cancelled.
    /// </summary>
    private CancellationTokenSource loadCts;

    public override string HelpTopic => "io-ports";

    public override string AutomationId => "io_ports_config_item";

    public override string TelemetryName => UserInteractionTelemetryResources.IoPorts;

    public override string Title => Resources.IOSettingsDialog_Title;

    public override string ToolTip => Resources.Configuration_IOPorts_Infotext;

    public override ConfigureItemId NavigationId => ConfigureItemId.IOSettings;

    public ICommand AddPortCommand { get; }

    public ICommand EditPortCommand { get; }

    public ICommand RemovePortCommand { get; }

    public ICommand ReloadPortsCommand { get; }

    public IConfigServerSelectionControlViewModel ServerSelectionViewModel
    {
        get
        {
            return Get<IConfigServerSelectionControlViewModel>();
        }

        private set
        {
            Set(value);
        }
    }

    public string Filter
    {
        get
        {
            return Get<string>();
        }
        set
        {
            Set(value);
        }
    }

    /// <summary>
    /// Filter for the port list view: shows enabled ports the user can read.
    /// </summary>
    public Predicate<object> FilterOnPredicate { get; }

    public bool IsLoading
    {
        get
        {
            return Get<bool>();
        }
        set
        {
            Set(value);
        }
    }

    /// <summary>
    /// False while SelectedItems is null or empty.
    /// </summary>
    public bool AnySelected => SelectedItems?.Any() ?? false;

    /// <summary>
    /// A null SelectedItems gives a null count, which is not equal to 1, so the result is false.
    /// </summary>
    public bool OneSelected => SelectedItems?.Count == 1;

    public ObservableCollection<object> SelectedItems
    {
        get
        {
            return Get<ObservableCollection<object>>();
        }
        set
        {
            Set(value);
        }
    }

    /// <summary>
    /// All ports of a recording server
    /// </summary>
    public IConcurrentObservableCollection<IOPortModel> Ports
    {
        get
        {
            return Get<IConcurrentObservableCollection<IOPortModel>>();
        }
        private set
        {
            Set(value);
        }
    }

    public IOPortsViewModel(IViewService viewService, IIOPorts ioPorts, IIOFacade ioFacade, IDispatcherService dispatcherService, IConfigServerSelectionControlViewModel serverSelectionControlViewModel, IEventMessenger eventMessenger)
        : base(viewService)
    {
        this.viewService = viewService;
        this.ioPorts = ioPorts;
        this.ioFacade = ioFacade;
        this.dispatcherService = dispatcherService;
        this.eventMessenger = eventMessenger;
        ServerSelectionViewModel = serverSelectionControlViewModel;
        // The selection control checks servers with the same CanManageIO rule this page uses.
        ServerSelectionViewModel.HasPermission = HasAccess;
        SelectedItems = new ObservableCollection<object>();
        Ports = new ConcurrentObservableCollection<IOPortModel>();
        // Edit needs exactly one selection, while remove and reload work on any non-empty
        // selection.
        EditPortCommand = new RelayCommandAsync(EditPortAsync, () => OneSelected);
        RemovePortCommand = new RelayCommandAsync(RemovePortsAsync, () => AnySelected);
        AddPortCommand = new RelayCommandAsync(AddPortAsync);
        ReloadPortsCommand = new RelayCommandAsync(ReloadPortsAsync, () => AnySelected);
        FilterOnPredicate = FilterPorts;
    }

    public override bool HasAccess(TotalUserPermissionsDto permissions)
    {
        return permissions.CanManageIO;
    }

    public override void OnLoaded()
    {
        base.OnLoaded();
        ServerSelectionViewModel.ServerSelectionChanged += OnServerSelectionChanged;
        ServerSelectionViewModel.SelectedServerConnectionStateChanged += OnSelectedServerConnectionStateChanged;
        SubscribeToServerEvents();
        UpdatePorts();
    }

    public override void OnUnloaded()
    {
        base.OnUnloaded();
        UnsubscribeFromServerEvents();
        ServerSelectionViewModel.ServerSelectionChanged -= OnServerSelectionChanged;
        ServerSelectionViewModel.SelectedServerConnectionStateChanged -= OnSelectedServerConnectionStateChanged;
        if (loadCts != null)
        {
            loadCts.Cancel();
            loadCts.Dispose();
            loadCts = null;
        }
        if (SelectedItems != null)
        {
            SelectedItems.CollectionChanged -= OnSelectionChanged;
            SelectedItems.Clear();
        }
    }

    private void SubscribeToServerEvents()
    {
        // The predicate reads SelectedServerId each time an event arrives, so only flushes for the
        // currently selected server trigger a reload.
        eventMessenger.Subscribe<IOPortFlushRequiredEventArgs>(HandleFlushRequired, (IOPortFlushRequiredEventArgs e) => (ServerId)e.ServerId == ServerSelectionViewModel.SelectedServerId);
    }

    private void HandleFlushRequired(IOPortFlushRequiredEventArgs obj)
    {
        // The reload is run through the dispatcher's UI thread, not on the thread that delivered
        // the event.
        dispatcherService.DispatchOnUIThread(delegate
        {
            UpdatePorts();
        });
    }

    private void UnsubscribeFromServerEvents()
    {
        eventMessenger.Unsubscribe<IOPortFlushRequiredEventArgs>(HandleFlushRequired);
    }

    private static void OnSelectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        // Makes WPF query CanExecute again, so Edit, Remove and Reload follow the current
        // selection.
        CommandManager.InvalidateRequerySuggested();
    }

    public override object[] GetFilterableObjects()
    {
        // The extra "IO" entry lets a search for that term find this item alongside its title,
        // tooltip and group.
        return new object[4] { Title, ToolTip, Group, "IO" };
    }

    private void UpdatePorts()
    {
        // Cancelling first means a result from an older server or request cannot overwrite the
        // newer one.
        if (loadCts != null)
        {
            loadCts.Cancel();
            loadCts.Dispose();
            loadCts = null;
        }
        loadCts = new CancellationTokenSource();
        // Not awaited. The task is passed to CrashOnFaulted, and UpdatePortsAsync catches
        // cancellation and non-fatal errors itself.
        UpdatePortsAsync(ServerSelectionViewModel.SelectedServerId, loadCts.Token).CrashOnFaulted();
    }

    private async Task UpdatePortsAsync(ServerId serverId, CancellationToken ct)
    {
        // An empty id means no server is chosen, so the method returns without setting IsLoading
        // or touching Ports.
        if (serverId == ServerId.Empty)
        {
            return;
        }
        try
        {
            IsLoading = true;
            IList<IOPortModel> list = IOPortConverter.ConvertToModelList(await ioFacade.GetPortsDataAsync(serverId, null, ct));
            if (list != null)
            {
                // Clear followed by AddRange replaces the whole list, rather than merging it with
                // the previous contents.
                Ports.Clear();
                Ports.AddRange(list);
            }
            // The text filter is reset after each successful load.
            Filter = string.Empty;
        }
        catch (OperationCanceledException)
        {
        }
        catch (Exception ex) when (ex.IsNotFatal())
        {
            // Cancellations from superseded loads are swallowed silently by the clause above.
            // Other non-fatal failures are shown to the user and logged.
            viewService.ShowMessageBoxWithTelemetry(System.Windows.Application.Current.MainWindow, Resources.IOPorts_Failed_GetAll, Title, MessageBoxButton.OK, MessageBoxImage.Exclamation, UserInteractionTelemetryResources.FailedToRetrieveAllIoPorts);
            Log.Warn(ex);
        }
        finally
        {
            // Runs on success, on cancellation and on error alike.
            IsLoading = false;
        }
    }

    /// <summary>
    /// Items that are not ports, ports without read access and disabled ports are all hidden.
    /// </summary>
    private static bool FilterPorts(object o)
    {
        if (!(o is IOPortModel iOPortModel))
        {
            return false;
        }
        if (iOPortModel.UserPrivileges.HasReadAccess)
        {
            return iOPortModel.IsEnabled;
        }
        return false;
    }

    private async Task RefreshPortsAsync(AddPortsDialog owner)
    {
        // Called back from the add dialog. The same fetched list refreshes this page and, through
        // a separate copy, the dialog.
        IList<IOPortModel> list = await ioPorts.GetIOPortsAsync(owner, ServerSelectionViewModel.SelectedServerId);
        if (list != null)
        {
            Ports.Clear();
            Ports.AddRange(list);
            owner.Ports = new ObservableCollection<IOPortModel>(list);
        }
    }

    private async Task RemovePortsAsync()
    {
        // Taken before the confirmation is awaited, so later selection changes don't alter which
        // ports are affected. Cast throws if the selection holds a non-port item.
        IList<IOPortModel> ports = SelectedItems.Cast<IOPortModel>().ToList();
        MessageBoxResult result = MessageBoxResult.Yes;
        await dispatcherService.DispatchOnUIThreadAsync(delegate
        {
            result = viewService.ShowMessageBoxWithTelemetry(System.Windows.Application.Current.MainWindow, Resources.AddedPortsDialog_Delete_Confirm, Title, MessageBoxButton.YesNo, MessageBoxImage.Exclamation, UserInteractionTelemetryResources.RemoveAddedPorts);
        });
        // Only an explicit No cancels. Any other result goes ahead.
        if (result != MessageBoxResult.No)
        {
            // Removal disables the snapshotted ports on the selected server. The dialog owner
            // falls back to the main window.
            await ioPorts.DisablePortsAsync(base.View.FindOwner() ?? System.Windows.Application.Current.MainWindow, ServerSelectionViewModel.SelectedServerId, ports);
        }
    }

    private async Task ReloadPortsAsync()
    {
        MessageBoxResult result = MessageBoxResult.Yes;
        // Unlike RemovePortsAsync, this dispatch is not awaited, and result is read on the next
        // line.
        dispatcherService.DispatchOnUIThread(delegate
        {
            result = viewService.ShowMessageBoxWithTelemetry(System.Windows.Application.Current.MainWindow, Regex.Unescape(Resources.IOPorts_ReloadIoPorts), Resources.IOPorts_ReloadIoPorts_Title, MessageBoxButton.YesNo, MessageBoxImage.Question, UserInteractionTelemetryResources.ReloadIoPorts);
        });
        // Only an explicit Yes proceeds here.
        if (result == MessageBoxResult.Yes)
        {
            List<IOPortDeviceModel> devicesToReload = new List<IOPortDeviceModel>();
            List<int> deviceIds = new List<int>();
            // Collects each device once, in order of first appearance. Selected ports on devices
            // 4, 4 and 7 give the two devices 4 and 7.
            foreach (IOPortModel item in SelectedItems.Cast<IOPortModel>())
            {
                if (!deviceIds.Contains(item.Device.Id))
                {
                    deviceIds.Add(item.Device.Id);
                    devicesToReload.Add(item.Device);
                }
            }
            await ioPorts.ReloadDevicePortsAsync(base.View.FindOwner() ?? System.Windows.Application.Current.MainWindow, ServerSelectionViewModel.SelectedServerId, devicesToReload);
        }
    }

    private async Task AddPortAsync()
    {
        // Captured before the dialog opens, so the update goes to that server even if the
        // selection changes meanwhile.
        ServerId sid = ServerSelectionViewModel.SelectedServerId;
        AddPortsDialog addPortsDialog = new AddPortsDialog(sid, viewService)
        {
            Owner = (base.View.FindOwner() ?? System.Windows.Application.Current.MainWindow),
            Title = Resources.IOPortDialog_AddTitle,
            Ports = new ObservableCollection<IOPortModel>(Ports.ToList()),
            RefreshAddedPorts = delegate (Window window)
            {
                RefreshPortsAsync((AddPortsDialog)window).CrashOnFaulted();
            }
        };
        // A null dialog result counts as false, so nothing is saved.
        if (addPortsDialog.ShowDialog().GetValueOrDefault())
        {
            await ioPorts.UpdateAsync(addPortsDialog.Owner, sid, addPortsDialog.AddedPorts);
        }
    }

    private async Task EditPortAsync()
    {
        // Returns quietly when the first selected item is missing or is not a port.
        if (!(SelectedItems.FirstOrDefault() is IOPortModel iop))
        {
            return;
        }
        ServerId sid = ServerSelectionViewModel.SelectedServerId;
        IOPortDialog iOPortDialog = new IOPortDialog
        {
            Owner = (base.View.FindOwner() ?? System.Windows.Application.Current.MainWindow),
            Title = Resources.IOPortDialog_EditTitle,
            Port = (IOPortModel)iop.Clone()
        };
        if (iOPortDialog.ShowDialog().GetValueOrDefault())
        {
            // Only a confirmed edit is sent, as a one-element list.
            await ioPorts.UpdateAsync(iOPortDialog.Owner, sid, new List<IOPortModel> { iOPortDialog.Port });
        }
    }

    private void OnServerSelectionChanged(object sender, ServerSelectionChangedEventArgs e)
    {
        UnsubscribeFromServerEvents();
        SubscribeToServerEvents();
        // Clearing at once keeps the previous server's ports from showing while the new load runs.
        Ports.Clear();
        UpdatePorts();
    }

    private void OnSelectedServerConnectionStateChanged(object sender, ServerConnectionStateChangedEventArgs e)
    {
        // Any state other than Connected clears the list instead of reloading it.
        if (e.NewConnectionState == ServerConnectionState.Connected)
        {
            UpdatePorts();
        }
        else
        {
            Ports.Clear();
        }
    }
}
