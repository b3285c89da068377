/*
 * Dialog that lists the server's IO ports that are not yet enabled, grouped by device, filtered by
 * a free-text search and sorted by device and then by port number. Assigning Ports builds a
 * collection view over it and attaches the filter and sorter. OK either opens a detail dialog for
 * a single selected port or enables every selected port with its default values, and stores the
 * result in AddedPorts. The reload command asks for confirmation, reloads the devices of the
 * selected ports, calls RefreshAddedPorts and then refills Ports with a fresh fetch. The file also
 * has a converter that picks an initial-state label from an IO state.
 */
using Client.Configuration.Devices.IO;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using Client.Common.RenderWindow;
using Client.Common.Telemetering;
using Client.Common.UI.Controls;
using Client.Common.UI.UIHelpers;
using Client.Configuration.Application.Settings.DialogConfiguration;
using Client.Configuration.IO.Data;
using Client.Properties;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;

namespace Client.Configuration.IO.UI;

public partial class AddPortsDialog : ChromeWindow
{
    private readonly ServerId serverId;
    private readonly IViewService viewService;
    private readonly IIOPorts ioPorts;
    /// <summary>
    /// Created on the first Ports assignment and reused afterwards; each new collection view is
    /// attached to it again.
    /// </summary>
    private GridViewSorter? sorter;

    public AddPortsDialog(ServerId serverId, IViewService viewService)
    {
        this.serverId = serverId;
        this.viewService = viewService;
        // Acquire receives a factory that registers the Port, Type and Name columns; the Port
        // column is 10 wider than the default identifier width.
        Settings = DialogSettingsFactory.Acquire<AddPortsDialog>(() =>
        {
            var settings = new DialogSettings();

            settings.Register("Port", DefaultColumnWidths.IOPortIdentifier + 10, true);
            settings.Register("Type", DefaultColumnWidths.IOPortTypeWithIcon, true);
            settings.Register("Name", DefaultColumnWidths.IOPortName, true);

            return settings;
        });
        // Resolved through the ServiceLocator rather than passed into the constructor.
        this.ioPorts = ServiceLocator.Get<IIOPorts>();
        InitializeComponent();
    }

    /// <summary>
    /// Assigning a new collection runs Ports_PropertyChanged, which builds a new view. ReplacePorts
    /// changes the existing collection instead, so the callback does not run.
    /// </summary>
    public static readonly DependencyProperty PortsProperty =
        DependencyProperty.Register(
            "Ports",
            typeof(ObservableCollection<IOPortModel>),
            typeof(AddPortsDialog),
            new PropertyMetadata(Ports_PropertyChanged));

    /// <summary>
    /// Null until OK runs, then a new list on every OK. It stays empty if the single-port detail
    /// dialog is cancelled.
    /// </summary>
    public IList<IOPortModel>? AddedPorts { get; private set; }

    /// <summary>
    /// Invoked with this dialog after a device reload; it is dereferenced with !, so it must be set
    /// before the reload command runs.
    /// </summary>
    public Action<Window>? RefreshAddedPorts { get; set; }

    public ObservableCollection<IOPortModel> Ports
    {
        get => (ObservableCollection<IOPortModel>)GetValue(PortsProperty);
        set => SetValue(PortsProperty, value);
    }

    public static readonly DependencyProperty SettingsProperty =
        DependencyProperty.Register("Settings", typeof(IDialogSettings), typeof(AddPortsDialog));

    public IDialogSettings Settings
    {
        get => (IDialogSettings)GetValue(SettingsProperty);
        set => SetValue(SettingsProperty, value);
    }

    private static readonly DependencyProperty PortsCollectionViewProperty =
        DependencyProperty.Register("PortsCollectionView", typeof(ListCollectionView), typeof(AddPortsDialog));

    private ListCollectionView PortsCollectionView
    {
        get => (ListCollectionView)GetValue(PortsCollectionViewProperty);
        set => SetValue(PortsCollectionViewProperty, value);
    }

    /// <summary>
    /// Each new collection gets a new view that groups by Device and uses SearchFilter. The sorter
    /// is then attached to it again and the initial sort is applied.
    /// </summary>
    private static void Ports_PropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
        var window = (AddPortsDialog)sender;

