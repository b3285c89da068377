/*
 * Provides a wizard page that lists the devices in a sortable grid and holds the network settings
 * and IP range the user enters. Assigning Devices rebuilds the collection view, clones the first
 * device's network settings as the editable starting point, derives a default range from its
 * Ethernet address and then sets up the column sorter. Column widths come from a dialog settings
 * object shared across the type.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

using Telvonex.Core.Logging;

using Client.Common.UI.UIHelpers;
using Client.Configuration.Application.Settings.DialogConfiguration;
using Client.Management.AssignIP.Data;
using Client.Management.Common.Devices;

namespace Client.Management.AssignIP.UI
{
    /// <summary>
    /// Interaction logic for AssignIPRangeControl.xaml
    /// </summary>
    public partial class AssignIPRangeControl
    {
        /// <summary>
        /// Acquired once for the type; the delegate registers widths for the Name, IPAddress and
        /// MacAddress columns.
        /// </summary>
        private static readonly IDialogSettings SettingsField = DialogSettingsFactory.Acquire<AssignIPRangeControl>(delegate
        {
            var settings = new DialogSettings();
            settings.Register("Name", DefaultColumnWidths.CamerasInDevice, true);
            settings.Register("IPAddress", DefaultColumnWidths.DeviceAddress, true);
            settings.Register("MacAddress", DefaultColumnWidths.DeviceMacAddress, true);
            return settings;
        });

        private static readonly DependencyProperty NetworkSettingsProperty = DependencyProperty.Register(
                "NetworkSettings",
                typeof(NetworkSettings),
                typeof(AssignIPRangeControl));

        private static readonly DependencyProperty IPRangeProperty = DependencyProperty.Register(
                "IPRange",
                typeof(string),
                typeof(AssignIPRangeControl));

        private static readonly DependencyProperty DevicesProperty = DependencyProperty.Register(
                "Devices",
                typeof(ObservableCollection<DeviceModel>),
                typeof(AssignIPRangeControl),
                new PropertyMetadata(DevicesChanged));

        private static readonly DependencyProperty CollectionViewDevicesProperty = DependencyProperty.Register(
                "CollectionViewDevices",
                typeof(CollectionView),
                typeof(AssignIPRangeControl));

        private static readonly DependencyProperty DialogSettingsProperty = DependencyProperty.Register(
                "DialogSettings",
                typeof(IDialogSettings),
                typeof(AssignIPRangeControl));

        /// <summary>
        /// One sorter per control; SetSorter points it at the current view each time Devices
        /// changes.
        /// </summary>
        private readonly GridViewSorter sorter = new GridViewSorter();

        public AssignIPRangeControl()
        {
            InitializeComponent();
        }

        public static IDialogSettings Settings
        {
            get { return SettingsField; }
        }

        public NetworkSettings NetworkSettings
        {
            get { return (NetworkSettings)GetValue(NetworkSettingsProperty); }
            set { SetValue(NetworkSettingsProperty, value); }
        }

        public string IPRange
        {
            get { return (string)GetValue(IPRangeProperty); }
            set { SetValue(IPRangeProperty, value); }
        }

        public ObservableCollection<DeviceModel> Devices
        {
            get { return (ObservableCollection<DeviceModel>)GetValue(DevicesProperty); }
            set { SetValue(DevicesProperty, value); }
        }

        private CollectionView CollectionViewDevices
        {
            get { return (CollectionView)GetValue(CollectionViewDevicesProperty); }
            set { SetValue(CollectionViewDevicesProperty, value); }
        }

        private IDialogSettings DialogSettings
        {
            get { return (IDialogSettings)GetValue(DialogSettingsProperty); }
            set { SetValue(DialogSettingsProperty, value); }
        }

        private static void DevicesChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var dialog = sender as AssignIPRangeControl;
            var devices = e.NewValue as ObservableCollection<DeviceModel>;

            // The view wraps the new collection, so sorting reorders the view and not the
            // collection itself.
            dialog.CollectionViewDevices = new ListCollectionView(devices);
            // First throws on an empty collection; the clone keeps edits on this page from
            // changing the device itself.
            dialog.NetworkSettings = (NetworkSettings)devices.First().NetworkSettings.Clone();
            dialog.IPRange = ParseDefaultIPRange(dialog.NetworkSettings.EthernetIPSettings.IPAddress);
            dialog.SetSorter();
        }

        private static string ParseDefaultIPRange(string address)
        {
            var i = address.LastIndexOf('.');
            return i < address.Length - 1 ? address.Remove(i + 1) + "*" : string.Empty;
        }

        private void OnColumnHeaderClicked(object sender, RoutedEventArgs e)
        {
            Log.Info("ControlEvent - column clicked");

            this.sorter.PerformSort(this, e.OriginalSource as GridViewColumnHeader);
        }

        private void SetSorter()
        {
            this.sorter.CollectionView = this.CollectionViewDevices;
            // Each column is mapped to the property path it sorts on; the IP column sorts by
            // IPAddressDhcpText.
            this.sorter.RegisterSortCombination(this.NameColumn, "SortableName");
            this.sorter.RegisterSortCombination(this.IPAddressColumn, "NetworkSettings.IPAddressDhcpText");
            this.sorter.RegisterSortCombination(this.MacAddressColumn, "MacAddress");
            // Name is the tie-breaker, and the list opens sorted by the IP address column.
            this.sorter.SetSecondaryItem(this.NameColumn);
            this.sorter.PerformSort(this, this.IPAddressColumn);
        }
    }
}
