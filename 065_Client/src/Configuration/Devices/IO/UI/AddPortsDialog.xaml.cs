/*
 * A WPF dialog that lists the I/O ports not yet enabled, grouped by device and narrowed by
 * free-text search, so the user can pick ports to add. Setting Ports builds a ListCollectionView
 * with grouping, a filter and a sorter, and search text changes re-run that filter. On OK, a
 * single selection is edited in a port dialog on a clone, while several selections are enabled in
 * place; either way the result goes to AddedPorts and DialogResult. Reload asks for confirmation,
 * reloads ports for the distinct devices of the selection, calls the RefreshAddedPorts callback
 * and refills Ports. A multi-value converter turns an I/O state into one of two supplied labels.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI;
using Telvonex.UI.Mvvm;
using Client.Common.RenderWindow;
using Client.Common.UI.Controls;
using Client.Common.UI.UIHelpers;
using Client.Configuration.Application.Settings.DialogConfiguration;
using Client.Configuration.Devices.IO.Data;
using Client.Properties;

namespace Client.Configuration.Devices.IO.UI
{
    /// <summary>
    /// Interaction logic for AddPortsDialog.xaml
    /// </summary>
    public partial class AddPortsDialog : ChromeWindow
    {
        /// <summary>
        /// Assigning a new collection instance runs Ports_PropertyChanged, which rebuilds the view
        /// and resets grouping, filter and sort; ReplacePorts instead edits the existing instance,
        /// so the view survives a reload.
        /// </summary>
        public static readonly DependencyProperty PortsProperty =
            DependencyProperty.Register("Ports", typeof(ObservableCollection<IOPortDO>), typeof(AddPortsDialog), new PropertyMetadata(Ports_PropertyChanged));
        public static readonly DependencyProperty SettingsProperty =
            DependencyProperty.Register("Settings", typeof(IDialogSettings), typeof(AddPortsDialog));
        
        /// <summary>
        /// Derived from Ports: set only in Ports_PropertyChanged and cleared when the window
        /// unloads.
        /// </summary>
        private static readonly DependencyProperty PortsCollectionViewProperty =
            DependencyProperty.Register("PortsCollectionView", typeof(ListCollectionView), typeof(AddPortsDialog));
        private readonly ServerId serverId;
        private readonly IViewService viewService;
        private readonly IIOPorts ioPorts;
        /// <summary>
        /// Created on first SetSorter call and reused, so the column registrations happen once;
        /// OnColumnHeaderClicked assumes Ports has already been set.
        /// </summary>
        private GridViewSorter sorter;
        
        
        public AddPortsDialog(ServerId serverId, IViewService viewService)
        {
            this.serverId = serverId;
            this.viewService = viewService;

            // The delegate supplies the default registrations for the four columns Type, Name,
            // Port and Address with their default widths.
            Settings = DialogSettingsFactory.Acquire<AddPortsDialog>(() =>
            {
                var settings = new DialogSettings();
                settings.Register("Type", DefaultColumnWidths.IOPortTypeWithIcon, true);
                settings.Register("Name", DefaultColumnWidths.IOPortName, true);
                settings.Register("Port", DefaultColumnWidths.IOPortNumber, true);
                settings.Register("Address", DefaultColumnWidths.DeviceAddressWithPort, true);
                return settings;
            });

            ioPorts = ServiceLocator.Get<IIOPorts>();
            
            InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the ports in shape of PortDO:s.
        /// </summary>
        public ObservableCollection<IOPortDO> Ports
        {
            get { return (ObservableCollection<IOPortDO>)GetValue(PortsProperty); }
            set { SetValue(PortsProperty, value); }
        }

        public IDialogSettings Settings
        {
            get { return (IDialogSettings)GetValue(SettingsProperty); }
            set { SetValue(SettingsProperty, value); }
        }

        /// <summary>
        /// Gets or sets the ports in a sortable/filter enabled structure.
        /// </summary>
        private ListCollectionView PortsCollectionView
        {
            get { return (ListCollectionView)GetValue(PortsCollectionViewProperty); }
            set { SetValue(PortsCollectionViewProperty, value); }
        }

        public IList<IOPortDO> AddedPorts { get; private set; }

        /// <summary>
        /// Invoked with this dialog after every reload, whether or not ports came back; it is
        /// called without a null check, so it must be assigned before the reload command can run.
        /// </summary>
        public Action<Window> RefreshAddedPorts { get; set; }

        private static void Ports_PropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            AddPortsDialog obj = (AddPortsDialog)sender;
            
            // Ports must not be set to null, because the view is built directly from the new
            // value.
            obj.PortsCollectionView = new ListCollectionView((ObservableCollection<IOPortDO>)e.NewValue);
            obj.PortsCollectionView.GroupDescriptions.Add(new PropertyGroupDescription("Device"));
            // The filter reads the search text each time it runs, so it only changes the visible
            // rows when the view is refreshed.
            obj.PortsCollectionView.Filter = o => obj.SearchFilter(o);
            obj.SetSorter();
            // ListViewPorts exists only after InitializeComponent, which the constructor runs
            // before any caller can set Ports.
            obj.ListViewPorts.Focus();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            WindowHelper.SetupResizing(this);
        }

        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            PortsCollectionView = null;
        }

        /// <summary>
        /// Enabled ports are always hidden, so only ports that can still be added appear; the rest
        /// must match the search text in device name, type text, number or device address. For
        /// example, port 3 is matched as the current-culture string "3". Items that are not
        /// IOPortDO are hidden.
        /// </summary>
        private bool SearchFilter(object o)
        {
            var port = o as IOPortDO;
            if (port != null)
            {
                if (port.IsEnabled)
                {
                    return false;
                }
                else
                {
                    return SearchControl.FreeTextSearch(
                        searchControl.Text,
                        port.Device.Name,
                        port.TypeAsString,
                        port.Number.ToString(System.Globalization.CultureInfo.CurrentCulture),
                        port.Device.DisplayAddressPort
                    );
                }
            }

            return false;
        }

        private void SearchControl_TextChanged(object sender, TextEventArgs e)
        {
            // Re-runs SearchFilter for every item.
            PortsCollectionView.Refresh();
        }

        /// <summary>
        /// AddedPorts is reset on each call. With one selected port, cancelling the port dialog
        /// leaves DialogResult unset, so this window stays open and AddedPorts stays empty. With
        /// several, the listed objects themselves are given default values and enabled. With none,
        /// which OnEdit can reach because it bypasses CanExecuteOK, nothing is added and the dialog
        /// still closes with true.
        /// </summary>
        private void ExecuteOK(object sender, ExecutedRoutedEventArgs e)
        {
            AddedPorts = new List<IOPortDO>();

            if (ListViewPorts.SelectedItems.Count == 1)
            {
                var port = ListViewPorts.SelectedItem as IOPortDO;
                // The clone keeps the listed port unchanged if the edit is cancelled.
                var portDialog = new IOPortDialog(serverId)
                {
                    Title = Properties.Resources.IOPortDialog_AddTitle,
                    Owner = this,
                    Port = port.Clone() as IOPortDO
                };
                portDialog.Port.SetDefaultValues();
                portDialog.Port.IsEnabled = true;

                if (portDialog.ShowDialog() == true)
                {
                    AddedPorts.Add(portDialog.Port);
                    DialogResult = true;
                }
            }
            else
            {
                foreach (var o in ListViewPorts.SelectedItems)
                {
                    var port = o as IOPortDO;
                    port.SetDefaultValues();
                    port.IsEnabled = true;
                    AddedPorts.Add(port);
                }
                DialogResult = true;
            }
        }

        private void ExecuteReloadDevicePorts(object sender, ExecutedRoutedEventArgs e)
        {
            // The task is not awaited, so the handler returns at the first await inside the
            // reload.
            ExecuteReloadDevicePortsAsync().FailOnFaulted();
        }

        private async Task ExecuteReloadDevicePortsAsync()
        {
            if (viewService.ShowMessageBox(
                this,
                Regex.Unescape(Properties.Resources.IOPorts_ReloadIoPorts),
                Properties.Resources.IOPorts_ReloadIoPorts_Title,
                MessageBoxButton.YesNo,
                MessageBoxImage.Question
            ) == MessageBoxResult.Yes)
            {
                // Each device is reloaded once. Selected ports on devices 5, 5 and 7 give two
                // devices, and the Device object of the first port seen for each Id is kept.
                var devices = new List<IOPortDeviceDO>();
                var foundDevices = new List<int>();
                foreach (IOPortDO port in ListViewPorts.SelectedItems)
                {
                    if (!foundDevices.Contains(port.Device.Id))
                    {
                        foundDevices.Add(port.Device.Id);
                        devices.Add(port.Device);
                    }
                }
               

                var ports = await ioPorts.ReloadDevicePortsAsync(this, serverId, devices);
                    
                RefreshAddedPorts(this);

                // A null result leaves the current list as it is.
                if (ports != null)
                {
                    ReplacePorts(ports);
                }

                // The current item is reset after the list changes.
                PortsCollectionView.MoveCurrentToFirst();
            }
        }

        private void OnEdit(object sender, MouseButtonEventArgs e)
        {
            // ExecuteOK never reads its event arguments, so null is passed.
            ExecuteOK(sender, null);
        }

        /// <summary>
        /// OK is enabled only while something is selected; marking it handled stops the query from
        /// routing further.
        /// </summary>
        private void CanExecuteOK(object sender, CanExecuteRoutedEventArgs e)
        {
            if (ListViewPorts.SelectedItem != null)
            {
                e.CanExecute = true;
            }
            else
            {
                e.CanExecute = false;
            }
            e.Handled = true;
        }

        private void SetSorter()
        {
            if (sorter == null)
            {
                sorter = new GridViewSorter();
                sorter.RegisterSortCombination(TypeColumn, "PortType");
                sorter.RegisterSortCombination(PortNameColumn, "Name");
                sorter.RegisterSortCombination(PortNumberColumn, "Number");
                sorter.RegisterSortCombination(AddressColumn, "Device.DisplayAddressPort");
            }
            // The sorter is pointed at the current view each time, because a new Ports collection
            // creates a new view. Rows sort by device sortable name first, then by the clicked
            // column, with port number as the secondary key; the initial sort uses the Type
            // column.
            sorter.CollectionView = PortsCollectionView;
            sorter.PrimaryProperty = "Device.SortableName";
            sorter.SetSecondaryItem(PortNumberColumn);
            sorter.PerformSort(this, TypeColumn);
        }

        private void OnColumnHeaderClicked(object sender, RoutedEventArgs e)
        {
            sorter.PerformSort(this, e.OriginalSource as GridViewColumnHeader);
        }

        private void ReplacePorts(IEnumerable<IOPortDO> ports)
        {
            // Clearing and refilling the same instance avoids Ports_PropertyChanged, and the
            // existing view picks up the collection-change notifications.
            Ports.Clear();
            foreach (var item in ports)
            {
                Ports.Add(item);
            }
        }
    }

    /// <summary>
    /// values[0] must be an IOStateDto, and values[1] and values[2] the high and low labels as
    /// strings. High returns the first label, Low the second, and any other state returns the
    /// unknown-state resource text.
    /// </summary>
    internal class InitialStateNameConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var state = (WindowsClientApi.DeviceHandling.IO.IOStateDto)values[0];
            var highLevel = (string)values[1];
            var lowLevel = (string)values[2];

            switch (state)
            {
                case WindowsClientApi.DeviceHandling.IO.IOStateDto.High:
                    return highLevel;
                case WindowsClientApi.DeviceHandling.IO.IOStateDto.Low:
                    return lowLevel;
            }

            return Resources.IOPorts_State_Unknown;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only one-way conversion is supported.
            throw new NotSupportedException();
        }
    }
}
