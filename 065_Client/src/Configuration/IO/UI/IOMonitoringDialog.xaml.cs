/*
 * Runs the I/O monitoring window. It builds the window's column layout once, supplies a list
 * filter, and closes the window once no server is left. The filter hides items that are not
 * PortViewModel instances and ports the user cannot read or that are disabled. The ServerRemoved
 * subscription is added on Loaded and removed on Unloaded, so the service stops calling into the
 * window after it unloads.
 */
using System;
using System.Windows;
using Telvonex.ClientCommunication.Prism;
using Client.Common.RenderWindow;
using Client.Configuration.Application.Settings.DialogConfiguration;
using Client.Configuration.IO.Data;
using Telvonex.UI;
using Telvonex.ClientCommunication.Servers;

namespace Client.Configuration.IO.UI
{
    public partial class IOMonitoringDialog : ChromeWindow
    {
        private readonly IServerInformationService serverInformationService;

        public IOMonitoringDialog()
        {
            serverInformationService = ServiceLocator.Get<IServerInformationService>();
            // Assigned before InitializeComponent, so the get-only property already holds its
            // predicate when markup loaded by that call first reads it.
            FilterOnPredicate = FilterPorts;

            InitializeComponent();
        }
        public Predicate<object> FilterOnPredicate { get; }

        /// <summary>
        /// Created once for the type, with GetColumnSettings passed as the method that builds the
        /// default column layout.
        /// </summary>
        public static IDialogSettings DialogSettings { get; } = DialogSettingsFactory.Acquire<IOMonitoringDialog>(GetColumnSettings);

        private static DialogSettings GetColumnSettings()
        {
            var settings = new DialogSettings();

            settings.Register("PortType", DefaultColumnWidths.IOPortTypeWithIcon, true);
            settings.Register("PortName", DefaultColumnWidths.IOPortName, true);
            settings.Register("PortState", DefaultColumnWidths.IOPortActiveState, true);
            return settings;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.SetupResizing();
            // Lifts any height cap on the port list after resizing is set up.
            PortsListView.MaxHeight = double.PositiveInfinity;

            serverInformationService.ServerRemoved += HandleServerRemoved;
        }

        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            serverInformationService.ServerRemoved -= HandleServerRemoved;
        }

        private void HandleServerRemoved(object sender, ServersChangedEventArgs e)
        {
            // Removing one of several servers leaves the window open, and only losing the last one
            // closes it.
            if (!serverInformationService.HasAnyServer)
            {
                Close();
            }
        }

        private static bool FilterPorts(object o)
        {
            if (o is PortViewModel port)
            {
                // A port is shown only when both checks pass. A readable but disabled port is
                // hidden.
                return port.UserPrivileges.HasReadAccess && port.IsEnabled;
            }
            return false;
        }
    }
}