        window.PortsCollectionView = new ListCollectionView((ObservableCollection<IOPortModel>)e.NewValue);
        window.PortsCollectionView.GroupDescriptions.Add(new PropertyGroupDescription(nameof(IOPortModel.Device)));
        window.PortsCollectionView.Filter = window.SearchFilter;

        window.SetSorter();
        window.ListViewPorts.Focus();
    }

    #region UI Events
    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
        WindowHelper.SetupResizing(this);
        // Nothing is preselected, so CanExecuteOK reports false until the user picks a port.
        this.ListViewPorts.SelectedIndex = -1;
    }

    private void Window_Unloaded(object sender, RoutedEventArgs e)
    {
        // Win32 Feature
        // Although the WPF Window gets disposed in the Windows message loop when the window is destroyed, it still will get some Windows messages. Un-wiring any references to the dependency property best supports garbage collecting the WPF Window.

        PortsCollectionView = null!;
    }
    #endregion

    #region Filter handling
    /// <summary>
    /// Items that are not IOPortModel are excluded, and so are enabled ports. Any other port is
    /// kept when the search text matches any one of the five fields passed to FreeTextSearch.
    /// </summary>
    private bool SearchFilter(object o)
    {
        if (o is not IOPortModel ioPort)
        {
            return false;
        }

        // Always filter away enabled ports
        if (ioPort.IsEnabled)
        {
            return false;
        }

        return SearchControl.FreeTextSearch(
            searchControl.Text,
            ioPort.Device.Name,
            ioPort.TypeAsString,
            ioPort.PortIdentifier,
            ioPort.Device.DisplayAddressPort,
            ioPort.Name);
    }

    private void SearchControl_TextChanged(Object sender, TextEventArgs e)
    {
        // The filter is not re-evaluated on its own when the text changes, so Refresh runs it
        // again over every item.
        PortsCollectionView.Refresh();
    }
    #endregion

    #region Execute Commands
    /// <summary>
    /// When the user click OK
    /// </summary>
    private void ExecuteOK(Object sender, ExecutedRoutedEventArgs e)
    {
        // A new list is created on each OK, so a second run does not add to the first run's
        // result.
        AddedPorts = new List<IOPortModel>();

        // If only one port is selected, open up the details dialog to allow the user to define the name of the port
        // when multiple ports are selected, just add all of them with their default names.
        if (this.ListViewPorts.SelectedItems.Count == 1)
        {
            IOPortModel? port = this.ListViewPorts.SelectedItem as IOPortModel;
            IOPortDialog portDialog = new()
            {
                Title = Properties.Resources.IOPortDialog_AddTitle,
                Owner = this,
                Port = port!.Clone() as IOPortModel
            };
            // The detail dialog edits the object returned by Clone rather than the listed item,
            // then resets it to default values and marks it enabled.
            portDialog.Port.SetDefaultValues();
            portDialog.Port.IsEnabled = true;

            // DialogResult is set only when the detail dialog is confirmed; a cancel leaves this
            // dialog open with AddedPorts empty.
            if (portDialog.ShowDialog().GetValueOrDefault())
            {
                AddedPorts.Add(portDialog.Port);
                this.DialogResult = true;
            }
        }
        else
        {
            // This branch changes the listed port objects themselves. When it is reached with no
            // selection through OnEdit, nothing is added and the dialog still closes with true.
            foreach (Object listItem in this.ListViewPorts.SelectedItems)
            {
                IOPortModel? port = listItem as IOPortModel;
                port!.SetDefaultValues();
                port.IsEnabled = true;
                AddedPorts.Add(port);
            }

            this.DialogResult = true;
        }
    }

    private void ExecuteReloadDevicePorts(object sender, ExecutedRoutedEventArgs e)
    {
        // Command handlers are synchronous, so the task is started here and passed to
        // CrashOnFaulted instead of being awaited.
        this.ExecuteReloadDevicePortsAsync().CrashOnFaulted();
    }
    #endregion

    private async Task ExecuteReloadDevicePortsAsync()
    {
        MessageBoxResult result = this.viewService.ShowMessageBoxWithTelemetry(
            this, 
            Regex.Unescape(Properties.Resources.IOPorts_ReloadIoPorts), 
            Properties.Resources.IOPorts_ReloadIoPorts_Title, 
            MessageBoxButton.YesNo,
            MessageBoxImage.Question,
            UserInteractionTelemetryResources.ReloadIoPorts);

        if (result == MessageBoxResult.Yes)
        {
            List<IOPortDeviceModel> devices = new();
            // Device Ids already seen are skipped, so a device with several selected ports is
            // reloaded only once. For example, ports on devices 4, 4 and 7 give the device list
            // [4, 7].
            List<Int32> deviceIds = new();

            foreach (IOPortModel port in this.ListViewPorts.SelectedItems)
            {
                if (!deviceIds.Contains(port.Device.Id))
                {
                    deviceIds.Add(port.Device.Id);
                    devices.Add(port.Device);
                }
            }

            await this.ioPorts.ReloadDevicePortsAsync(this, this.serverId, devices);
            // The order is: reload the devices, notify the owner through the callback, then fetch
            // all ports again (null means no specific list).
            this.RefreshAddedPorts!(this);

            var addedPorts = await this.ioPorts.GetIOPortsAsync(this, this.serverId, null);
            if (addedPorts != null)
            {
                // The existing collection is refilled in place, so the view, grouping, filter and
                // sort stay attached.
                this.ReplacePorts(addedPorts);
            }

            // Runs even when the fetch returned null, in which case the previous ports stay
            // listed.
            this.PortsCollectionView.MoveCurrentToFirst();
        }
    }

    private void OnEdit(Object sender, MouseButtonEventArgs e)
    {
        // Handles a double-click; ExecuteOK does not read its event arguments, so null is passed.
        this.ExecuteOK(sender, null!);
    }

    private void CanExecuteOK(Object sender, CanExecuteRoutedEventArgs e)
    {
        e.CanExecute = this.ListViewPorts.SelectedItem != null;
        // Marking the event handled stops it from routing further up the tree.
        e.Handled = true;
    }

    #region Sorter
    /// <summary>
    /// Links the columns to their sort properties only once. Then, for the current view, it sorts
    /// primarily by device name and secondarily by port number, and applies a sort on the port
    /// number column.
    /// </summary>
    private void SetSorter()
    {
        if (this.sorter == null)
        {
            this.sorter = new GridViewSorter();
            this.sorter.RegisterSortCombination(this.PortNumberColumn, "Number");
            this.sorter.RegisterSortCombination(this.TypeColumn, "PortType");
            this.sorter.RegisterSortCombination(this.PortNameColumn, "Name");
        }

        this.sorter.CollectionView = this.PortsCollectionView;
        this.sorter.PrimaryProperty = "Device.SortableName";
        this.sorter.SetSecondaryItem(this.PortNumberColumn);
        this.sorter.PerformSort(this, this.PortNumberColumn);
    }

    private void OnColumnHeaderClicked(object sender, RoutedEventArgs e)
    {
        // The clicked header is taken from OriginalSource; when the source is not a column header,
        // null is passed.
        this.sorter!.PerformSort(this, e.OriginalSource as System.Windows.Controls.GridViewColumnHeader);
    }
    #endregion

    private void ReplacePorts(IEnumerable<IOPortModel> ports)
    {
        // Clearing and re-adding items raises collection-change notifications, which the view
        // picks up without being rebuilt.
        this.Ports.Clear();
        foreach (IOPortModel port in ports)
        {
            this.Ports.Add(port);
        }
    }
}

/// <summary>
/// Binding values: [0] is the IO state, [1] and [2] are label strings. Inactive returns values[2],
/// Active returns values[1], and any other state returns the unknown-state resource. ConvertBack
/// throws, so the converter supports one-way bindings only.
/// </summary>
internal class InitialStateNameConverter : System.Windows.Data.IMultiValueConverter
{
    public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        WindowsClientApi.DeviceHandling.IO.IOState state = (WindowsClientApi.DeviceHandling.IO.IOState)values[0];
        string initialStateUnknown = (string)values[1];
        string initialStateInactive = (string)values[2];

        if (state == WindowsClientApi.DeviceHandling.IO.IOState.Inactive)
        {
            return initialStateInactive;
        }
        else if (state == WindowsClientApi.DeviceHandling.IO.IOState.Active)
        {
            return initialStateUnknown;
        }

        return Resources.IOPorts_State_Unknown;
    }
    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
