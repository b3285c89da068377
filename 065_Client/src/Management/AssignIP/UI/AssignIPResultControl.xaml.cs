/*
 * Page that lists planned network changes for a set of devices, with sortable name, current
 * address, new address and MAC columns and a free-text filter. Assigning Settings rebuilds a
 * ListCollectionView over the collection and re-registers the sorter, which sorts by name first.
 * Editing a row opens SimpleAssignIPDialog on a clone of the device preloaded with the row's
 * pending settings, and forbids addresses that other rows already plan to use statically. Only an
 * accepted dialog writes new settings back to the row, and column layout comes from one settings
 * object shared by every instance.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telvonex.Core;
using Client.Configuration.Application.Settings.DialogConfiguration;
using Client.Management.AssignIP.Data;
using Client.Management.Common.Devices;
using Client.Common.UI.UIHelpers;
using Telvonex.ClientCommunication.Servers;
using System.Collections.ObjectModel;
using System.Windows.Data;
using Telvonex.Core.Logging;

namespace Client.Management.AssignIP.UI
{
    /// <summary>Interaction logic for AssignIPResultControl.xaml</summary>
    public partial class AssignIPResultControl : Page
    {
        /// <summary>
        /// Passed on to each edit dialog so its checks run against the same server.
        /// </summary>
        private readonly ServerId serverId;
        private readonly GridViewSorter sorter = new GridViewSorter();

        /// <summary>
        /// Acquired once per type, so all instances share these column keys and widths; each key
        /// must match a column used by the page.
        /// </summary>
        private static readonly IDialogSettings SettingsField = DialogSettingsFactory.Acquire<AssignIPResultControl>(
            () =>
                  {
                    var settings = new DialogSettings();
                    settings.Register("Name", DefaultColumnWidths.CamerasInDevice, true);
                    settings.Register("CurrentIPAddress", 120, true);
                    settings.Register("NewIPAddress", DefaultColumnWidths.DeviceAddress, true);
                    settings.Register("MacAddress", DefaultColumnWidths.DeviceMacAddress, true);
                    return settings;
                  });

        public AssignIPResultControl(ServerId serverId)
        {
            this.serverId = serverId;
            InitializeComponent();
        }

        public ObservableCollection<ChangeNetworkSettings> Settings
        {
            get { return (ObservableCollection<ChangeNetworkSettings>)GetValue(SettingsProperty); }
            set { SetValue(SettingsProperty, value); }
        }
        /// <summary>
        /// The SettingsChanged callback runs on every assignment, replacing the view and sorter, so
        /// a filter set on the previous view does not carry over.
        /// </summary>
        private static readonly DependencyProperty SettingsProperty = DependencyProperty.Register("Settings", typeof(ObservableCollection<ChangeNetworkSettings>), typeof(AssignIPResultControl), new PropertyMetadata(SettingsChanged));


        public Window Owner
        {
            get { return (Window)GetValue(OwnerProperty); }
            set { SetValue(OwnerProperty, value); }
        }
        private static readonly DependencyProperty OwnerProperty = DependencyProperty.Register("Owner", typeof(Window), typeof(AssignIPResultControl));

        public static IDialogSettings DialogSettings
        {
            get
            {
                return SettingsField;
            }
        }

        private CollectionView SettingsCollection
        {
            get { return (CollectionView)GetValue(SettingsCollectionProperty); }
            set { SetValue(SettingsCollectionProperty, value); }
        }

        /// <summary>
        /// Holds the view that sorting and filtering act on, rather than the raw collection.
        /// </summary>
        private static readonly DependencyProperty SettingsCollectionProperty = DependencyProperty.Register("SettingsCollection", typeof(CollectionView), typeof(AssignIPResultControl));

        /// <summary>
        /// Called when [settings changed]. Update <seealso cref="SettingsCollection"/>.
        /// </summary>
        private static void SettingsChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            (sender as AssignIPResultControl).SettingsCollection = new ListCollectionView(e.NewValue as ObservableCollection<ChangeNetworkSettings>);
            (sender as AssignIPResultControl).SetSorter();
        }

        /// <summary>
        /// Maps each column to the property path it sorts by; the paths must exist on
        /// ChangeNetworkSettings or its Device.
        /// </summary>
        private void SetSorter()
        {
            sorter.CollectionView = SettingsCollection;
            sorter.RegisterSortCombination(NameColumn, "Device.Name");
            sorter.RegisterSortCombination(CurrentIPAddressColumn, "Device.NetworkSettings.IPAddressDhcpText");
            sorter.RegisterSortCombination(NewIPAddressColumn, "NewNetworkSettings.IPAddressDhcpText");
            sorter.RegisterSortCombination(MacAddressColumn, "Device.MacAddress");

            // Name is the secondary key for ties, and the initial sort is by name.
            sorter.SetSecondaryItem(NameColumn);
            sorter.PerformSort(this, NameColumn);
        }

        private void OnEdit(object sender, RoutedEventArgs e)
        {
            ExecuteEditIP(sender, null);
        }

        private void ExecuteEditIP(object sender, ExecutedRoutedEventArgs e)
        {
            var selected = (ChangeNetworkSettings)ListViewResult.SelectedItem;
            if (selected == null) return;

            // A clone is edited so that cancelling the dialog leaves the row's device untouched.
            var device = (DeviceModel)selected.Device.Clone();

            device.NetworkSettings.UseDhcp = selected.NewNetworkSettings.UseDhcp;
            // The clone starts from the row's pending settings rather than the device's current
            // ones; static settings are cloned too, so the dialog cannot alter the row's object.
            device.NetworkSettings.StaticIPSettings = (IPProperties)selected.NewNetworkSettings.StaticIPSettings.Clone();

            var dialog = new SimpleAssignIPDialog(serverId)
                 {
                     Device = device,
                     Owner = Owner,
                     ShowAdvancedOption = false,
                     PerformDhcpWarningCheck = true,
                     NotAllowedIPAddresses = this.Settings.Where(change => !change.NewNetworkSettings.UseDhcp && change.Device.Id != selected.Device.Id).Select(change => change.NewNetworkSettings.StaticIPSettings.IPAddress)
                 };

            if (dialog.ShowDialog().Value)
            {
                // Only an accepted dialog replaces the row's pending settings.
                selected.NewNetworkSettings = dialog.Device.NetworkSettings;
            }
        }

        private void CanExecuteEditIP(object sender, CanExecuteRoutedEventArgs e)
        {
            // Edit is enabled only while a row is selected.
            e.CanExecute = ListViewResult.SelectedIndex != -1;
        }

        private void OnSearchTextChanged(object sender, Client.Common.UI.Controls.TextEventArgs e)
        {
            // Each keystroke replaces the filter; name, current address text and new address text
            // are matched, with null address texts searched as empty strings.
            SettingsCollection.Filter = o =>
                {
                    var change = o as ChangeNetworkSettings;
                    if (change != null)
                    {
                        return Client.Common.UI.Controls.SearchControl.FreeTextSearch(e.Text, change.Device.Name,
                                                                     change.Device.NetworkSettings.IPAddressDhcpText != null ? change.Device.NetworkSettings.IPAddressDhcpText.ToString() : string.Empty,
                                                                     change.NewNetworkSettings.IPAddressDhcpText != null ? change.NewNetworkSettings.IPAddressDhcpText.ToString() : string.Empty);
                    }
                    // Items of any other type are logged and hidden.
                    Log.Error("OnSearchTextChanged - object is not a ChangeNetworkSettingsDO.");
                    return false;
                };

            // Scrolling to the top keeps the first matches visible after the list shrinks.
            CommonGuiMethods.ScrollToTop(ListViewResult);
        }

        private void OnColumnHeaderClicked(object sender, RoutedEventArgs e)
        {
            Log.Info("ControlEvent - column clicked");
            // The clicked header comes from OriginalSource; the sorter decides the column and
            // direction.
            sorter.PerformSort(this, e.OriginalSource as GridViewColumnHeader);
        }
    }
}
