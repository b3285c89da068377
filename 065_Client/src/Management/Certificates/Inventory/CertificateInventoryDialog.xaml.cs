/*
 * Code-behind for the certificate inventory window. It registers default column widths, remembers
 * which grouped sections were expanded or collapsed, and closes itself once no server is left. The
 * expander handlers keep expandedGroups keyed by each group's name, so an expander that loads
 * again gets its last state back, with expanded as the default. The server-removed handler is
 * attached on Loaded and detached on Unloaded, so the service holds no handler on this window once
 * it has unloaded.
 */
using System.Collections.Generic;
using System.Windows;

using Client.Common.RenderWindow;
using Client.Common.UI.Controls;
using Client.Configuration.Application.Settings.DialogConfiguration;

using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;

using Expander = System.Windows.Controls.Expander;


namespace Client.Management.Certificates.Inventory
{
    /// <summary>
    /// Interaction logic for CertificateInventoryDialog.xaml
    /// </summary>
    public partial class CertificateInventoryDialog : ChromeWindow
	{

        public CertificateInventoryDialog()
        {
            InitializeComponent();
        }

        public static IDialogSettings Settings { get { return settings; } }

        private static DialogSettings GetColumnSettings()
        {
            var columnSettings = new DialogSettings();
            // The first four device columns use literal names rather than nameof, so they are not
            // checked against any property name at compile time.
            columnSettings.Register("DeviceModel", DefaultColumnWidths.DeviceModel);
            columnSettings.Register("MacAddress", DefaultColumnWidths.DeviceMacAddress);
            columnSettings.Register("DeviceAddress", DefaultColumnWidths.DeviceAddress);
            columnSettings.Register("HostName", DefaultColumnWidths.DeviceHostName);
            columnSettings.Register(nameof(CertificateViewModel.IssuedBy), DefaultColumnWidths.CertificateIssuedBy);
            columnSettings.Register(nameof(CertificateViewModel.IssuedTo), DefaultColumnWidths.CertificateIssuedTo);
            columnSettings.Register(nameof(CertificateViewModel.ValidTo), DefaultColumnWidths.CertificateValidTo);

            return columnSettings;
        }

        /// <summary>
        /// Restores a group's stored state. A group not seen before, as on first show, opens
        /// expanded.
        /// </summary>
        private void OnExpanderLoaded(object sender, RoutedEventArgs e)
        {
            var headerInfo = (Expander)sender;
            // Under grouping, an expander in a group header has a CollectionViewGroup as its
            // DataContext. The cast throws if the handler is wired anywhere else.
            System.Windows.Data.CollectionViewGroup grp = (System.Windows.Data.CollectionViewGroup)headerInfo.DataContext;
            // Groups are keyed by the string form of their name, so two groups whose names print
            // the same share one entry.
            string name = grp.Name.ToString();
            bool isExpanded = true;
            if (expandedGroups.ContainsKey(name))
                isExpanded = expandedGroups[name];
            headerInfo.IsExpanded = isExpanded;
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
        /// Both expander events share this method. When Expanded or Collapsed fires, IsExpanded
        /// already holds the new value, so that value is stored as it is.
        /// </summary>
        private void UpdateExpandedGroups(object sender)
        {
            var headerInfo = (Expander)sender;
            System.Windows.Data.CollectionViewGroup grp = (System.Windows.Data.CollectionViewGroup)headerInfo.DataContext;

            string name = grp.Name.ToString();
            expandedGroups[name] = headerInfo.IsExpanded;
        }

        /// <summary>
        /// Runs on every server removal but closes the window only when the last server is gone.
        /// </summary>
        private void OnServerRemoved(object sender, ServersChangedEventArgs e)
        {
            if (!serverInformationService.HasAnyServer)
            {
                Close();
            }
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            serverInformationService.ServerRemoved += OnServerRemoved;
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            serverInformationService.ServerRemoved -= OnServerRemoved;
        }

        private static readonly IDialogSettings settings = DialogSettingsFactory.Acquire<CertificateInventoryDialog>(GetColumnSettings);
        private readonly Dictionary<string, bool> expandedGroups = new Dictionary<string, bool>();
        /// <summary>
        /// Resolved once when the window is created, so Loaded and Unloaded subscribe to and
        /// unsubscribe from the same service instance.
        /// </summary>
        private readonly IServerInformationService serverInformationService = ServiceLocator.Get<IServerInformationService>();
    }
}
