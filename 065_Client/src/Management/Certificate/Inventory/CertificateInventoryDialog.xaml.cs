/*
 * Code-behind for the certificate inventory window. It provides the shared column settings and
 * remembers which device groups the user has expanded. Expander events record each group's state
 * by group name, and when a group's expander loads, that stored state is applied to it again.
 */
using System.Collections.Generic;
using Client.Configuration.Application.Settings.DialogConfiguration;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Client.Management.Certificate.Inventory
{
    /// <summary>
    /// Interaction logic for CertificateInventoryDialog.xaml
    /// </summary>
    public partial class CertificateInventoryDialog
    {
        public CertificateInventoryDialog()
        {
            InitializeComponent();
        }

        public static IDialogSettings Settings => settings;

        private readonly Dictionary<string, bool> expandedGroups = new Dictionary<string, bool>();
        /// <summary>
        /// Created once for the type through the factory, with GetColumnSettings supplying the
        /// initial column layout. Settings returns this same shared object to every dialog
        /// instance.
        /// </summary>
        private static IDialogSettings settings = DialogSettingsFactory.Acquire<CertificateInventoryDialog>(GetColumnSettings);

        private static DialogSettings GetColumnSettings()
        {
            var initialColumnSettings = new DialogSettings();
            // Registers six columns, three for the device and three for the certificate, each with
            // its default width and a true flag.
            initialColumnSettings.Register("MacAddress", DefaultColumnWidths.DeviceMacAddress, true);
            initialColumnSettings.Register("DeviceAddress", DefaultColumnWidths.DeviceAddress, true);
            initialColumnSettings.Register("HostName", DefaultColumnWidths.DeviceHostName, true);
            initialColumnSettings.Register("IssuedBy", DefaultColumnWidths.CertificateIssuedBy, true);
            initialColumnSettings.Register("IssuedTo", DefaultColumnWidths.CertificateIssuedTo, true);
            initialColumnSettings.Register("ValidTo", DefaultColumnWidths.CertificateValidTo, true);
            return initialColumnSettings;
        }

        private void OnExpanderLoaded(object sender, RoutedEventArgs e)
        {
            var expander = (Expander)sender;
            var viewModel = (CollectionViewGroup)expander.DataContext;
            var nameOfViewModel = viewModel.Name.ToString();
            // A group with no recorded state starts collapsed. A group the user expanded earlier
            // has true stored and opens again when its expander loads.
            var isExpanded = false;
            if (expandedGroups.ContainsKey(nameOfViewModel))
            {
                isExpanded = expandedGroups[nameOfViewModel];
            }
            expander.IsExpanded = isExpanded;
        }

        private void OnExpanderExpanded(object sender, RoutedEventArgs e)
        {
            UpdateExpandedGroups(sender);
        }

        private void OnExpanderCollapsed(object sender, RoutedEventArgs e)
        {
            UpdateExpandedGroups(sender);
        }

        /// <summary>
        /// Both expanding and collapsing overwrite the entry for the group's name, so the
        /// dictionary holds the latest state of each group.
        /// </summary>
        private void UpdateExpandedGroups(object sender)
        {
            var expander = (Expander)sender;
            var viewModel = (CollectionViewGroup)expander.DataContext;
            var nameOfViewModel = viewModel.Name.ToString();
            expandedGroups[nameOfViewModel] = expander.IsExpanded;
        }
    }
}
